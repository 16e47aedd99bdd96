/*
 * Shows an averaged FPS figure refreshed every m_UpdateInterval seconds. Each frame adds its
 * instant rate; when the interval runs out, the sum divided by the frame count becomes the shown
 * value and the counters restart.
 */
using UnityEngine;

public class DebugFPS : MonoBehaviour
{
    private double m_dCurrentFPS;

    private double m_dAccum = 0;
    private int m_iFrames = 0;

    private double m_dTimeleft;
    public double m_UpdateInterval = 0.5;
			
    // Use this for initialization
    void Start ()
    {
       m_dTimeleft = m_UpdateInterval;
    }

    // Update is called once per frame
    void Update ()
    {
        m_dTimeleft -= Time.deltaTime;
        // At timeScale 1 and deltaTime 0.02 this adds 50, and a half-speed timeScale halves the
        // sample.
        m_dAccum += Time.timeScale/Time.deltaTime;
        ++m_iFrames;

        if( m_dTimeleft <= 0.0 )
        {
            m_dCurrentFPS = m_dAccum/ m_iFrames;

            m_dTimeleft = m_UpdateInterval;
            m_dAccum = 0.0;
            m_iFrames = 0;
        }
    }

    void OnGUI()
    {
        Rect rect = new Rect(0.0F, 100.0F, 100.0F, 20F);
        GUI.Label(rect, "FPS " + m_dCurrentFPS.ToString("f2"));
    }
}
