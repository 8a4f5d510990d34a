/*
 * Stores the most recently awoken instance in a static field exposed through Instance, and keeps
 * its object across scene loads; it carries MissionID and IsAuto.
 */
using UnityEngine;

public class TestDataManager : MonoBehaviour
{
    private static TestDataManager instance;

    public static TestDataManager Instance
    {
        get { return instance;}
    }
    public string MissionID = string.Empty;

    public bool IsAuto;
	void Awake () 
    {
        
        instance = this;

	    DontDestroyOnLoad(gameObject);

	}
    void Start()
    {
        
    }
    void Update()
    {
        

    }
}
