/*
 * Debug toggle that, while on, finishes the active outing event every frame. It also clears
 * OdekakeManager.isOutMago and calls DayManager.SetNeedleImage and GameManager.RefreshTopUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class eventSkipDebug : MonoBehaviour
{
    public GameObject toggleObject;
    public Toggle toggle;  
    public ExecManager odekakeExecManagerScript;  

    void Awake()
    {
        // The toggle starts unchecked each time this object wakes.
        toggleObject.GetComponent<Toggle>().isOn = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (toggle.isOn && odekakeExecManagerScript.nowParam.isActive)
        {
            odekakeExecManagerScript.Finish();
            UniqueObject<OdekakeManager>.instance.isOutMago = false;
            UniqueObject<DayManager>.instance.SetNeedleImage();
            UniqueObject<GameManager>.instance.RefreshTopUI();

        }
    }

    public void OnClick(bool newValue)
    {
    }

}
