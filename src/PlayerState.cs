/*
 * Drives a player's animations, sounds and effects through a state machine over EPlayerState, with
 * three parallel arrays of start handlers, stop handlers and interruptible flags whose handlers
 * run by name via SendMessage. ChangeState switches at once out of an interruptible state and
 * otherwise only queues the request in m_NextState. Timed states (all but Idle, Moving and Panic)
 * schedule OnEventStateFinished for their clip length, which ends them and starts the queued
 * state. Update tunes walking speed and LateUpdate places an on-screen arrow.
 */
using UnityEngine;
using System;

public class PlayerState : MonoBehaviour
{
	// Variables properties
	public EPlayerState m_State;
	public AudioClip m_KickSound;
	public AudioClip m_UseShieldSound;
	public AudioClip m_UseInviSound;
	public AudioClip m_UseTriggerSound;
	public AudioClip m_PutBombLineSound;
	public AudioClip m_PunchSound; 
	public AudioClip m_HaraSound;
	public AudioClip m_CrySound;
	public AudioClip[] m_WinnerRoundVictorySound;
	public AudioClip m_WinnerMatchVictorySound;
	public GameObject m_goMesh;
	public GameObject m_DetonatorPrefab;
	public Transform m_LinkDetonator;
	
	// Variables privates
	string m_name;
	GameObject m_goDetonator;
	EPlayerState m_NextState;
	Animation m_Anims;
	bool m_isHoldingBomb;
	bool m_bUpdateArrow;
	public GameObject m_Arrow, m_ArrowPosition;
	
	/// <summary>
	/// Entry i serves the state whose integer value is i, so all three arrays must follow
	/// EPlayerState's order with one entry per value.
	/// </summary>
	string[] m_StartStateFunList =
	{
		"StartStateIdle",
		"StartStateMoving",
		"StartStateKicking",
		"StartStatePutShield",
		"StartStateUseInvisibility",
		"StartStateUseTrigger",
		"StartStatePutBombLine",
		"StartStatePunching",
		"StartStatePickBomb",
		"StartStateThrowBomb",
		"StartStateStunned",
		"StartStatePanic"
	};
	
	string[] m_StopStateFunList =
	{
		"DoNothing",
		"StopStateMoving",
		"DoNothing",
		"DoNothing",
		"DoNothing",
		"StopStateUseTrigger",
		"DoNothing",
		"DoNothing",
		"DoNothing",
		"DoNothing",
		"DoNothing",
		"DoNothing"
	};

	/// <summary>
	/// A false entry makes ChangeState queue the request instead of interrupting; in this order,
	/// Idle, Moving, PickBomb and Panic are the interruptible ones.
	/// </summary>
	bool[] m_IsStoppableState =
	{
		true,
		true,
		false,
		false,
		false,
		false,
		false,
		false,
		true,
		false,
		false,
		true
	};	
	
	// Methodes properties
	void Start()
	{
		m_Anims = GetComponentInChildren<Animation>();
		// The source stays disabled; its 0.6 volume is reused by every PlayClipAtPoint call in
		// this class.
		audio.enabled = false;
		audio.volume = 0.6f;
	}
	
