using UnityEngine;

/// <summary>
/// ショップ管理、なんとなく作ってるので使ってないです・・
/// </summary>
public class ShopManager : MonoBehaviour {
    


    // Use this for initialization
    void Start () {
      

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
