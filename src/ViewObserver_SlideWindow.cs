/*
 * Shows a short notice each time it is enabled and hides its parent about five seconds later.
 * OnEnable plays a sound, restarts the timer, reads the current type and id from
 * SlideWindowManager, picks text and icon, then calls Delete with that pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewObserver_SlideWindow : MonoBehaviour
{

    private const float MAX_DISP_TIME = 5.0f;
    public float dispTime = MAX_DISP_TIME;

    public Text refInfo = default;
    public Image refImage = default;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Counts down by frame time; once the timer drops below zero the parent is deactivated,
        // and this object with it.
        dispTime -= Time.deltaTime;
        if( dispTime < 0.0f ){
            this.transform.parent.gameObject.SetActive( false );
        }
    }

    void OnEnable()
    {
        UniqueObject<SoundManager>.instance.PlaySE( SoundData.SE.GET_GRATS );
        dispTime = MAX_DISP_TIME;//5秒で終了
        SlideWindowManager.TYPE type = UniqueObject<SlideWindowManager>.instance.GetCurrentType();
        int id = UniqueObject<SlideWindowManager>.instance.GetCurrentID();
        if( type == SlideWindowManager.TYPE.CHAR ){
            refInfo.text  = UniqueObject<LocalizeManager>.instance.GetString( "slideWindow_TEXT_title_char" );
            refImage.sprite = Resources.Load<Sprite>("image_informationNewCharacter_icon");
        }else{
            refInfo.text  = UniqueObject<LocalizeManager>.instance.GetString( "informationNewLand_TEXT_info_text_info" );
            refImage.sprite = Resources.Load<Sprite>("image_NewLand_icon");
        }
        UniqueObject<SlideWindowManager>.instance.Delete( type, id );
    }
}
