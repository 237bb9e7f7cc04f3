/*
 * Persistent singleton that shows Android ads and, after a rewarded view, hands out a random
 * reward. Start reads the weights for the three reward kinds from ConstantParam. Present calls
 * ReadyPresent to draw the reward kind and count, then grants a quick return or spawns coins or
 * lottery tickets at the background base position. Present runs either as the callback passed with
 * the rewarded-ad request or from Update when another caller sets isRewarded.
 */
using System;
using UnityEngine;

/// <summary>
/// 広告制御クラス
/// </summary>
public class AdManager : MonoBehaviour
{

    /// <summary>
    /// Indexed by PRESENT ordinal. ReadyPresent registers each index with its weight, so this order
    /// must match the enum.
    /// </summary>
    private int[] rewardWeight = new int[3];

    private enum PRESENT
    {
        QUICK,
        COIN,
        KUJI,
    }

    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    public static AdManager instance;
    // リワード広告表示から表示成功したら true
    public bool isRewarded;
    PRESENT present;
    int presentNum;
    public bool isQuickReturn;

    void Awake()
    {
        CreateSingleton();
    }

    // Use this for initialization
    void Start()
    {
        rewardWeight[(int)PRESENT.QUICK] = UniqueObject<ConstantParam>.instance.GetIntValue("quickWeightAfterAd");
        rewardWeight[(int)PRESENT.COIN] = UniqueObject<ConstantParam>.instance.GetIntValue("moneyWeightAfterAd");
        rewardWeight[(int)PRESENT.KUJI] = UniqueObject<ConstantParam>.instance.GetIntValue("kujiWeightAfterAd");
    }

    // Update is called once per frame
    void Update()
    {
        // 広告を視聴したら報酬を上げる
        if (isRewarded) {
            // Cleared before granting, so each time the flag is set gives exactly one reward.
            isRewarded = false;
            Present();
        }
    }


    /// <summary>
    /// Calls a Java method on the current Unity Android activity through JNI, so this only has an
    /// effect on an Android device.
    /// </summary>
    public void AddInterstitial() {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("showIntersAd");
    }

    public void ShowBanner() {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("onActivityResult");
    }

    public void RewardVideoAD()
    {
        MrN script = MrN.GetInstance();
        script.ShowRewardAD("AD1", Present);
    }

    void CreateSingleton()
    {
        if (instance == null)
        {
            // 自身をシングルトンインスタンスに登録
            instance = this;
            // シーン切り替え時に削除しない
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second instance destroys its own object, so the first registered instance keeps
            // running.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// リワード表示
    /// </summary>
    public void Present()
    {
        ReadyPresent();
        switch (present)
        {
            case PRESENT.QUICK:
                UniqueObject<OdekakeManager>.instance.QuickReturn();
                break;

            case PRESENT.COIN:
                for (int i = 0; i < presentNum; i++)
                {
                    UniqueObject<coinManager>.instance.CreateCoin(UniqueObject<BgManager>.instance.GetBasePosition());
                }
                break;

            case PRESENT.KUJI:
                for (int i = 0; i < presentNum; i++)
                {
                    UniqueObject<coinManager>.instance.CreateKuji(UniqueObject<BgManager>.instance.GetBasePosition());
                }

                break;
        }
    }

    public void ReadyPresent()
    {
        Debug.Log("ReadyPresent==============================");
        UniqueObject<RandomEntry>.instance.Init();
        for (int i = 0; i < rewardWeight.Length; i++)
        {
            UniqueObject<RandomEntry>.instance.Add(i, rewardWeight[i]);
        }

        // The drawn key is cast back to PRESENT, so keys 0, 1 and 2 added above map to QUICK, COIN
        // and KUJI.
        present = (PRESENT)UniqueObject<RandomEntry>.instance.Get();

        // A quick return is given only when an outing is active and isQuickReturn was set.
        // Otherwise a drawn QUICK becomes COIN or KUJI with equal chance, since Range(0, 100) < 50
        // covers half of 0..99.
        if (UniqueObject<OdekakeManager>.instance.isOut() == true && isQuickReturn == true) {
            present = PRESENT.QUICK;
        } else if (present == PRESENT.QUICK) {
            int coinOrKuji = UnityEngine.Random.Range(0, 100);
            if (coinOrKuji < 50) {
                present = PRESENT.COIN;
            } else {
                present = PRESENT.KUJI;
            }
        }

        switch (present)
        {
            case PRESENT.COIN:
                // Integer Range excludes its upper bound, so this gives 25 to 49 coins, and the
                // KUJI case gives 4 to 7 tickets. QUICK leaves presentNum unchanged because
                // Present does not read it in that case.
                presentNum = UnityEngine.Random.Range(25, 50);
                break;

            case PRESENT.KUJI:
                presentNum = UnityEngine.Random.Range(4, 8);
                break;
        }
        // isQuickReturn is a one-shot request that is cleared after every draw.
        isQuickReturn = false;
    }

}
