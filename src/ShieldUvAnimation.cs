using UnityEngine;

public class ShieldUvAnimation : MonoBehaviour
{
	public float m_speed;
	private float m_time;
	
	// Use this for initialization
	void Start ()
	{
		m_time = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Mathf.Repeat wraps the offset into [0,1): 2.3 becomes 0.3, so scrolling never ends.
		m_time = m_time + Time.deltaTime* m_speed;
		
		GetComponentInChildren<Renderer>().material.SetFloat("_Offset", Mathf.Repeat(m_time, 1.0f));
	}
}
