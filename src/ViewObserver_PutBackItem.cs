/*
 * Shows a returned item, with its name and category folded into localized text, and waits for a
 * tap to dismiss it or move on to the next returned item. Init resets the panel, slides the
 * moveObj objects in and fades everything in; when that finishes, isTap opens and two endless
 * drift loops start. Update rebuilds the text each frame so the tweened colorTagNum reaches the
 * highlight colour, and handles the tap. On a tap everything fades out; Init runs again if
 * OdekakeManager has another refund item, otherwise the parent object is hidden. Awake must run
 * before Init so that initPos holds the rest positions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewObserver_PutBackItem : MonoBehaviour
{
    public Text infoText;
    public Image itemImage;
    public Image balloonImage;
    public Image sousukeImage;
    
    public GameObject[] moveObj;
    
    private Tween itemLoopTween;
    private Tween balloonLoopTween;

    /// <summary>
    /// Rest positions of the moveObj entries, recorded in Awake and used as slide-in targets by
    /// each Init call.
    /// </summary>
    private Vector3[] initPos = new Vector3[4];

    /// <summary>
    /// True only between the end of the fade-in and the first tap, so taps during transitions are
    /// ignored.
    /// </summary>
    private bool isTap;


    void Awake()
    {
        for(int i=0; i<moveObj.Length; i++)
        {
            initPos[i] = moveObj[i].transform.localPosition;
        }
        
    }

    // Start is called before the first frame update
    void Start()
    {
            
        itemImage.transform.localScale = new Vector3(0.65f,0.65f,1.0f);
    }

    public void Init(int id)
    {
        // The background is made opaque again because the final tap fades it to zero.
        bgImage.color = new Color(1,1,1,1);
        itemImage.sprite = UniqueObject<ItemManager>.instance.GetSprite(id);
        itemName = UniqueObject<ItemManager>.instance.GetItemName(id);
        itemCategory = UniqueObject<ItemManager>.instance.itemParamList.param[id].CATEGORY;

        // Kills loops left by the previous item and puts both images back at their origin, since
        // the loops leave them partly faded and moved down.
        itemLoopTween?.Kill();
        balloonLoopTween?.Kill();
        
        itemImage.transform.localPosition = Vector3.zero;
        balloonImage.transform.localPosition = Vector3.zero;
        
        for(int i=0; i<moveObj.Length; i++)
        {
            // Each object starts 100 units right of its rest position and slides back over 0.25
            // seconds.
            moveObj[i].transform.localPosition = initPos[i] + new Vector3(100.0f,0.0f,0.0f);
            moveObj[i].transform.DOLocalMoveX(initPos[i].x, 0.25f, false);
        }
        
        infoText.color = new Color(1,1,1,0.0f);
        itemImage.color = new Color(1,1,1,0.0f);
        balloonImage.color = new Color(1,1,1,0.0f);
        sousukeImage.color = new Color(1,1,1,0.0f);

        DOTween.ToAlpha(()=>infoText.color,color=>infoText.color=color, 1.0f, 0.25f).SetEase(Ease.Linear);
        
        // colorTagNum counts up from 0 to 255 in step with the other fades; Update turns it into
        // the alpha of the highlighted words.
        colorTagNum = 0;
        DOTween.To(()=>colorTagNum,color=>colorTagNum=color, 255, 0.25f);

        DOTween.ToAlpha(()=>itemImage.color,color=>itemImage.color=color, 1.0f, 0.25f).SetEase(Ease.Linear);
        DOTween.ToAlpha(()=>balloonImage.color,color=>balloonImage.color=color, 1.0f, 0.25f).SetEase(Ease.Linear);
        // The sousuke fade is the one that opens input and starts the loops, so tapping is only
        // possible once the panel is fully visible.
        DOTween.ToAlpha(()=>sousukeImage.color,color=>sousukeImage.color=color, 1.0f, 0.25f).SetEase(Ease.Linear).OnComplete(()=>{
            isTap = true;

            // Item and balloon each fade out while sinking 120 units over 0.65 seconds; they start
            // after half a second and loop endlessly until a tap or the next Init kills them.
            var seq = DOTween.Sequence();
            seq.Append(DOTween.ToAlpha(()=>itemImage.color,color=>itemImage.color=color, 0.0f, 0.65f));
            seq.Join(itemImage.transform.DOLocalMoveY(-120.0f, 0.65f, false));
            seq.SetDelay(0.5f).SetLoops(-1);
            itemLoopTween = seq;
            
            var seq2 = DOTween.Sequence();
            seq2.Append(DOTween.ToAlpha(()=>balloonImage.color,color=>balloonImage.color=color, 0.0f, 0.65f));
            seq2.Join(balloonImage.transform.DOLocalMoveY(-120.0f, 0.65f, false));
            seq2.SetDelay(0.5f).SetLoops(-1);
            balloonLoopTween = seq2;
        });
    }

    int colorTagNum = 255;
    string itemName = "";
    string itemCategory = "";

    // Update is called once per frame
    void Update()
    {
        

        {
            string colorHead = "<color=\"#FF9D5F";
            string colorTail = "\">";
            // Appends colorTagNum as two hex digits to make an RGBA colour, so 128 gives
            // "#FF9D5F80" and 0 gives "#FF9D5F00".
            string colorStr = colorHead + colorTagNum.ToString("X").PadLeft(2,'0') + colorTail;
            // This one category uses the second template with an empty first argument; every other
            // category uses the first template with a localized subject. A category not listed in
            // the switch leaves subStr empty.
            if(itemCategory != "あまり会ったこと無い人")
            {
                string subStr = "";
                switch(itemCategory)
                {
                    case "おねえちゃん":
                        subStr = UniqueObject<LocalizeManager>.instance.GetString("NAME_CHARA06");
                        break;
                    case "さやか":
                        subStr = UniqueObject<LocalizeManager>.instance.GetString("NAME_CHARA09");
                        break;
                    case "友達":
                        subStr = UniqueObject<LocalizeManager>.instance.GetString("ITEM_EFFECT_FRIEND");
                        break;
                }
                infoText.text = Utils.ReplaceString(UniqueObject<LocalizeManager>.instance.GetString("PUT_BACK_ITEM_TEXT1"),colorStr + subStr,colorStr + itemName);
            }
            else
            {
                infoText.text = Utils.ReplaceString(UniqueObject<LocalizeManager>.instance.GetString("PUT_BACK_ITEM_TEXT2"),"",colorStr + itemName);
            }
        }
        
        if(isTap)
        {
            var isAutoTap = false;
            // In debug builds with auto-play on, the debug manager decides when to tap instead of
            // the mouse and is reset after each action.
            if(Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay)
            {
                if(UniqueObject<debugManager>.instance.canAutoAction())
                {
                    UniqueObject<debugManager>.instance.resetActionWait();
                    isAutoTap = true;
                }
                
            }
            if( Input.GetMouseButtonDown(0) || isAutoTap)
            {
                isTap = false;
                itemLoopTween?.Kill();
                balloonLoopTween?.Kill();
                DOTween.ToAlpha(()=>infoText.color,color=>infoText.color=color, 0.0f, 0.25f).SetEase(Ease.Linear);
                
                colorTagNum = 255;
                DOTween.To(()=>colorTagNum,color=>colorTagNum=color, 0, 0.25f);
                
                DOTween.ToAlpha(()=>itemImage.color,color=>itemImage.color=color, 0.0f, 0.25f).SetEase(Ease.Linear);
                DOTween.ToAlpha(()=>balloonImage.color,color=>balloonImage.color=color, 0.0f, 0.25f).SetEase(Ease.Linear);

                // The next refund item is shown only after the sousuke fade ends, so Init never
                // overlaps the fade-out of the current item.
                if(UniqueObject<OdekakeManager>.instance.hasRefundItem())
                {
                    DOTween.ToAlpha(()=>sousukeImage.color,color=>sousukeImage.color=color, 0.0f, 0.25f).SetEase(Ease.Linear).OnComplete(()=>{
                        Init(UniqueObject<OdekakeManager>.instance.getRefundItem());
                    });
                }
                else
                {
                    DOTween.ToAlpha(()=>sousukeImage.color,color=>sousukeImage.color=color, 0.0f, 0.25f).
                        SetEase(Ease.Linear).OnComplete(()=>{
                        this.transform.parent.gameObject.SetActive(false);
                    });

                    DOTween.ToAlpha(()=>bgImage.color,color=>bgImage.color=color, 0.0f, 0.25f).SetEase(Ease.Linear);
                }
                

                
            }
        }
    }

    public Image bgImage;
}
