/*
 * A map pickup that stays inert until SetType gives it a type. It then spawns that type's model
 * from BonusManager's prefab table as its own child, lifts it 0.3 units and tilts it toward the
 * main camera. It colors the model from the per-type table and hands it to ScaleController to
 * pulse. A player entering the trigger receives "CollectBonus" with the type, while a flame ray
 * hit only removes the bonus. Both paths go through LaunchDestroy, so unregistering from
 * MapManager and destroying happen once.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour
{
	private int m_iType;
	private bool m_isDestroyed;

	/// <summary>
	/// Indexed by bonus type, in step with BonusManager's m_BonusPrefabsFBX; a type outside its 12
	/// entries throws when the colors are applied.
	/// </summary>
	static Color[] m_BonusColorsDef = new Color[] {
		new Color (0.773f,0.624f,0.431f), 	// Type_Move_Down
		new Color (0.773f,0.624f,0.431f), 	// Type_Move_Left
		new Color (0.773f,0.624f,0.431f), 	// Type_Move_UP
		new Color(0f,0.788f,1f), 			// Type_Addit_Flame
		new Color(0f,0.788f,1f), 			// Type_Addit_Flame_1
		new Color(1f,0.875f,0.004f), 		// Type_Inc_Range				
		new Color(1f,0.875f,0.004f), 		// Type_Inc_Range_1
		new Color(0.898f,0.118f,0.129f), 	// Type_Malus_Flame
		new Color(0.898f,0.118f,0.129f), 	// Type_Malus_Flame_1
		new Color(0f,0.788f,1f), 			// Type_Hook
		new Color(0.035f,1f,0.219f), 		// Type_Inc_Flame
		new Color(0.035f,1f,0.219f)		// Type_Inc_Flame_1				
	};
	
	// Use this for initialization
	void Start () 
	{	
	}

	// Update is called once per frame
	void Update () 
	{	
	}

	void PropageType(int iBonusType)
	{
		m_iType = iBonusType;
		GameObject goBonus = Instantiate(BonusManager.Instance.m_BonusPrefabsFBX[m_iType], this.transform.position, this.transform.rotation) as GameObject;
		
		// Parenting before the offset and scale makes the model move and die with the pickup.
		goBonus.transform.parent = transform;
		
		goBonus.transform.position += new Vector3(0f,0.3f,0f);
		goBonus.transform.localScale = new Vector3(6.66f, 6.66f, 6.66f);
		
		goBonus.transform.LookAt(Camera.mainCamera.transform.position,Camera.mainCamera.transform.up);
		// Keeps only the X tilt produced by LookAt and zeroes yaw and roll, so the model leans
		// toward the camera without turning sideways.
		goBonus.transform.localRotation = Quaternion.Euler(new Vector3(goBonus.transform.localRotation.eulerAngles.x,0f,0f));
		
		this.GetComponent<ScaleController>().SetScaledGO(goBonus,true,1f,1f);
		
		goBonus.GetComponentInChildren<Renderer>().materials[0].SetColor("_Color",m_BonusColorsDef[m_iType]);
		goBonus.GetComponentInChildren<Renderer>().materials[0].SetColor("_Emission",m_BonusColorsDef[m_iType]);	
	}

	void DestroyBonus()
	{
		MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Bonus,this.gameObject);
		Destroy(this.gameObject);
	}
	
	public void SetType(int iBonusType)
	{
		PropageType(iBonusType);
	}
	
	public int GetType() 
	{
		return m_iType;
	}
	
	//--------------------------------------------------------------------------
	// Message handling
	void OnTriggerEnter(Collider collider) 
	{
		// A player's two colliders enter together: the flag makes the pickup count once.
		if(m_isDestroyed || collider.gameObject.tag != "Player")
			return;
		
		// GetType is this class's own method returning m_iType, not object.GetType.
		collider.gameObject.SendMessage("CollectBonus", GetType());
		LaunchDestroy();
	}

	void OnFlameRayHit()
	{
		LaunchDestroy();
	}
	
	//--------------------------------------------------------------------------
	// Actions
	void LaunchDestroy()
	{
		// Guards against a flame hit and a pickup arriving in the same frame, which would
		// otherwise remove the element twice.
		if(m_isDestroyed)
			return;
		
		m_isDestroyed = true;
		DestroyBonus();
	}
}