	public string Name
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}
	
	void DoNothing(){}
	
	/// <summary>
	/// Invoked once a one-shot animation's length has elapsed. It stops the current state, starts
	/// the queued state, and only then records it. A queued one-shot state goes back to Idle, not
	/// to the state that has just finished.
	/// </summary>
	void OnEventStateFinished()
	{
		SendMessage(m_StopStateFunList[(int)m_State]);
		// Example: kicking while Moving queues Moving; a ChangeState(Idle) during the kick
		// overwrites the queue, so Idle starts when the kick ends.
		EPlayerState nextState = m_NextState;
		m_State = EPlayerState.Idle;
		SendMessage(m_StartStateFunList[(int)nextState]);
		m_State = nextState;
	}
	
	void SetBandanaColor(Color color)
	{
		m_goMesh.GetComponentInChildren<Renderer>().materials[1].color = color;
	}

	void SetSkinColor(Color color)
	{
		if(!enabled)
			return;

		// Inactive renderers count too: an invisible player's mesh is inactive.
		m_goMesh.GetComponentsInChildren<Renderer>(true)[0].materials[0].color = color;

	}

	void SetAlphaColor(float fAlpha)
	{
		Material[] arrMat = m_goMesh.GetComponentInChildren<Renderer>().materials;

		for(int i=0; i < arrMat.Length; ++i)
		{
			Color color = arrMat[i].color;
			color.a = fAlpha;
			arrMat[i].color = color;
		}
	}

	void StartStateIdle()
	{
		if(m_Anims != null)
		{
			// m_isHoldingBomb, set by PickBomb and cleared by ThrowBomb, selects the bomb-carrying
			// idle and move clips.
			if( m_isHoldingBomb )
				m_Anims.CrossFade("idleWithBomb", 0.2f);
			else
				m_Anims.CrossFade("idle", 0.2f);
		}
	}
	
	void StartStateMoving()
	{
		if(m_Anims != null)
		{
			if( m_isHoldingBomb )
				m_Anims.CrossFade("moveWithBomb", 0.2f);
			else
				m_Anims.CrossFade("move", 0.2f);

			audio.Play();
			
			GetComponentInChildren<ParticleEmitter>().emit = true;
		}
	}
	
	void StopStateMoving()
	{
		audio.Stop();
		
		GetComponentInChildren<ParticleEmitter>().emit = false;
	}
	
	void StartStateKicking()
	{
		m_Anims.CrossFade("kick", 0.2f);
		AudioSource.PlayClipAtPoint(m_KickSound, transform.position, audio.volume);
		// m_State still holds the state being left, since callers record the new state after this
		// handler runs, so by default the player returns to it once the clip ends.
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["kick"].length);
	}
	
	void StartStatePutShield()
	{
		m_Anims.CrossFade("putShield", 0.2f);
		AudioSource.PlayClipAtPoint(m_UseShieldSound, transform.position, audio.volume);
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["putShield"].length);
	}
	
	void StartStateUseInvisibility()
	{
		m_Anims.CrossFade("useInvisibility", 0.2f);
		AudioSource.PlayClipAtPoint(m_UseInviSound, transform.position, audio.volume);
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["useInvisibility"].length);
	}
	
	void StartStateUseTrigger()
	{
		// The prefab's own rotation and position are applied as local values under
		// m_LinkDetonator, so they act as an offset from the link point; the world pose given to
		// Instantiate is overwritten.
		m_goDetonator = Instantiate(m_DetonatorPrefab, m_LinkDetonator.transform.position, m_LinkDetonator.transform.rotation) as GameObject;
		m_goDetonator.transform.parent = m_LinkDetonator;
		m_goDetonator.transform.localRotation = m_DetonatorPrefab.transform.rotation;
		m_goDetonator.transform.localPosition = m_DetonatorPrefab.transform.position;
		m_Anims.CrossFade("useTrigger", 0.2f);
		AudioSource.PlayClipAtPoint(m_UseTriggerSound, transform.position, audio.volume);
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["useTrigger"].length);
	}
	
	void StopStateUseTrigger()
	{
		// Runs through OnEventStateFinished or a win handler, since ChangeState cannot interrupt
		// UseTrigger.
		Destroy(m_goDetonator);
		m_goDetonator = null;
	}
	
	void StartStatePutBombLine()
	{
		m_Anims.CrossFade("putBombLine", 0.2f);
		AudioSource.PlayClipAtPoint(m_PutBombLineSound, transform.position, audio.volume);
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["putBombLine"].length);
	}
	
	void StartStatePunching()
	{
		m_Anims.CrossFade("punch", 0.2f);
		AudioSource.PlayClipAtPoint(m_PunchSound, transform.position, audio.volume);
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["punch"].length);
	}
	
	void StartStatePickBomb()
	{
		m_NextState = m_State;
		// Set before the clip so the state resumed afterwards uses the bomb-carrying animations.
		m_isHoldingBomb = true;
		m_Anims.CrossFade("pickupBomb", 0.2f);
		Invoke("OnEventStateFinished", m_Anims["pickupBomb"].length);
	}
	
	void StartStateThrowBomb()
	{
		m_NextState = m_State;
		m_isHoldingBomb = false;
		m_Anims.CrossFade("launchBomb", 0.2f);		
		Invoke("OnEventStateFinished", m_Anims["launchBomb"].length);
	}
	
	void StartStateStunned()
	{
		m_Anims.CrossFade("stunned", 0.2f);
		m_NextState = m_State;
		Invoke("OnEventStateFinished", m_Anims["stunned"].length);
	}
	
	void StartStatePanic()
	{
		// Select new random animation, and play corresponding sound
		AudioClip sound = m_HaraSound;
		string strAnimName = "panicHara";
		// Integer Range excludes its maximum, giving 0 or 1: an even chance of panicCry or
		// panicHara.
		if(UnityEngine.Random.Range(0,2) == 0)
		{
			sound = m_CrySound;
			strAnimName = "panicCry";
		}
			
		m_Anims.CrossFade(strAnimName, 0.2f);
		AudioSource.PlayClipAtPoint(sound, transform.position, audio.volume);
	}
	
	public EPlayerState GetCurrentState()
	{
		return m_State;
	}
	
	void ChangeStateRPC(int intState)
	{
		ChangeState((EPlayerState)intState);	
	}
	
	public void ReloadState()
	{
		// A one-shot state is not replayed: its start handler would queue the state itself as the
		// next one and finish it twice.
		if(m_IsStoppableState[(int)m_State] && m_State != EPlayerState.PickBomb)
			SendMessage(m_StartStateFunList[(int)m_State]);
	}
	
	public void ChangeState(EPlayerState nextState)
	{
		if(m_State == nextState) // The state will not be modified
			return;
		
		// A timed state is never cut short; only the latest request is kept, for
		// OnEventStateFinished to start.
		if(!m_IsStoppableState[(int)m_State])
		{
			m_NextState = nextState;
			return;
		}
		
		// Otherwise, we change existing state on this client
		SendMessage(m_StopStateFunList[(int)m_State]);
		SendMessage(m_StartStateFunList[(int)nextState]);
		m_State = nextState;
	}
	
	void Update()
	{
		if(GetComponent<PlayerController>().m_bSlowness)
		{
			m_Anims["move"].speed = 0.6f;
			m_Anims["moveWithBomb"].speed = 0.6f;
			audio.pitch = 0.6f;
		}
		else
		{
			// Each speed bonus point adds 2.5% to walk clip speed and footstep pitch, so a bonus
			// of 4 gives 1.1; slowness instead forces 0.6.
			m_Anims["move"].speed = 1.0f + GetComponent<PlayerController>().m_speedBonus * 0.025f; // 2.5%
			m_Anims["moveWithBomb"].speed = 1.0f + GetComponent<PlayerController>().m_speedBonus * 0.025f ; // 2.5%
			audio.pitch = 1.0F + GetComponent<PlayerController>().m_speedBonus * 0.025f ; // 2.5%
		}
	}

