/*
 * Manages special-hit bonuses. There are three key slots, and each holds at most one bonus.
 * AddSpecialHit stores a bonus type and an action name in a slot, and the ExecuteSpecialHit RPC
 * sends that name as a message. Each action switches the player state, then uses Invoke to apply
 * its effect after a short delay. Shield and invisibility show or hide visual objects and end
 * through timed Invoke calls.
 */
using UnityEngine;
using System.Collections;

public class PlayerSpecialHitManagerScript : MonoBehaviour
{
	public GameObject m_AvatarPrefab = null;
	public GameObject m_FootDustPrefab = null;
	public GameObject m_ShieldPrefab = null;

	bool m_bShield = false;
	bool m_bInvisible = false;
	public float m_LapsTimeInvisibility = 10;
	public float m_LapsTimeShield = 10;
	/// <summary>
	/// Both arrays are indexed by the special-hit number. BombLine and Scarf share slot 0, Punch
	/// and BombTrigger share slot 1, and Invisible and Shield share slot 2.
	/// </summary>
	private string[] m_SpecialHitActions = {  "BombLine", "Scarf", "Punch", "BombTrigger", "Invisible", "Shield" };
	private int[] m_SpecialHitKeys = { 0, 0, 1, 1, 2, 2 };
	/// <summary>
	/// Each slot list is either empty or holds two entries: the bonus type as an int, then the
	/// action name as a string.
	/// </summary>
	private ArrayList[] m_SpecialHitInfosList= {new ArrayList(), new ArrayList(), new ArrayList()};
	/// <summary>
	/// BombLine fills this queue with target cells, and ApplyBombLine takes them out one per call.
	/// </summary>
	private ArrayList m_oSpecHitArgs = new ArrayList();
	
	#region Middle Actions

		// Use this for initialization
	void Start()
	{
		m_ShieldPrefab.SetActiveRecursively(false);
	}

	void StartSpecialHitFx ( int specialHit )
	{
		if ( specialHit == (int)SpecialHit.Shield )
		{
			m_ShieldPrefab.SetActiveRecursively(true);
			return;
		}

		if ( specialHit == (int)SpecialHit.Invisible )
		{
			m_AvatarPrefab.SetActiveRecursively(false);
			return;
		}
	}

	void StopSpecialHitFx ( int specialHit )
	{
		if ( specialHit == (int)SpecialHit.Shield )
		{
			m_ShieldPrefab.SetActiveRecursively(false);
			return;
		}

		if ( specialHit == (int)SpecialHit.Invisible )
		{
			m_AvatarPrefab.SetActiveRecursively(true);
			//[avoid to use resytate inside stopinvinsible]
			SendMessage( "ReloadState" );
			return;
		}
	}
	
	#endregion Middle Actions	

	#region Bonus Actions

	public bool AddSpecialHit ( int iSpecialHit, int iBonusType )
	{
		// For example, special hit 4 maps to slot 2. If slot 2 already holds the same bonus type,
		// the call returns false. If it holds another type, that bonus is dropped and replaced.
		int iSpecialHitKeyIndex = m_SpecialHitKeys[ iSpecialHit ];
		ArrayList	SpecialHitInfos = m_SpecialHitInfosList[ iSpecialHitKeyIndex ];
		if ( 0 < SpecialHitInfos.Count )
		{
			int iPreviousBonus = (int)SpecialHitInfos[ 0 ];
			if ( iPreviousBonus == iBonusType )
				return false;

			//[Drop the existing one]
			SendMessage("DeleteBonus", new object[]{(int)SpecialHitInfos[ 0 ], true, false});
			//[in case the bonus is not working properly]
			SpecialHitInfos = new ArrayList();
		}
		
		SpecialHitInfos.Add( iBonusType );
		SpecialHitInfos.Add( m_SpecialHitActions[ iSpecialHit ] );
		m_SpecialHitInfosList[ iSpecialHitKeyIndex ] = SpecialHitInfos;
		
		return true;
	}
	
	public void DelSpecialHit ( int iSpecialHit )
	{
		m_SpecialHitInfosList[ m_SpecialHitKeys[ iSpecialHit ] ].Clear();
	}
	
	void BombTrigger()
	{
		// Anti-Hack: check if bomb effect is valid
		if ( GetComponent<PlayerBombManagerScript>().HasBombTriggersOnMap() == false )
			return;
		SendMessage ( "StopInvisible" );	//HACK : Auto break invisible state
			SendMessage("ChangeState", EPlayerState.UseTrigger);
		Invoke("ApplyBombTrigger", 0.2f);
	}

	void ApplyBombTrigger()
	{
		SendMessage( "ExplodeBombTrigger" );
	}

