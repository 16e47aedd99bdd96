/*
 * Passes a flame ray hit up the hierarchy as OnFlameHit.
 */
using UnityEngine;

public class BombColliderScript : MonoBehaviour {

    void OnFlameRayHit()
    {
        SendMessageUpwards("OnFlameHit", null);
    }
}
