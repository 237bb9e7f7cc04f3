/*
 * Fills in the reward panel for one entry of the result place list, showing crown and
 * lottery-ticket counts and adding the earned coins and tickets to GameManager. A mouse release,
 * or an auto-play action in debug builds, asks OdekakeResultManager to close the panel, and an
 * emoticon bobs in a loop meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewObserver_Reward : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Moves the emoticon 3 units down and back every 0.325 seconds without end.
        emoticonObj.transform.DOLocalMoveY(emoticonObj.transform.localPosition.y-3.0f,0.325f,false).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {
      // Auto-play and a mouse release can each call TapRewardCloseButton, and nothing here stops a
      // second call in a later frame.
      if(Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay)
      {
        if(UniqueObject<debugManager>.instance.canAutoAction())
        {
            UniqueObject<debugManager>.instance.resetActionWait();
            UniqueObject<OdekakeResultManager>.instance.TapRewardCloseButton();
        }
        
      }

      if(Input.GetMouseButtonUp(0))
      {
        UniqueObject<OdekakeResultManager>.instance.TapRewardCloseButton();
      }
    }

    public Text[] clownNumText;
    public Text counNumText;
    public Text ticketNumText;
    public GameObject emoticonObj;

    public void SetObj(int count)
    {
        // count is an index into placeList_result, and the place found there selects the work
        // parameters.
        int placeId = UniqueObject<OdekakeManager>.instance.placeList_result[count];

        int[] crownCounts = new int[UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN.Length];
        for (int i = 0; i < UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN.Length; i++) {
			int crownCount = UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN[i];
			// Negative crown counts are shown and paid as zero; a zero count is drawn in red, any
			// other in black.
			crownCount = Mathf.Max(crownCount, 0);
			if (crownCount == 0) {
				clownNumText[i].color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
			}
			else {
				clownNumText[i].color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
			}
			clownNumText[i].text = "×" + crownCount.ToString();
			crownCounts[i] = crownCount;
		}

		int totalCoin = 0;
		for (int j = 0; j < UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN.Length; j++) {
			// Each crown slot has its own coin value in ConstantParam; if slot 0 were worth 10 and
			// slot 2 worth 50, crowns {2,0,1} would give 2*10 + 0 + 1*50 = 70 coins.
			totalCoin += crownCounts[j] * UniqueObject<ConstantParam>.instance.GetIntValue("clownCoinValue" + j.ToString());
		}

		counNumText.text = Utils.ReplaceString(UniqueObject<LocalizeManager>.instance.GetString("reward_SECTION01_TEXT_TotalCoin_text_TotalCoin"), totalCoin.ToString());

        int lotteryTicket = UniqueObject<PlaceManager>.instance.workParamList.param[placeId].LOTTERY;
		// The first entry clears GameManager's result totals, so totals from an earlier result
		// don't carry over.
		if(count==0)
        {
            UniqueObject<GameManager>.instance.resultCoin = 0;
            UniqueObject<GameManager>.instance.resultLotteryTicket = 0;
        }

		UniqueObject<GameManager>.instance.AddCoin(totalCoin);
		UniqueObject<GameManager>.instance.AddLotteryTicket(lotteryTicket);

		UniqueObject<GameManager>.instance.resultCoin += totalCoin;
		UniqueObject<GameManager>.instance.resultLotteryTicket += lotteryTicket;
        

		// The clamp applies only to the ticket count that is displayed; the value passed to
		// AddLotteryTicket above is the raw LOTTERY value.
		lotteryTicket = Mathf.Max(lotteryTicket, 0);
		ticketNumText.text = "×" + lotteryTicket.ToString();
		if (lotteryTicket <= 0) {
			ticketNumText.color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
		}
		else {
			ticketNumText.color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
		}
    }

    

}
