/*
 * A Button's onClick can point at OnClick, which writes a test line to the console; Start and
 * Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class buttonTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClick() {
        Debug.Log("test click!");
    }
}