#region dirty
	/**
 * update arrow position
 **/
	void LateUpdate()
	{
		if (m_bUpdateArrow)
		{
			// The anchor is moved half a unit toward negative world Z before projection; dividing
			// pixels by screen size gives the 0 to 1 viewport position a GUITexture uses, so x 480
			// on a 960-pixel-wide screen becomes 0.5.
			Vector3 pos = Camera.main.WorldToScreenPoint(m_ArrowPosition.transform.position - Vector3.forward/2);
			m_Arrow.transform.position = new Vector3(pos.x/Screen.width , pos.y/Screen.height ,1);
		}
	}
	
	void OnRoundWin()
	{
		// Stop any current action
		SendMessage(m_StopStateFunList[(int)m_State]);
		
		// Play victory anim
		int iVictorySoundID = UnityEngine.Random.Range(1,6);
		// Range(1,6) yields 1 to 5, picking winRound1 to winRound5 and sound entries 0 to 4, so
		// the array needs at least five clips. Only the stop handler runs; m_State is left
		// unchanged.
		m_Anims.CrossFade("winRound" + iVictorySoundID, 0.2f);
		AudioSource.PlayClipAtPoint(m_WinnerRoundVictorySound [iVictorySoundID-1] , transform.position, audio.volume);
	}
	
	void OnMatchWin()
	{
		// Stop any current action
		SendMessage(m_StopStateFunList[(int)m_State]);
		
		// Play victory anim
		m_Anims.CrossFade("winMatch", 0.2f);
		AudioSource.PlayClipAtPoint(m_WinnerMatchVictorySound, transform.position, audio.volume);
	}
	
	
	void StartUpdateArrow()
	{
		m_bUpdateArrow = true;
		m_Arrow.guiTexture.enabled = true;
		// The arrow takes the player's colour and hides after 5 seconds; OnAvatarTeleported shows
		// it for 3 seconds with whatever colour it last had.
		m_Arrow.guiTexture.color = PlayerManager.Instance.FindPlayerByGO(this.gameObject).Color;
		Invoke("StopUpdateArrow",5.0f);
	}
	
	void StopUpdateArrow()
	{
		m_bUpdateArrow = false;
		m_Arrow.guiTexture.enabled = false;
	}
	
	void OnAvatarTeleported()
	{
		// display arrow only for human players
		if (!PlayerManager.Instance.FindPlayerByGO(this.gameObject).IsHumanPlayer)
			return;
		
		m_bUpdateArrow = true;
		m_Arrow.guiTexture.enabled = true;
		Invoke("StopUpdateArrow",3.0f);
	}
#endregion
	
}
