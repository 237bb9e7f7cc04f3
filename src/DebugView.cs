/*
 * Holds three Text references for local version, server version and update text. Its Start, Init
 * and Update bodies are empty, so this class writes nothing to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugView : MonoBehaviour {
    public Text refLocalVersion = null;
    public Text refServerVersion = null;
    public Text refUpdateText = null;

    // Use this for initialization
    void Start () {
	}
	
    public void Init()
    {

    }

	// Update is called once per frame
	void Update () {
    }
}
