/*
 * Drives a flying character through a queue of actions, each entry an object array holding an
 * EDiseaserAction plus a target and a look-at position. Each action runs in two phases picked by
 * its enum value: a move method from m_MoveActionFunList, then, through the LaunchNextAction name
 * handed to LaunchMove, a finishing method from m_LaunchActionFunList that ends in
 * DelCurrentAction. Take-off and landing are chained through SendMessage and Invoke callbacks. The
 * m_bTakingOff and m_bLanding flags keep the queue from starting anything mid-transition.
 * DiseaserState on the same object holds the state, and its Sit state decides whether a take-off
 * comes first.
 */
using UnityEngine;
using System.Collections;

public enum EDiseaserAction {GoAndSee, LaunchDisease, Sit, MoveToPoint, MoveToCell, GoBackToSpawn,
							 WaitAndSee, PutDisease, OrientToSit, TakeOff}

public class DiseaserScript : MonoBehaviour
{
	public GameObject m_DiseasePrefab;
	
	/// <summary>
	/// The head entry is the running action. Sit entries hold only the enum, which is enough
	/// because GoBackToSpawn and OrientToSit read no positions.
	/// </summary>
	private ArrayList m_ActionsList = new ArrayList();	// EDiseaserAction Action, Vector3 Pos2, Vector3 Pos3
	/// <summary>
	/// Set by the move phase and read later by PutDisease and OnPutDisease, so it is the cell the
	/// head action is working on.
	/// </summary>
	private Vector3 m_vTargetPos;

	/// <summary>
	/// Indexed by the EDiseaserAction value of the queued action, so the first three enum members
	/// (GoAndSee, LaunchDisease, Sit) must stay in this order.
	/// </summary>
	private string[] m_MoveActionFunList = {"MoveToPoint", "MoveToCell", "GoBackToSpawn"};
	/// <summary>
	/// Uses the same indexing as m_MoveActionFunList: GoAndSee ends in WaitAndSee, LaunchDisease in
	/// PutDisease and Sit in OrientToSit.
	/// </summary>
	private string[] m_LaunchActionFunList = {"WaitAndSee", "PutDisease", "OrientToSit"};
	
	/// <summary>
	/// While either flag is set, CheckToStartAction does nothing; OnEndTakeOff and OnLand clear
	/// them and resume the queue themselves.
	/// </summary>
	private bool m_bLanding, m_bTakingOff;
	public float m_FlyAltitude = 2.5f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Drops queued work without breaking a transition in progress. While landing, the Sit at the
	/// head stays. While taking off, the queue becomes a lone Sit, so OnEndTakeOff flies straight
	/// back to spawn. When sitting, the queue is emptied. Otherwise the head goes too, through
	/// DelCurrentAction, which cancels its pending Invokes and queues a Sit.
	/// </summary>
	public void FlushAllActions() {
		if (m_bLanding) {
			m_ActionsList.RemoveRange(1, m_ActionsList.Count - 1);
		}
		else if (m_bTakingOff) {
			m_ActionsList.Clear();
			m_ActionsList.Add(new object[]{EDiseaserAction.Sit});
		}
		else if (GetComponent<DiseaserState>().GetCurrentState() == EDiseaserState.Sit) {
			m_ActionsList.Clear();
		}
		else {
			m_ActionsList.RemoveRange(1, m_ActionsList.Count - 1);
			DelCurrentAction();
		}
	}

	/// <summary>
	/// Forces the height to m_FlyAltitude so the cell is approached in flight; the same point
	/// serves as target and look-at.
	/// </summary>
	public void AddActionLaunchDisease(Vector3 vTargetPos) {
      vTargetPos.y = m_FlyAltitude;
      AddAction(EDiseaserAction.LaunchDisease, vTargetPos, vTargetPos);
	}

	public void AddActionTauntPlayer() {
		Vector3 vTargetPos = new Vector3(-3f, 11f, 8f); // see on left side
		// Looks at a point 10% of the way from the target toward the camera; with the camera at
		// (0, 11, -2) that is (-2.7, 11, 7).
		Vector3 vTrackPos = vTargetPos - (vTargetPos - Camera.mainCamera.transform.position) * 0.1f;
		AddAction(EDiseaserAction.GoAndSee, vTargetPos, vTrackPos);
	}

    /// <summary>
    /// A trailing Sit is never kept behind new work. If the Sit is the only entry, it is already
    /// running: during landing the request is ignored; otherwise the new action is appended and the
    /// Sit removed, which starts the new action. If the Sit waits behind other actions, it is
    /// swapped for the new one. An empty queue starts the action at once.
    /// </summary>
    private void AddAction(EDiseaserAction actionType, Vector3 vTargetPos, Vector3 vTrackPos) {
		if (m_ActionsList.Count == 0) {
			m_ActionsList.Add(new object[]{actionType, vTargetPos, vTrackPos});
			CheckToStartAction();
		}
		else if ((EDiseaserAction)((object[])m_ActionsList[m_ActionsList.Count - 1])[0] == EDiseaserAction.Sit) {
			if (m_ActionsList.Count == 1) {
                                if (m_bLanding) {
                                  return;
                                }
				m_ActionsList.Add(new object[]{actionType, vTargetPos, vTrackPos});
				DelCurrentAction();
			}
			else {
				m_ActionsList.RemoveAt(m_ActionsList.Count - 1);
				m_ActionsList.Add(new object[]{actionType, vTargetPos, vTrackPos});
			}
		}
		else {
			m_ActionsList.Add(new object[]{actionType, vTargetPos, vTrackPos});
		}
	}

