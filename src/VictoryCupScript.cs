/*
 * Moves the cup via LaunchMove toward a point just above the owner from SetOwner, then hands it to
 * that owner with LinkVictoryCup in OnVictoryCupArrived.
 */
using UnityEngine;

public class VictoryCupScript : MonoBehaviour
{
	GameObject m_goPlayerOwner;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void SetOwner(GameObject goPlayerOwner)
	{
		m_goPlayerOwner = goPlayerOwner;
		SendMessage("LaunchMove", new object[7]
		        {
			true,
			false,
			0.0f,
			4.0f,
			m_goPlayerOwner.transform.position + new Vector3(0.05f,1.03f,0.3f),
			Vector3.zero,
			"OnVictoryCupArrived" });

	}
	
	void OnVictoryCupArrived()
	{
		m_goPlayerOwner.SendMessage("LinkVictoryCup", gameObject);
	}
}
