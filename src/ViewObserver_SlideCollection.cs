/*
 * Plays the reveal of a newly obtained collection item: the item pops in over a spinning effect
 * with sparkles and confetti, and it is added to CollectionManager. Init registers the item and
 * starts the pop-in; only after the pop-in ends does a tap (or a debug auto-play action) run the
 * callback from Init and hide the parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ViewObserver_SlideCollection : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        kirakiraImage.color = new Color(1,1,1,0);
        var seq = DOTween.Sequence();
        seq.Append(DOTween.ToAlpha(()=>kirakiraImage.color,color=>kirakiraImage.color=color, 1.0f, 0.5f));
        seq.Append(DOTween.ToAlpha(()=>kirakiraImage.color,color=>kirakiraImage.color=color, 0.0f, 0.5f).OnComplete(()=>{
            // After each fade-out the sparkle is mirrored on both axes, so it shows turned by half
            // a turn on the next cycle.
            kirakiraImage.transform.localScale = new Vector3(kirakiraImage.transform.localScale.x*-1,kirakiraImage.transform.localScale.y*-1,1);
        }));
        seq.SetDelay(0.5f).SetLoops(-1);

        // The effect turns once fully every 4.5 seconds at constant speed, forever.
        effectImage.transform.DOLocalRotate(new Vector3(0.0f,0.0f,-360.0f),4.5f,RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    // Update is called once per frame
    void Update()
    {
      if(isTap)
      {
        var autoTap = false;
             if(Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay)
            {
            if(UniqueObject<debugManager>.instance.canAutoAction())
            {
                UniqueObject<debugManager>.instance.resetActionWait();
                autoTap = true;
            }
            }
        if(Input.GetMouseButtonUp(0) || autoTap)
        {
          // The callback runs before the parent is hidden, and isTap is cleared so a single Init
          // yields one callback.
          this.tapAction();
          isTap = false;
          this.transform.parent.gameObject.SetActive(false);
        }
      }
    }

    public GameObject effectImage;
    public Image collectionImage;
    public Image kirakiraImage;
    public Text text;

    private bool isTap = false;
    public GameObject confettiPrefab;
    System.Action tapAction;

    public void Init(int id,System.Action action)
    {
        tapAction=action;
      Instantiate(confettiPrefab);
      UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.GATYA_NEW);
      isTap = false;

      effectImage.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
      effectImage.transform.DOScale(new Vector3(1.1f,1.1f,1.1f),0.5f);

      collectionImage.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
      // localScale is zero here, so this first 0.2 seconds scales from zero to zero and works as a
      // pause before the OutBack grow to full size with overshoot 2.
      collectionImage.transform.DOScale(collectionImage.transform.localScale*1.1f,0.2f).OnComplete(()=>{
          collectionImage.transform.DOScale(new Vector3(1.0f,1.0f,1.0f),0.2f).SetEase(Ease.OutBack,2.0f).OnComplete(()=>{
              // Input opens only once the item has finished popping in.
              isTap = true;
          });
      });

      

      UniqueObject<CollectionManager>.instance.AddCollection(id);
      collectionImage.sprite = UniqueObject<CollectionManager>.instance.GetSprite(id); 

      UniqueObject<OdekakeManager>.instance.GetPlaceFromCollectionID(id);

      // The name key uses a two-digit ID, so id 7 reads "COLLECTION_NAME07"; the name is coloured
      // inside the template.
      text.text = Utils.ReplaceString(UniqueObject<LocalizeManager>.instance.GetString("COLLECTION_GET_TEXT"),"<color=#FF9372>" + UniqueObject<LocalizeManager>.instance.GetString("COLLECTION_NAME" + id.ToString("D2")) + "</color>");
      
     if(Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay)
     {
       {
           // Restarts the auto-play wait so that automated taps count from when this reveal opens.
           UniqueObject<debugManager>.instance.resetActionWait();
       }
      
     }
     
     

    }

}
