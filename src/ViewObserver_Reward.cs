using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewObserver_Reward : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        emoticonObj.transform.DOLocalMoveY(emoticonObj.transform.localPosition.y-3.0f,0.325f,false).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {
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
        int placeId = UniqueObject<OdekakeManager>.instance.placeList_result[count];

        int[] array = new int[UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN.Length];
        for (int i = 0; i < UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN.Length; i++) {
			int num = UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN[i];
			num = Mathf.Max(num, 0);
			if (num == 0) {
				clownNumText[i].color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
			}
			else {
				clownNumText[i].color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
			}
			clownNumText[i].text = "×" + num.ToString();
			array[i] = num;
		}

		int num2 = 0;
		for (int j = 0; j < UniqueObject<PlaceManager>.instance.workParamList.param[placeId].CROWN.Length; j++) {
			num2 += array[j] * UniqueObject<ConstantParam>.instance.GetIntValue("clownCoinValue" + j.ToString());
		}

		counNumText.text = Utils.ReplaceString(UniqueObject<LocalizeManager>.instance.GetString("reward_SECTION01_TEXT_TotalCoin_text_TotalCoin"), num2.ToString());

        int num3 = UniqueObject<PlaceManager>.instance.workParamList.param[placeId].LOTTERY;
		if(count==0)
        {
            UniqueObject<GameManager>.instance.resultCoin = 0;
            UniqueObject<GameManager>.instance.resultLotteryTicket = 0;
        }

		UniqueObject<GameManager>.instance.AddCoin(num2);
		UniqueObject<GameManager>.instance.AddLotteryTicket(num3);

		UniqueObject<GameManager>.instance.resultCoin += num2;
		UniqueObject<GameManager>.instance.resultLotteryTicket += num3;
        

		num3 = Mathf.Max(num3, 0);
		ticketNumText.text = "×" + num3.ToString();
		if (num3 <= 0) {
			ticketNumText.color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
		}
		else {
			ticketNumText.color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
		}
    }

    

}
