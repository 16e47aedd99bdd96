/*
 * Makes an object pulse by adding to its localScale each frame. It grows at m_fScaleSpeed per
 * second until amplitude is added, then shrinks by the same amount, and repeats. With amplitude 1
 * and speed 1, it takes about one second up and one second down.
 */
using UnityEngine;

public class ScaleController : MonoBehaviour
{
	private GameObject m_goScaled;
	
	private float m_fCurrentScale;
	private bool m_bScaleUp = true;
	
	private float m_fScaleAmplitude = 1f;
	private float m_fScaleSpeed = 1f;
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		float fScaleVal = 0f;
		
		if(m_bScaleUp)
		{
			if(m_fCurrentScale < m_fScaleAmplitude)
			{
				fScaleVal = m_fScaleSpeed*Time.deltaTime;
				m_fCurrentScale += fScaleVal;
				
				m_goScaled.transform.localScale += new Vector3(fScaleVal,fScaleVal,fScaleVal);
			}
			else
			{
				// m_fCurrentScale is reset so the opposite phase measures its own travel from
				// zero.
				m_bScaleUp = false;
				m_fCurrentScale = 0f;
			}
		}
		else
		{
			if(m_fCurrentScale > -m_fScaleAmplitude)
			{
				fScaleVal = -m_fScaleSpeed*Time.deltaTime;
				m_fCurrentScale += fScaleVal;
			
				m_goScaled.transform.localScale += new Vector3(fScaleVal,fScaleVal,fScaleVal);
			}
			else
			{
				m_bScaleUp = true;
				m_fCurrentScale = 0f;
			}
		}
	}
	
	public void SetScaledGO(GameObject goScaled,bool bScaleUp,float fScaleAmplitude,float fScaleSpeed)
	{
		m_bScaleUp = bScaleUp;
		m_goScaled = goScaled;
		m_fScaleAmplitude = fScaleAmplitude;
		m_fScaleSpeed = fScaleSpeed;
		
		// Re-enables Update in case the component was disabled.
		this.enabled = true;
	}
}
