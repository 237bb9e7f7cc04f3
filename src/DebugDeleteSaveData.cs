/*
 * Delete erases every PlayerPrefs key and shows a notice text. Invoke, which finds HideText by its
 * string name, hides that notice three seconds later.
 */
using UnityEngine;

public class debugDeleteSaveData : MonoBehaviour
{
    public UnityEngine.UI.Text deleteInfo;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Delete()
    {
        PlayerPrefs.DeleteAll();
        deleteInfo.gameObject.SetActive(true);
        Invoke("HideText", 3);
    }


    void HideText()
    {
        if (deleteInfo.gameObject.activeSelf)
        {
            deleteInfo.gameObject.SetActive(false);
        }
    }
}
