using UnityEngine;

public class reviewManager : UniqueObject<reviewManager> {
	// Use this for initialization
	protected override void OnAwake ()
	{
	
	}

	// Update is called once per frame
	void Start () {
    }

    void Update () {

	}

    public void ShowReview()
    {
	}
}
