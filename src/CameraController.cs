/*
 * Free-fly camera that moves only while the "Cam" button is held. The scroll wheel moves it along
 * its forward axis, a left drag pans sideways and vertically at a fifth of the mouse delta, and a
 * right drag changes heading and pitch. Heading and pitch are kept in fields and written together
 * into localEulerAngles, so roll always stays zero.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public float sensitivityX = 6f;
	public float sensitivityY = 6f;
	public float sensitivityZoom = 6f;
	
	private float mHdg = 180f;
	private float mPitch = 37f;
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(!Input.GetButton("Cam"))
			return;
		
		float xVal = Input.GetAxis("Mouse X") * sensitivityX;
		float yVal = Input.GetAxis("Mouse Y") * sensitivityY;
		float zoomVal = Input.GetAxis("Mouse ScrollWheel") * sensitivityZoom;
		
		MoveForwards(zoomVal);
		
		if(Input.GetMouseButton(0))
		{
    		Strafe(-xVal*0.2f);
			ChangeHeight(-yVal*0.2f);
		}

		if(Input.GetMouseButton(1))
		{
			ChangeHeading(xVal);
			ChangePitch(-yVal);
		}

	}
	
	void MoveForwards(float aVal) 
	{
		Vector3 movement = transform.forward;
		transform.position += aVal*movement;
	}
	
	void Strafe(float aVal) 
	{
		transform.position += aVal*transform.right;
	}
	
	void ChangeHeight(float aVal) 
	{
		transform.position += aVal*transform.up;
	}
	
	void ChangeHeading(float aVal) 
	{
	    mHdg += aVal;			
		WrapAngle(ref mHdg);				
		transform.localEulerAngles = new Vector3(mPitch, mHdg, 0);
	}

	void ChangePitch(float aVal) 
	{
	    mPitch += aVal;			
		WrapAngle(ref mPitch);		
		transform.localEulerAngles = new Vector3(mPitch, mHdg, 0);
	}
	
	/// <summary>
	/// Shifts an angle by one turn only once it leaves [-360, 360]: 365 becomes 5, but 800 becomes
	/// 440, so a single very large step can stay out of range.
	/// </summary>
	public static void WrapAngle(ref float angle)
	{
	    if(angle < -360F)
			angle += 360F;
		if(angle > 360F)
			angle -= 360F;
	}
}
