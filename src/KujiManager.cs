/*
 * Decides whether a lottery draw is allowed by comparing the ticket count with
 * needLotteryTicketNum, and persists the draw's prize selection state. On load, a prize selection
 * that was still pending reopens the kuji popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class KujiManager : UniqueObject<KujiManager>
{
    public Entity_KujiPrizeParam kujiPrizeParamList;
    [HideInInspector]
    public bool isPresentSelect = false;
    public ViewObserver_Kuji kujiScript;

    public int getKujiId;
    /// <summary>
    /// -1 until a saved value is loaded or set elsewhere.
    /// </summary>
    public int getKujiIndex = -1;
    
    protected override void OnAwake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool canKuji()
    {
        if (GameManager.instance.nowLotteryTicket >= ConstantParam.instance.GetIntValue("needLotteryTicketNum"))
        {
            return true;
        }
        return false;
    }

    public void Save()
    {
        SaveManager.instance.Write("kujiManager_isPresentSelect", isPresentSelect);
        SaveManager.instance.Write("kujiManager_getKujiId", getKujiId);
        SaveManager.instance.Write("kujiManager_getKujiIndex", getKujiIndex);
    }

    public void Load()
    {
        if (SaveManager.instance.HasKey("kujiManager_isPresentSelect"))
        {
            SaveManager.instance.Read("kujiManager_isPresentSelect", ref isPresentSelect);
            SaveManager.instance.Read("kujiManager_getKujiId", ref getKujiId);
            SaveManager.instance.Read("kujiManager_getKujiIndex", ref getKujiIndex);
            // Activating the view's parent first lets OpenPopupObj show the popup so the player
            // can finish choosing the prize.
            if(isPresentSelect)
            {
                kujiScript.transform.parent.gameObject.SetActive(true);
                kujiScript.OpenPopupObj();
            }
        }
    }
}
