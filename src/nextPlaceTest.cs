/*
 * Debug-build readout: each frame while the text is active, shows the next place's name during an
 * outing, otherwise a fixed message.
 */
using UnityEngine;
using UnityEngine.UI;

public class nextPlaceTest : MonoBehaviour {
    public Text nextPlace;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (Debug.isDebugBuild && nextPlace.gameObject.activeSelf)
        {
            if (UniqueObject<OdekakeManager>.instance.isOut())
            {
                nextPlace.text = UniqueObject<PlaceManager>.instance.GetName(UniqueObject<OdekakeManager>.instance.GetNextPlace());
            }
            else
            {
                nextPlace.text = "お出かけしてない";
            }
            
        }
	}
}
