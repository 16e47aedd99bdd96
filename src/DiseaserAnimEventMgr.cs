using UnityEngine;

public class DiseaserAnimEventMgr : MonoBehaviour
{		
	// Called when hook hits a bomb
	void OnEventHookHitBomb()
	{
		// DontRequireReceiver keeps missing handlers on parents from logging errors.
		SendMessageUpwards("OnHookHitBomb",SendMessageOptions.DontRequireReceiver);
	}
	
	// Called when Diseaser laughs
	void OnEventLaunchLaugh()
	{
		SendMessageUpwards("OnLaunchLaugh",SendMessageOptions.DontRequireReceiver);
	}
			
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
