using UnityEngine;

public class AwakeTest : MonoBehaviour {

    private void Awake()
    {
        Debug.Log("Awake : " + gameObject.name);
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
