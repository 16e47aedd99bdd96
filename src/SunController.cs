/*
 * Puts the light at a fixed point aimed at the origin, then lowers its green channel linearly each
 * frame.
 */
using UnityEngine;

public class SunController : MonoBehaviour {

	private float m_fTranslateVelocity = 0;
	private float m_fColorVelocity = 0;

	// Use this for initialization
	void Start () {
		transform.position = new Vector3(87.8f, 72.4f, 107.2f);
		transform.LookAt(Vector3.zero);

		// With RoundTime 150, green reaches 0.57 after 750 seconds.
		m_fColorVelocity = (light.color.g - 0.57f) / (MapManager.Instance.m_RoundTime * 5);
	}
	
	// Update is called once per frame
	void Update () {
		Color tmp = light.color;
		tmp.g = tmp.g - m_fColorVelocity * Time.deltaTime;
		light.color = new Color(light.color.r, tmp.g, light.color.b, 1.0f);
	}

	
}
