using UnityEngine;

public class PlayerEvents : MonoBehaviour
{
	public GameObject m_SkeletonPrefab = null;
	public GameObject m_VictoryCupPrefab = null;

	private bool m_isDestroyed = false;


#region Collider Events

	// Make a kick bomb if needed
	void OnTriggerEnter(Collider collider)
	{
		// Only bombs matter here; every other trigger contact is ignored.
		if (collider.gameObject.tag != "Bomb")
			return;
		// If it's me who didn't start to put that bomb
		if (GetComponent<PlayerBombManagerScript>().m_BombOn != null
			&& GetComponent<PlayerBombManagerScript>().m_BombOn == collider.transform.parent.gameObject)
				return;
		// Non-human players get a plain collision message instead of a kick, and need no kick
		// bonus.
		if (!PlayerManager.Instance.FindPlayerByGO(gameObject).IsHumanPlayer)
		{
			SendMessage("OnCollide");
			return;
		}
		if (GetComponent<PlayerBonusManager>().m_bKickBomb == false)
			return;
		// Check if I'm already kicking
		if(GetComponent<PlayerState>().GetCurrentState() == EPlayerState.Kicking)
			return;
		// A kick starts only when the bomb lies in front of the player: a positive dot product
		// means less than 90 degrees between the facing and the direction to the bomb.
		Vector3 bomb = ( collider.gameObject.transform.position - transform.position ).normalized;
		Vector3 forward = transform.forward;
		if ( Vector3.Dot ( bomb, forward ) > 0 )
			SendMessage("LaunchKickBomb", collider.gameObject.transform.position);
	}

	public bool IsDestroyed()
	{
		return m_isDestroyed;
	}

	/// <summary>
	/// Guarded by m_isDestroyed so a second flame or lava hit on the same player reports one death
	/// only.
	/// </summary>
	void LaunchDestroy(GameObject flameOwner)
	{
		if (m_isDestroyed)
			return;
		m_isDestroyed = true;
		// Invisibility and bonuses are cleared before the map is told of the death, so the death
		// is handled with the player already visible and stripped.
		SendMessage("StopInvisible");	//HACK : Auto break invisible state
		SendMessage("DeleteAllBonus", true);	//HACK : Drop all bonus
		MapManager.Instance.OnPlayerDied(gameObject, flameOwner);
		DestroyPlayer();
	}

	/// <summary>
	/// A shield absorbs one flame hit and is then turned off; the player survives that hit.
	/// </summary>
	void OnFlameColliderHit(GameObject flameOwner)
	{
		if (GetComponent<PlayerSpecialHitManagerScript>().HasShield())
		{
			SendMessage("StopShield");
			return;
		}
		else
			LaunchDestroy(flameOwner);
	}

	void OnLavaColliderHit()
	{
		LaunchDestroy (null);
	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

#endregion Collider Events	

#region Actions

	/// <summary>
	/// Control, state and AI components are switched off, and both colliders are moved 10 units up
	/// so the body no longer collides at ground level while the object stays in the scene.
	/// </summary>
	void DestroyPlayer()
	{
		this.CancelInvoke();
		SendMessage("CancelDiseaseTimer");
		GetComponent<PlayerState>().enabled = false;
		// The animated child is destroyed and a skeleton is spawned in its place.
		Destroy (GetComponentInChildren<Animation>().gameObject);
		SendMessage("ChangeState", EPlayerState.Idle);
		GetComponent<PlayerController>().enabled = false;
		GetComponent<NPCScript>().CancelInvoke();
		GetComponent<NPCScript>().enabled = false;
		GetComponent<NPCMoveController>().enabled = false;
		GetComponent<CharacterController>().center = new Vector3(0, 10, 0);
		GetComponent<BoxCollider>().center = new Vector3(0, 10, 0);
		Instantiate(m_SkeletonPrefab, transform.position, transform.rotation);
	}

	void CreateVictoryCup()
	{
		// The cup appears 3 units above and 0.5 in front on z, keeping the prefab's own rotation.
		GameObject goVictoryCup = Instantiate(m_VictoryCupPrefab, transform.position + new Vector3(0, 3, 0.5f), m_VictoryCupPrefab.transform.rotation) as GameObject;
		goVictoryCup.SendMessage("SetOwner", gameObject);
	}

	void OnMatchWin()
	{
		CreateVictoryCup();
	}

	/// <summary>
	/// Sent by the cup when it reaches the winner: it then follows the winner.
	/// </summary>
	void LinkVictoryCup(GameObject goVictoryCup)
	{
		goVictoryCup.transform.parent = transform;
	}

#endregion Actions
}
