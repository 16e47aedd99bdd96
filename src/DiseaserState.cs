/*
 * Runs the character's animation and sound state machine, switching states by sending the names of
 * per-state start and stop methods kept in arrays indexed by EDiseaserState. Sit and Fly can be
 * left at once. TakeOff, Land, Taunt and PutDisease play to the end of their animation, then hand
 * over to m_NextState through OnEventStateFinished. ChangeState is the entry point, reached
 * through SendMessage from DiseaserScript, which also reads the state through GetCurrentState.
 */
using UnityEngine;

public enum EDiseaserState {Sit, Fly, TakeOff, Land, Taunt, PutDisease}

public class DiseaserState : MonoBehaviour
{
	public EDiseaserState m_State;
	
	public AudioClip m_FastWingsSFX;
	public AudioClip m_HookChopSFX;
	public AudioClip m_PutDiseaseLaughSFX;
	public AudioClip m_TauntLaughSFX;
	public AudioClip m_DrawLaughSFX;

	private Animation m_Anims;

	private string[] m_StartStateFunList = {"StartStateSit", "StartStateFly", "StartStateTakeOff",
				"StartStateLand", "StartStateTaunt", "StartStatePutDisease"};

	private string[] m_StopStateFunList = {"DoNothing", "StopStateFly", "DoNothing",
				"DoNothing", "DoNothing", "DoNothing"};

	/// <summary>
	/// Non-stoppable states only record a requested change in m_NextState; their timed
	/// OnEventStateFinished applies it.
	/// </summary>
	private bool[] m_IsStoppableState = {true, true, false, false, false, false};

	/// <summary>
	/// The state a timed state moves to when its animation ends; a ChangeState during that time
	/// overwrites it.
	/// </summary>
	private EDiseaserState m_NextState;

	// Use this for initialization
	void Start ()
	{
		m_Anims = GetComponentInChildren<Animation>();
		// These speeds shorten the timed states, because the Invoke delays divide clip length by
		// them: a 0.9 s goAndFly clip ends after 0.4 s.
		m_Anims["goAndFly"].speed = 2.25f;
		m_Anims["laughingAt"].speed = 1.5f;
		m_Anims["launchDisease"].speed = 1.5f;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void OnEventStateFinished() {
		// The start message is sent before m_State is updated, so a start method still sees the
		// state being left.
		SendMessage(m_StopStateFunList[(int)m_State]);
		SendMessage(m_StartStateFunList[(int)m_NextState]);
		m_State = m_NextState;
	}

	void DoNothing() {}

    // state start functions

	void StartStateSit() {
		m_Anims.CrossFade("sit", 0.2f);
	}

	void OnHookHitBomb() {
		// Plays at half the volume of this object's AudioSource; PlayClipAtPoint uses its own
		// temporary source, so the wing loop keeps playing.
		AudioSource.PlayClipAtPoint(m_HookChopSFX, transform.position, 0.5f * audio.volume);
	}
		
	void StartStateFly() {
		m_Anims.CrossFade("fly", 0.2f);
		// The object's own AudioSource carries the flying loop; StopStateFly, the only stop method
		// that does anything, silences it.
		audio.Play();
	}

	void StopStateFly() {
      audio.Stop();
	}

	void StartStateTakeOff() {
		m_Anims.CrossFade("goAndFly", 0.2f);
		m_NextState = EDiseaserState.Fly;
		Invoke ("OnEventStateFinished", m_Anims["goAndFly"].length / m_Anims["goAndFly"].speed);
		AudioSource.PlayClipAtPoint(m_FastWingsSFX, transform.position, audio.volume);
	}
	
	void StartStateLand() {
		m_Anims.CrossFade("flyAndSit", 0.2f);
		m_NextState = EDiseaserState.Sit;
		Invoke ("OnEventStateFinished", m_Anims["flyAndSit"].length / m_Anims["flyAndSit"].speed);
		AudioSource.PlayClipAtPoint(m_FastWingsSFX, transform.position, audio.volume);
	}

	void OnLaunchLaugh() {
		AudioSource.PlayClipAtPoint(m_DrawLaughSFX, transform.position, audio.volume);
	}

	void StartStateTaunt() {
	        AudioSource.PlayClipAtPoint(m_TauntLaughSFX, transform.position, audio.volume);
		m_Anims.CrossFade("laughingAt", 0.2f);
	    // m_State is still the previous state here, so the laugh returns to it, for example Fly,
	    // once the clip ends.
	    m_NextState = m_State;
	    Invoke ("OnEventStateFinished", m_Anims["laughingAt"].length / m_Anims["laughingAt"].speed);
		
	}

	void StartStatePutDisease() {
          AudioSource.PlayClipAtPoint(m_PutDiseaseLaughSFX, transform.position, audio.volume);
		m_Anims.CrossFade("launchDisease", 0.2f);
	    // Same return-to-previous-state rule as the taunt.
	    m_NextState = m_State;
	    Invoke ("OnEventStateFinished", m_Anims["launchDisease"].length / m_Anims["launchDisease"].speed);
	}

	public EDiseaserState GetCurrentState() {
		return m_State;
	}

	public void ChangeState(EDiseaserState newState) {
		// Requesting the current state does nothing, even when a different change is already
		// pending.
		if (m_State != newState) {
			if (!m_IsStoppableState[(int)m_State]) {
				m_NextState = newState;
			}
			else {
				SendMessage(m_StopStateFunList[(int)m_State]);
                                        SendMessage(m_StartStateFunList[(int)newState]);
                                        m_State = newState;
                                }
		}
	}
}