	private void DelCurrentAction() {
		// CancelInvoke removes every pending Invoke on this script, so a timed DelCurrentAction or
		// OnPutDisease from the removed action can't fire later.
		CancelInvoke();
		m_ActionsList.RemoveAt(0);
		if (m_ActionsList.Count > 0) {
			CheckToStartAction();
		}
		else if (GetComponent<DiseaserState>().GetCurrentState() != EDiseaserState.Sit) {
			AddAction(EDiseaserAction.Sit, Vector3.zero, Vector3.zero);
		}
	}

	private void CheckToStartAction() {
		if (!m_bLanding && !m_bTakingOff) {
			// A sitting character must take off first; OnEndTakeOff then calls StartNextAction.
			if (GetComponent<DiseaserState>().GetCurrentState() == EDiseaserState.Sit) {
				TakeOff();
			}
			else {
				StartNextAction();
			}
		}
	}

	private void StartNextAction() {
		EDiseaserAction action = (EDiseaserAction)((object[])m_ActionsList[0])[0];
		// For example, a queued LaunchDisease (value 1) sends MoveToCell.
		SendMessage(m_MoveActionFunList[(int)action]);
	}

	private void LaunchNextAction() {
		EDiseaserAction action = (EDiseaserAction)((object[])m_ActionsList[0])[0];
		SendMessage(m_LaunchActionFunList[(int)action]);
	}

	// MoveActionList
	private void MoveToPoint() {
		m_vTargetPos = (Vector3)((object[])m_ActionsList[0])[1];
		// Hands over LaunchNextAction as the name of the step after the move; MoveToCell below
		// differs only in the third value, 2 instead of 0.5.
		SendMessage("LaunchMove", new object[] {true, true, 0.5f, 4f, m_vTargetPos,
				(Vector3)((object[])m_ActionsList[0])[2], "LaunchNextAction"});
	}

	private void MoveToCell() {
		m_vTargetPos = (Vector3)((object[])m_ActionsList[0])[1];
		SendMessage("LaunchMove", new object[] {true, true, 2f, 4f, m_vTargetPos,
				(Vector3)((object[])m_ActionsList[0])[2], "LaunchNextAction"});
	}

	private void GoBackToSpawn() {
		// Flies back over the landing spot of Land, at the height take-off reached.
		m_vTargetPos = new Vector3(-3.2f, 0.9f + m_FlyAltitude, -1.2f);
		SendMessage("LaunchMove", new object[] {true, true, 0.5f, 4f, m_vTargetPos, m_vTargetPos, "LaunchNextAction"});
	}

	// LaunchActionList
	private void WaitAndSee() {
		SendMessage("ChangeState", EDiseaserState.Taunt);
		// The action ends two seconds after the taunt state is requested.
		Invoke ("DelCurrentAction", 2);
	}
	
	private void PutDisease() {
		// On a free cell, the drop state plays and the spawn follows 0.6 s later. On a taken cell,
		// the action is redirected to the nearest free position at flying height and its move
		// phase reruns, which comes back here. A Vector3.zero result is taken as no free position
		// and drops the action.
		if (MapManager.Instance.IsAFreeCell(m_vTargetPos)) {
                  SendMessage("ChangeState", EDiseaserState.PutDisease);
		  Invoke ("OnPutDisease", 0.6f);
		}
                else {
		  Vector3 vNewPos = MapManager.Instance.GetNearestFreePosition(m_vTargetPos);
		  if (vNewPos != Vector3.zero) {
                    vNewPos.y = m_FlyAltitude;
                    m_ActionsList[0] = new object[] {(EDiseaserAction)((object[])m_ActionsList[0])[0], vNewPos, vNewPos};
                    StartNextAction();
                  }
                  else {
                    DelCurrentAction();
                  }
                }
	}

	private void OnPutDisease() {
		// Checked again because the cell may have filled during the 0.6 s wait; the prefab is
		// placed at ground height, y = 0.
		if (MapManager.Instance.IsAFreeCell(m_vTargetPos)) {
			Instantiate(m_DiseasePrefab, new Vector3(m_vTargetPos.x, 0, m_vTargetPos.z), m_DiseasePrefab.transform.rotation);
		}
		Invoke ("DelCurrentAction", 0.4f);
	}

	private void OrientToSit() {
        // Turns to face +Z from the current position before Land is called.
        SendMessage("LaunchMove", new object[] {false, true, 0f, 0f, Vector3.zero, transform.position + Vector3.forward,
           "Land"});
	}

	private void TakeOff() {
		// Set before the 0.6 s delay, so actions added meanwhile only queue up.
		m_bTakingOff = true;
		SendMessage("ChangeState", EDiseaserState.TakeOff);
		Invoke ("OnTakeOff", 0.6f);
	}

	private void OnTakeOff() {
        // Rises straight up by m_FlyAltitude from wherever it sat.
        SendMessage("LaunchMove", new object[] {true, true, 0f, 3f, transform.position + new Vector3(0, m_FlyAltitude, 0),
            Vector3.zero, "OnEndTakeOff"});
	}

	private void OnEndTakeOff() {
		m_bTakingOff = false;
		StartNextAction();
	}

	private void Land() {
		// Raised before moving, so AddAction and FlushAllActions keep the Sit at the head until
		// OnLand.
		m_bLanding = true;
		SendMessage("LaunchMove", new object[] {true, true, 0f, 4f, new Vector3(-3.2f, 0.9f, -1.2f), Vector3.zero,
            "OnPrepareLand"});
	}

	private void OnPrepareLand() {
		SendMessage("ChangeState", EDiseaserState.Land);
		// OnLand runs two seconds after the land state is requested and removes the Sit; any
		// remaining actions restart with a take-off if the state is Sit again.
		Invoke ("OnLand", 2f);
	}

	private void OnLand() {
		m_bLanding = false;
		DelCurrentAction();
	}
}
