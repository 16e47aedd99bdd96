/*
 * Runs the late-round hurry-up: a warning sound, a volcano animation with a camera shake, and then
 * a spiral of lavaflows. Each flow reports back when it is blocked, and the current one then
 * triggers a new flow on the next side. The sides rotate clockwise, alternate between vertical and
 * horizontal and shrink in length. m_ReplaceCell keeps a spawn point for each side, and each point
 * steps inward after use. Update moves the camera along the shake targets set up in
 * StartHurryUpAnimation.
 */
using UnityEngine;
using System.Collections;

public class MapLavaflowManager : MonoBehaviour {
	public GameObject m_LavaflowPrefab;
	private  GameObject m_CurrentLavaflow;
	public AudioClip m_ExplosionSound;
	public AudioClip m_HurryUpSound;
	public int RoundTimeHurryUp = 90;
	private Vector3[] m_CamTransformInit = new Vector3[4];
	private int m_currentLavaflowID;
	/// <summary>
	/// Gives the step direction (x, z) for each side: +z, +x, -z, -x, indexed by m_LavaflowSide.
	/// </summary>
	private int[][] m_iDirCoeff = new int[][]{new int[] {0,1}, new int[] {1,0}, new int[] {0,-1}, new int[] {-1,0}};
	private int m_LavaflowSide;
	/// <summary>
	/// Holds the spawn position (x, z) for each side. It is changed in place after every spawn from
	/// that side.
	/// </summary>
	private float[][] m_ReplaceCell = new float[][]{new float[] {-14.5f,0}, new float[]{-14,10.5f}, new float[]{-0.5f,10}, new float[]{-1,0.5f}};
	private bool m_bLavaflowVertical;
	private float m_fLavaFlowVertSize;
	private float m_fLavaFlowHorizSize;
	private int m_iCamNumRumble;
	private Vector3 m_vCamTargetPos;
	static private MapLavaflowManager s_Instance = null;
	static public MapLavaflowManager Instance{
		get{
			if(s_Instance == null){
				s_Instance = FindObjectOfType(typeof(MapLavaflowManager)) as MapLavaflowManager;
				if (s_Instance == null){
					Debug.Log("Could not locate an MapManager object. You have to have exactly one MapManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	// Update is called once per frame
	void Update () {
		// m_iCamNumRumble counts the remaining shake targets, and zero means the camera is idle.
		if(m_iCamNumRumble == 0){
			return;
		}
		// Trace from 15: reaching each target picks a random new one until the count drops to 1.
		// The target then becomes the saved position, and at 0 the camera snaps back and aims
		// along its saved forward.
		if(Vector3.Distance(Camera.mainCamera.transform.localPosition, m_vCamTargetPos) <= 0.2f){
			m_iCamNumRumble--;
			if(m_iCamNumRumble <= 1){
				if (m_iCamNumRumble <= 0){
					Camera.mainCamera.transform.position = m_CamTransformInit[0];
					Camera.mainCamera.transform.LookAt(m_CamTransformInit[0] + m_CamTransformInit[1]); //Se baser sur le forward de la camera, sur sa hauteur
				}
				else{
					m_vCamTargetPos = m_CamTransformInit[0];
				}
			}
			else{
				// Integer Random.Range(-1,1) returns -1 or 0, so the up offset is either a full
				// step down or none. The right offset is a float between -0.5 and 0.5.
				m_vCamTargetPos = m_CamTransformInit[0] + m_CamTransformInit[2] * Random.Range(-1,1) + m_CamTransformInit[3] * Random.Range(-0.5f,0.5f);
			}
		}
		else
		{
			Vector3 delta = m_vCamTargetPos - Camera.mainCamera.transform.localPosition;
			// Moves at 10 units per second toward the target while aiming at a point 100 units
			// along the saved forward.
			Camera.mainCamera.transform.Translate(delta.normalized * 10 * Time.deltaTime, Space.World);
			Camera.mainCamera.transform.LookAt(m_CamTransformInit[0] + m_CamTransformInit[1]*100); 
		}
	}
	
	public void StartHurryUpMgr(){
		// Times count from this call. With the default of 90, the sound plays at 89, the animation
		// starts at 90 and the first flow at 91.8.
		Invoke("StartHurryUpAnimation", RoundTimeHurryUp);
		Invoke("StartHurryUpAction", RoundTimeHurryUp + 1.8f);
		Invoke("StartHurryUpSound", RoundTimeHurryUp-1);
	}
	
	public void StopHurryUpMgr(){
		CancelInvoke("StartHurryUpAnimation");
		CancelInvoke("StartHurryUpAction");
		CancelInvoke("StartHurryUpSound");
	}

	private void StartHurryUpAction(){
		m_bLavaflowVertical = true;
		// The first flow runs vertically across the full board depth. The horizontal size starts
		// at the board width minus 1.
		m_fLavaFlowVertSize = MapManager.Instance.m_BoardDepth;
		m_fLavaFlowHorizSize = MapManager.Instance.m_BoardWidth-1;
		m_CurrentLavaflow = Instantiate(m_LavaflowPrefab, new Vector3(m_ReplaceCell[m_LavaflowSide][0], 0f, m_ReplaceCell[m_LavaflowSide][1]), transform.rotation) as GameObject;
		
		ArrayList args = new ArrayList();
		args.Add(m_iDirCoeff[m_LavaflowSide]);
		args.Add(m_currentLavaflowID);
		args.Add(m_fLavaFlowVertSize);
		args.Add(m_bLavaflowVertical);
		// OnStart receives, in order: the direction, the ID, the length and the vertical flag.
		m_CurrentLavaflow.SendMessage("OnStart", args);
		// The side's spawn point moves one step along the next side's direction and one along its
		// own. For example, side 0 at (-14.5, 0) becomes (-13.5, 1).
		m_ReplaceCell[m_LavaflowSide][0] += m_iDirCoeff[(m_LavaflowSide + 1) % 4][0] + m_iDirCoeff[m_LavaflowSide][0];
		m_ReplaceCell[m_LavaflowSide][1] += m_iDirCoeff[(m_LavaflowSide + 1) % 4][1] + m_iDirCoeff[m_LavaflowSide][1];
	}

	public void OnLavaflowBlocked(int LavaflowID){
		// Only the current flow's ID advances the spiral, so repeated or stale reports are
		// ignored. Spawning ends after the flow with ID 21.
		if (LavaflowID != m_currentLavaflowID || m_currentLavaflowID > 20){return;}
		m_currentLavaflowID ++;
		m_bLavaflowVertical = !m_bLavaflowVertical;
		m_LavaflowSide = (m_LavaflowSide +1 ) % 4;
		m_CurrentLavaflow = Instantiate(m_LavaflowPrefab, new Vector3(m_ReplaceCell[m_LavaflowSide][0], 0f, m_ReplaceCell[m_LavaflowSide][1]), transform.rotation) as GameObject;
		ArrayList args = new ArrayList();
		args.Add(m_iDirCoeff[m_LavaflowSide]);
		args.Add(m_currentLavaflowID);
		// Each turn shrinks the size across the new flow's path. With depth 11 and width 11, the
		// lengths run 11, 10, 10, 9, 9 and so on.
		if(m_bLavaflowVertical){m_fLavaFlowHorizSize--;args.Add(m_fLavaFlowVertSize);}
		else {m_fLavaFlowVertSize--;args.Add(m_fLavaFlowHorizSize);}
		args.Add(m_bLavaflowVertical);
		m_CurrentLavaflow.SendMessage("OnStart", args);
		m_ReplaceCell[m_LavaflowSide][0] += m_iDirCoeff[(m_LavaflowSide + 1) % 4][0] + m_iDirCoeff[m_LavaflowSide][0];
		m_ReplaceCell[m_LavaflowSide][1] += m_iDirCoeff[(m_LavaflowSide + 1) % 4][1] + m_iDirCoeff[m_LavaflowSide][1];
	}
	

	public void OnStopRound(){
		StopHurryUpMgr();
		// Unity's boolean check treats a destroyed object like null. In that case only the timers
		// are cancelled.
		if(!m_CurrentLavaflow){return;}
		m_CurrentLavaflow.SendMessage("Stop");
		StopHurryUpAnimation();
	}
	
	public bool IsNextLavaFlowMapPoint(MapPoint currentMapPoint){
		if(!m_CurrentLavaflow){return false;}
		Vector3 nextPosition = Vector3.zero;
		if(m_bLavaflowVertical){
			// The next cell lies one collider length plus one step ahead along the flow's axis. It
			// is compared with the given point by map cell.
			nextPosition = m_CurrentLavaflow.transform.position + Vector3.forward * m_CurrentLavaflow.transform.GetComponent<BoxCollider>().size.z + 
				Vector3.forward * m_iDirCoeff[m_LavaflowSide][1];
		}
		else{
			nextPosition = m_CurrentLavaflow.transform.position + Vector3.right * m_CurrentLavaflow.transform.GetComponent<BoxCollider>().size.x + 
				Vector3.right * m_iDirCoeff[m_LavaflowSide][0];
		}
		
		if(MapManager.Instance.GetCellMapPoint(nextPosition) == currentMapPoint){
			return true;
		}
		return false;
	}

	public void StartHurryUpAnimation(){
		audio.PlayOneShot(m_ExplosionSound);
		GameObject Lava = GameObject.Find("3DO_DEC_VolcanoLava");
		Lava.animation["3DO_DEC_VolcanoBoardLevel04"].speed = 1.0333f;
		Lava.animation.Play();		
		GameObject Sky = GameObject.Find("3DO_DEC_VolcanoPiece");
		Sky.animation.Play();
		// Saves position, forward, up and right as the base for the shake before arming 15
		// targets.
		m_CamTransformInit[0] = Camera.mainCamera.transform.position;
		m_CamTransformInit[1] = Camera.mainCamera.transform.forward;
		m_CamTransformInit[2] = Camera.mainCamera.transform.up;
		m_CamTransformInit[3] = Camera.mainCamera.transform.right;
		m_iCamNumRumble = 15;
		m_vCamTargetPos = m_CamTransformInit[0] + m_CamTransformInit[2] * Random.Range(-1,1) + m_CamTransformInit[3] * Random.Range(-0.5f,0.5f);
	}

	public void StartHurryUpSound(){
		audio.PlayOneShot(m_HurryUpSound);
		audio.volume = 0.6f;
	}
	
	public void StopHurryUpAnimation(){ 
		GameObject Lava = GameObject.Find("3DO_DEC_VolcanoLava");
		// Only the lava animation is stopped here.
		Lava.animation.Stop();
	}
}
