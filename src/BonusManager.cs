using UnityEngine;
using System.Collections;


public class BonusManager : MonoBehaviour 
{   
    public GameObject[] m_BonusPrefabsFBX;
    public GameObject m_BonusPrefab;
    public int m_LastBonusType;

    private static BonusManager s_Instance = null;
    
    private ArrayList m_bonusRandomList = new ArrayList();
    /// <summary>
    /// The weights are read in percent steps. For example, 0.15 adds 15 entries of type 0 to the
    /// draw list, and only indices up to m_LastBonusType are used.
    /// </summary>
    private float[] m_BonusCoeffPop =  // !!lastBonusType==11!!
    {
        0.15f, //0-"bomb add"
        0.1f, //1-"+flame"
        0.1f, //2-"++flame"
        0.05f, //3-"speed++"
        0.03f, //4-"speed--"
        0.02f, //8-"heart"
        0.01f, //9-"magicbomb"
        0.02f, //10-"Flame Ball"
        0.01f, //11-"Kick"
        0.01f, //12-"Grab"
        0.01f, //5-"diarrhoea"
        0.01f, //6-"remote bomb"
    };

    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
	void Update () 
    {	
	}
    
    /// <summary>
    /// Singleton pattern
    /// </summary>
    public static BonusManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // Search in all gameobject for BonusManager script
                s_Instance = FindObjectOfType(typeof(BonusManager)) as BonusManager;

                // Only logs when no manager is found; the following call still runs on the null
                // instance.
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an AManager object. You have to have exactly one AManager in the scene.");
                }

                // The weighted list is built once, when the first instance is resolved.
                s_Instance.CreateBonusPopList();
            }

            return s_Instance;
        }

    }
   
    /// <summary>
    /// Fill the weighted list of bonus types
    /// </summary>
    void CreateBonusPopList()
    {        
        for (int i = 0; i <= m_LastBonusType; ++i)
            for (float j = 0; j < m_BonusCoeffPop[i]; j+= 0.01f)
                m_bonusRandomList.Add(i);        
    }

    public void CreateBonusRandom(Transform transform)
    {        
        if (m_bonusRandomList.Count < 1)
            return;
        
        int iRand = Random.Range(0, m_bonusRandomList.Count);
        int iBonusType = (int)m_bonusRandomList[iRand];
        // Draws are made without replacement, so each drop lowers that type's remaining odds; once
        // the list is empty, drops stop until it is flushed.
        m_bonusRandomList.RemoveAt(iRand);
        CreateBonus(transform.position, iBonusType);        
    }

    // Create a power bonus inside the game, bonus spawn on bombard
    public void CreateBonus(Vector3 position, int iBonusType)
    {                
        // Create a bonus
        GameObject go = Instantiate(m_BonusPrefab, position, m_BonusPrefab.transform.rotation) as GameObject;
        // The bonus is registered before SetType, so the map already tracks it when its type is
        // set.
        MapManager.Instance.AddVirtualMapElement(VirtualMapElement.Bonus, go);        
        go.SendMessage("SetType", iBonusType);
    }

    public void FlushBonusPopList()
    {
        // empty and recreate list
        m_bonusRandomList.Clear();
        CreateBonusPopList();
    }
}
