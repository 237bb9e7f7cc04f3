/*
 * Drives a popup that reveals a newly unlocked character or map place, and a completion popup once
 * no place is left to reveal. Start launches endless sparkle and spin loops on both groups.
 * StartNewCharacter, StartNewPlace and StartComplatePlace choose which group is visible and play a
 * pop-in whose last tween sets that group's tap flag. Update waits for a press while a flag is
 * set, clears it, and then either starts the next reveal or hides the groups, raises the tap
 * blocker and hands off to the map's unlock move, which hides the parent when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewObserver_SlideLand : MonoBehaviour
{
    public GameObject complateGrpObj = default;
    public GameObject normalGrpObj   = default;
    /// <summary>
    /// Set only when the normal group's pop-in tween finishes and cleared by Update on the next
    /// press, so presses during the animation are ignored and each press is handled once.
    /// </summary>
    private bool normalGrpObj_isTap = false;

    public GameObject normalGrpObj_effectImage  = default;
    public Image      normalGrpObj_collectionImage  = default;
    public Image      normalGrpObj_kirakiraImage = default;
    public Text       normalGrpObj_text         = default;


    /// <summary>
    /// Same gate for the completion group, set at the end of StartComplatePlace's pop-in.
    /// </summary>
    private bool complateGrpObj_isTap = false;

    public GameObject complateGrpObj_effectImage  = default;
    public Image      complateGrpObj_collectionImage  = default;
    public Image      complateGrpObj_kirakiraImage = default;
    public Text       complateGrpObj_text         = default;

    /// <summary>
    /// Turned on only while the map's unlock move runs; each Start method turns it off again.
    /// </summary>
    public GameObject tapBlocObj = default;
    public GameObject mapCanvas = default;
    public GameObject charaCanvas = default;
    public ViewObserver_Map mapScript = default;
    public GameObject confettiPrefab = default;

    // Start is called before the first frame update
    void Start()
    {
        {
            // Sparkle loop: the image starts transparent, then after a 0.5 s delay fades in over
            // 0.5 s and out over 0.5 s. It then negates both its x and y scale, which shows it
            // turned half a turn on alternate passes, and repeats forever.
            normalGrpObj_kirakiraImage.color = new Color(1,1,1,0);
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.ToAlpha(() => normalGrpObj_kirakiraImage.color, color => normalGrpObj_kirakiraImage.color = color, 1, 0.5f));
            seq.Append(DOTween.ToAlpha(() => normalGrpObj_kirakiraImage.color, color => normalGrpObj_kirakiraImage.color = color, 0.0f, 0.5f)
                    .OnComplete(() =>
                    {
                        normalGrpObj_kirakiraImage.transform.localScale = new Vector3(
                            normalGrpObj_kirakiraImage.transform.localScale.x * -1.0f,
                            normalGrpObj_kirakiraImage.transform.localScale.y * -1.0f,
                            1);
                    }));
            seq.SetDelay(0.5f);
            seq.SetLoops(-1);


            // Rotation is reset, then the effect image turns one full negative turn about z every
            // 4.5 s at constant speed, forever; LocalAxisAdd makes -360 a relative turn rather
            // than a target angle.
            normalGrpObj_effectImage.transform.rotation = Quaternion.identity;
            normalGrpObj_effectImage.transform.DOLocalRotate(new Vector3(0,0,-360), 4.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);


        }

        {
            // Same sparkle and spin loops for the completion group, so they are already running
            // whenever it is shown.
            complateGrpObj_kirakiraImage.color = new Color(1,1,1,0);
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.ToAlpha(() => complateGrpObj_kirakiraImage.color, color => complateGrpObj_kirakiraImage.color = color, 1, 0.5f));
            seq.Append(DOTween.ToAlpha(() => complateGrpObj_kirakiraImage.color, color => complateGrpObj_kirakiraImage.color = color, 0.0f, 0.5f)
                    .OnComplete(() =>
                    {
                        complateGrpObj_kirakiraImage.transform.localScale = new Vector3(
                            complateGrpObj_kirakiraImage.transform.localScale.x * -1.0f,
                            complateGrpObj_kirakiraImage.transform.localScale.y * -1.0f,
                            1);
                    }));
            seq.SetDelay(0.5f);
            seq.SetLoops(-1);


            complateGrpObj_effectImage.transform.rotation = Quaternion.identity;
            complateGrpObj_effectImage.transform.DOLocalRotate(new Vector3(0,0,-360), 4.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);


        }

    }

    // Update is called once per frame
    void Update()
    {
        if( Input.GetMouseButtonDown( 0 ) ){
            if( normalGrpObj_isTap ){
                // Cleared first, so this press is handled once even if a new reveal below later
                // sets the flag again.
                normalGrpObj_isTap = false;
                int id_ = -1;
                // Which canvas is active chooses between a character reveal and a place reveal.
                if( charaCanvas.activeInHierarchy ){
                    id_ = UniqueObject<CharacterManager>.instance.getNewCharID();
                    // -1 means there are no more new characters, so the whole popup, the parent
                    // object, is hidden.
                    if( id_ == -1 ){
                        this.transform.parent.gameObject.SetActive( false );
                        return;
                    }
                    StartNewCharacter( id_ );
                }else
                if( mapCanvas.activeInHierarchy ){
                    id_ = UniqueObject<PlaceManager>.instance.getNewPlaceID();
                    // -1 means there are no more new places; if PlaceManager reports completion
                    // the celebration group is shown first, otherwise the popup goes straight to
                    // the map's unlock move.
                    if( id_ == -1 ){
                        //すべて表示
                        if( UniqueObject<PlaceManager>.instance.isComplete() ){
                            StartComplatePlace();
                        }else{
                            normalGrpObj.SetActive( false );
                            complateGrpObj.SetActive( false );

                            // Both groups stay hidden and taps stay blocked while the map
                            // animates; the callback hides the popup once the move ends.
                            tapBlocObj.SetActive( true );
                            mapScript.StartUnlockeMove( ()=>{ this.transform.parent.gameObject.SetActive( false ); } );
                        }
                        return;
                    }
                    StartNewPlace( id_ );
                }
            }else
            if( complateGrpObj_isTap ){
                // Closing the completion screen uses the same hand-off to the map's unlock move.
                complateGrpObj_isTap = false;

                normalGrpObj.SetActive( false );
                complateGrpObj.SetActive( false );

                tapBlocObj.SetActive( true );

                mapScript.StartUnlockeMove(
                    ()=>{
                        this.transform.parent.gameObject.SetActive( false );
                    }
                );
            }
        }
        
    }



    /// <summary>
    /// Shows the normal group for character id, which Update takes from getNewCharID after ruling
    /// out -1. The icon name is id plus one in two digits, so id 4 loads slideCharacterIcon05.
    /// </summary>
    public void StartNewCharacter( int id ){
        UniqueObject<SoundManager>.instance.PlaySE( SoundData.SE.GATYA_NEW );
        tapBlocObj.SetActive( false );
        normalGrpObj.SetActive( true );
        complateGrpObj.SetActive( false );

        normalGrpObj_isTap = false;


        // The glow grows from zero to 1.1 over 0.5 s.
        normalGrpObj_effectImage.transform.localScale = new Vector3(0,0,0);
        normalGrpObj_effectImage.transform.DOScale( new Vector3(1.1f,1.1f,1.1f), 0.5f );
        normalGrpObj_collectionImage.transform.localScale = new Vector3(0,0,0);

        // The scale was just set to zero, so this tween targets 0 × 1.1 = 0 and only keeps the
        // icon hidden for 0.2 s. The next tween pops it to 1 in 0.2 s with an OutBack overshoot of
        // 2, and only then are taps accepted, about 0.4 s after the call.
        normalGrpObj_collectionImage.transform.DOScale( normalGrpObj_collectionImage.transform.localScale*1.1f, 0.2f )
            .OnComplete(
                ()=>{
                    normalGrpObj_collectionImage.transform.DOScale( new Vector3(1,1,1), 0.2f )
                        .SetEase(Ease.OutBack, 2).OnComplete(
                            ()=>{
                                normalGrpObj_isTap = true;
                            }
                        );
                }
            );
        normalGrpObj_collectionImage.sprite = Resources.Load<Sprite>( "slideCharacterIcon"+(id+1).ToString("D2") );

        // The localized template and the name, wrapped in a rich-text color tag, are passed to
        // Utils.ReplaceString to build the message.
        normalGrpObj_text.text = Utils.ReplaceString( UniqueObject<LocalizeManager>.instance.GetString( "CHARA_GET_TEXT" ), "<color=#FF9372>"+UniqueObject<CharacterManager>.instance.GetName1(id)+"</color>" );


    }


    /// <summary>
    /// Same reveal as StartNewCharacter, but for place id. The id indexes
    /// PlaceManager.workParamList.param, while the icon number is GetPlaceID of that entry's PLACE
    /// plus one, so the icon number need not equal id plus one.
    /// </summary>
    public void StartNewPlace( int id ){
        UniqueObject<SoundManager>.instance.PlaySE( SoundData.SE.GATYA_NEW );
        tapBlocObj.SetActive( false );
        normalGrpObj.SetActive( true );
        complateGrpObj.SetActive( false );

        normalGrpObj_isTap = false;

        normalGrpObj_effectImage.transform.localScale = new Vector3(0,0,0);
        normalGrpObj_effectImage.transform.DOScale( new Vector3(1.1f,1.1f,1.1f), 0.5f );
        normalGrpObj_collectionImage.transform.localScale = new Vector3(0,0,0);

        normalGrpObj_collectionImage.transform.DOScale( normalGrpObj_collectionImage.transform.localScale*1.1f, 0.2f )
            .OnComplete(
                ()=>{
                    normalGrpObj_collectionImage.transform.DOScale( new Vector3(1,1,1), 0.2f )
                        .SetEase(Ease.OutBack, 2).OnComplete(
                            ()=>{
                                normalGrpObj_isTap = true;
                            }
                        );
                }
            );
        normalGrpObj_collectionImage.sprite = Resources.Load<Sprite>( "slideLandIcon"+(UniqueObject<PlaceManager>.instance.GetPlaceID( UniqueObject<PlaceManager>.instance.workParamList.param[id].PLACE, true )+1).ToString("D2") );

        normalGrpObj_text.text = Utils.ReplaceString( UniqueObject<LocalizeManager>.instance.GetString( "MAP_PLACE_GET_TEXT" ), "<color=#FF9372>"+UniqueObject<PlaceManager>.instance.GetName1(id)+"</color>" );

    }


    /// <summary>
    /// Completion reveal: spawns the confetti prefab, shows only the completion group and runs the
    /// same pop-in, which ends by setting complateGrpObj_isTap. Both flags are cleared first, so
    /// neither branch of Update reacts to a press during the pop-in.
    /// </summary>
    void StartComplatePlace()
    {
        Instantiate(confettiPrefab);
        UniqueObject<SoundManager>.instance.PlaySE( SoundData.SE.GATYA_NEW );
        tapBlocObj.SetActive( false );
        normalGrpObj.SetActive( false );
        complateGrpObj.SetActive( true );

        normalGrpObj_isTap = false;
        complateGrpObj_isTap = false;

        complateGrpObj_effectImage.transform.localScale = new Vector3(0,0,0);
        complateGrpObj_effectImage.transform.DOScale( new Vector3(1.1f,1.1f,1.1f), 0.5f );
        complateGrpObj_collectionImage.transform.localScale = new Vector3(0,0,0);

        complateGrpObj_collectionImage.transform.DOScale( complateGrpObj_collectionImage.transform.localScale*1.1f, 0.2f )
            .OnComplete(
                ()=>{
                    complateGrpObj_collectionImage.transform.DOScale( new Vector3(1,1,1), 0.2f )
                        .SetEase(Ease.OutBack, 2).OnComplete(
                            ()=>{
                                complateGrpObj_isTap = true;
                            }
                        );
                }
            );
    }

}