	public void BombLine()
	{
		int iXStep = 0;
		int iZStep = 0;
		int iCellsNb= 1;
		int iMaxBomb = GetComponent<PlayerBombManagerScript>().GetBombToPut();
		bool bFreeCell = false;
		Vector3 vecTarget;
		// The step follows the larger axis of forward. For example, forward (0.3, 0, -0.9) gives
		// iZStep -1 and iXStep 0.
		if ( Mathf.Abs( transform.forward.x ) > Mathf.Abs( transform.forward.z ) )
		{
			if ( transform.forward.x > 0 )
				iXStep = 1;
			else
				iXStep = -1;
		}
		else
		{
			if ( transform.forward.z > 0 )
				iZStep = 1;
			else
				iZStep = -1;
		}
		// First open bomb is allways at the current position
		while ( iCellsNb <= iMaxBomb )
		{
			vecTarget = transform.position;
			
			vecTarget.x += iXStep * iCellsNb;
			vecTarget.z += iZStep * iCellsNb;
			bFreeCell = MapManager.Instance.IsAFreeCell ( vecTarget );
			//[no more bomb because of the wall]
			if ( bFreeCell == false )
				break;
			m_oSpecHitArgs.Add( vecTarget );
			iCellsNb++;
		}
		SendMessage("ChangeState", EPlayerState.PutBombLine);
		Invoke ("ApplyBombLine", 0.2f);
	}

	void ApplyBombLine()
	{
		// This method calls itself again every 0.1 s and places one bomb per call, so the chain
		// ends once the queue is empty.
		if ( m_oSpecHitArgs.Count == 0 )
			return;
		Vector3 vecTarget = (Vector3)m_oSpecHitArgs[0];
		m_oSpecHitArgs.RemoveAt(0);
		GetComponent<PlayerBombManagerScript>().PutBombDelayed( vecTarget );
		Invoke ("ApplyBombLine", 0.1f);
	}
	
	void Punch()
	{
		SendMessage ( "StopInvisible" );	//HACK : Auto break invisible state
		SendMessage("ChangeState", EPlayerState.Punching);
		Invoke("ApplyPunch", 0.2f);
	}
	
	void ApplyPunch()
	{
		RaycastHit hit;				
		
		Vector3 vecRay = transform.position;
		vecRay = new Vector3 ( vecRay.x, 0.5f, transform.position.z );

		// The ray starts at height 0.5 and is 1 unit long along forward. Only an object tagged
		// Bomb receives OnPlayerPunch.
		Physics.Raycast(vecRay, transform.forward, out hit, 1);

		if ( hit.transform != null
			&& hit.transform.gameObject.tag == "Bomb" )
			hit.transform.gameObject.SendMessageUpwards("OnPlayerPunch",
				transform.forward, SendMessageOptions.DontRequireReceiver );
	}
	
	void Shield()
	{
		SendMessage ( "StopInvisible" );	//HACK : Auto break invisible state
		SendMessage("ChangeState", EPlayerState.PutShield);
		Invoke ("ApplyShield", 0.5f);
	}
	
	void ApplyShield()
	{
		m_bShield = true;
		StartSpecialHitFx ( (int)SpecialHit.Shield );
		Invoke ("StopShieldCB", m_LapsTimeShield);
		SendMessage("DeleteBonus", new object[]{(int)BonusType.Shield, false, false} );
	}
	
	void StopShield()
	{
		//[for flame hited]
		this.CancelInvoke("StopShieldCB");
		// This is called on a flame hit. The shield then ends 0.2 s later instead of at the full
		// duration. m_bShield stays true until then, so further flame hits in that window are also
		// absorbed.
		Invoke( "StopShieldCB", 0.2f);
	}

	void StopShieldCB()
	{
		// This guard makes repeated or late calls harmless once the shield is already off.
		if ( !m_bShield )
			return;

		m_bShield = false;
		StopSpecialHitFx ( (int)SpecialHit.Shield );
	}

	public bool HasShield()
	{
		return m_bShield;
	}

	void Invisible()
	{
		SendMessage("ChangeState", EPlayerState.UseInvisibility);
		Invoke ("ApplyInvisible", 0.5f);
	}
	
	void ApplyInvisible()
	{
		m_bInvisible = true;
		StartSpecialHitFx ( (int)SpecialHit.Invisible );
		Invoke ("StopInvisible", m_LapsTimeInvisibility);
		SendMessage("DeleteBonus", new object[]{(int)BonusType.Invisible, false, false} );
	}
	
	void StopInvisible()
	{
		// Other actions and death call StopInvisible, so the guard skips players who are not
		// invisible. CancelInvoke removes the timed expiry when invisibility ends early.
		if ( !m_bInvisible )
			return;
		m_bInvisible = false;
		this.CancelInvoke("StopInvisible");
		StopSpecialHitFx ( (int)SpecialHit.Invisible );
	}
	
	public bool IsInvisible()
	{
		return m_bInvisible;
	}
	
	#endregion Bonus Actions	

	#region RPC Events
	// [ user press action button ] Current special hit use 
	[ RPC ]
	public void ExecuteSpecialHit( int iKeyIndex)
	{
		// iKeyIndex is a slot from 0 to 2, and an empty slot does nothing. Entry 1 holds an action
		// name such as "Punch", and SendMessage calls the method of that name.
		if ( m_SpecialHitInfosList[iKeyIndex].Count == 0)
			return;
		string sActionName = (string)m_SpecialHitInfosList[iKeyIndex][1];
		SendMessage( sActionName );
	}
	#endregion RPC Events
}
