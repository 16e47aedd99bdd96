/*
 * A disease pickup that registers with MapManager when it starts and picks a random type. It tilts
 * its model toward the main camera, tints it translucent purple and has ScaleController pulse it.
 * A player entering it receives "CollectDisease", while a flame ray hit only removes it. Both
 * paths go through LaunchDestroy, whose flag makes removal happen once.
 */
using UnityEngine;

public class DiseaseScript : MonoBehaviour
{
	public GameObject m_DiseaseFBX;
	
	private DiseaseType m_DiseaseType;
	
	private bool m_isDestroyed;
	
	// Use this for initialization
	void Start ()
	{
		MapManager.Instance.AddVirtualMapElement(VirtualMapElement.Disease,this.gameObject);
		
		// The integer Random.Range excludes its maximum, so the type is 0 to 6.
		m_DiseaseType = (DiseaseType)Random.Range(0,7);
		m_DiseaseFBX.transform.LookAt(Camera.mainCamera.transform.position,Camera.mainCamera.transform.up);		
		// Keeps only the X tilt from LookAt, so the model leans toward the camera without turning.
		m_DiseaseFBX.transform.localRotation = Quaternion.Euler(new Vector3(m_DiseaseFBX.transform.localRotation.eulerAngles.x,0f,0f));
		
		this.GetComponent<ScaleController>().SetScaledGO(m_DiseaseFBX,true,1f,1f);
		
		m_DiseaseFBX.GetComponentInChildren<Renderer>().materials[0].SetColor("_Color",new Color(0.2f,0f,0.2f,0.8f));
		m_DiseaseFBX.GetComponentInChildren<Renderer>().materials[0].SetColor("_Emission",new Color(0.2f,0f,0.2f,0.8f));
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	void DestroyDisease()
	{
		MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Disease,this.gameObject);
		Destroy(this.gameObject);
	}
	
	public DiseaseType GetType() 
	{
		return m_DiseaseType;
	}
	
	//--------------------------------------------------------------------------
	// Message handling
	void OnTriggerEnter(Collider collider) 
	{
		// A player walking over the disease catches it; both of its colliders enter, one pickup.
		if(collider.gameObject.tag != "Player" || m_isDestroyed)
			return;
		
		// Type and flag are packed in an object array because SendMessage passes a single
		// argument.
		collider.gameObject.SendMessage("CollectDisease", new object[]{(int)GetType(), false});
		LaunchDestroy();
	}

	void OnFlameRayHit()
	{
		LaunchDestroy();
	}
	
	//--------------------------------------------------------------------------
	// Actions
	void LaunchDestroy()
	{
		// Stops a flame hit and a pickup in the same frame from unregistering twice.
		if(m_isDestroyed)
			return;
		
		m_isDestroyed = true;
		DestroyDisease();
	}
}
