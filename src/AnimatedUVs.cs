/*
 * Scrolls one material's texture offset at a fixed rate, applying the same offset to the named
 * texture and to "_BumpMap".
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour {
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
    public string textureName = "_MainTex";
 
    Vector2 uvOffset = Vector2.zero;
 
    void LateUpdate() {
        // The offset keeps growing while the renderer is disabled, so scrolling resumes at the
        // advanced position.
        uvOffset += ( uvAnimationRate * Time.deltaTime );
        if (renderer.enabled) {
            renderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
            renderer.materials[ materialIndex ].SetTextureOffset( "_BumpMap", uvOffset );
        }
    }
}
