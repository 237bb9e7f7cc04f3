/*
 * Exec and LoadExec each write their own log line. Wired to ExecManager's exec and execFromLoad
 * events, they show which path fired.
 */
using UnityEngine;

public class ExecObject : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Exec() {
        Debug.Log("DoExec");
    }

    public void LoadExec() {
        Debug.Log("DoLoadExec");
    }
}
