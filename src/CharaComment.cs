/*
 * Speech bubble that pops up from zero scale, rises offsetY units with an overshoot and a short
 * wobble, then fades its text and image together and destroys itself. SetText must run before
 * Start, as Chara does right after Instantiate, because Start reads isMago to choose the timing.
 * The mago variant doubles every duration and delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharaComment : MonoBehaviour
{
    public Text text;
    public Image image;
    public bool isDisplay = false;

    private bool isKill = false;
    private bool isFade = false;

    private float offsetY = 90f;

    public float alphaSpeed = 1f;

    bool isMago = false;

    private void Awake()
    {
        isKill = false;
        isFade = false;
        image = GetComponent<Image>();
        text = GetComponentInChildren<Text>();

        // Starts at zero scale so it is invisible until SetInfomation scales it up to 1.
        transform.localScale = Vector3.zero;
    }



    void Start()
    {
        SetInfomation();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDisplay)
        {
            return;
        }

        fadeOut();
    }

    void FadeStart()
    {
        isFade = true;
    }

    void fadeOut()
    {
        if (!isFade)
        {
            return;
        }

        if (isKill)
        {
            return;
        }

        // Alpha drops by alphaSpeed per second, starting from the text's alpha, and the same value
        // is copied to the image. With alphaSpeed 1 and starting alpha 1, the fade lasts about one
        // second. The object is destroyed in the frame where alpha passes zero.
        float alpha = text.color.a;
        alpha -= alphaSpeed * Time.deltaTime;
        if (alpha < 0)
        {
            alpha = 0;
            isKill = true;
        }
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);        

        // フェードが終わったら
        if (isKill)
        {
            Destroy(this.gameObject);
        }
    }

    //各行動のセッティング
    private void SetInfomation()
    {
        isDisplay = true;

        RectTransform commentRect = GetComponent<RectTransform>();

        // ステータスのデータから移動そのY座標位置を参照してくる
        Vector2 anchoredPosition = commentRect.anchoredPosition;

        if (!isMago)
        {
            commentRect.DOLocalMoveY(anchoredPosition.y + offsetY, 1)
                .SetEase(Ease.OutBack);
            commentRect.DOScale(new Vector3(1f, 1f, 1f), 0.9f)
                .SetEase(Ease.OutBack);
            // Dotween 回転
            commentRect.DOPunchRotation(new Vector3(0, 0, 5f), 0.5f, 10, 1)
                .SetDelay(0.1f);

            // Fading begins 0.8 s after the pop-up starts (1.6 s for mago), overlapping the end of
            // the rise.
            Invoke("FadeStart", 0.8f);
        }
        else
        {
            commentRect.DOLocalMoveY(anchoredPosition.y + offsetY, 2)
                .SetEase(Ease.OutBack);
            commentRect.DOScale(new Vector3(1f, 1f, 1f), 1.8f)
                .SetEase(Ease.OutBack);
            // Dotween 回転
            commentRect.DOPunchRotation(new Vector3(0, 0, 5f), 1f, 10, 1)
                .SetDelay(0.2f);

            Invoke("FadeStart", 0.8f * 2);
        }
    }

    public void SetText(string msg, bool isMago_ = false)
    {
        text.text = msg;
        this.isMago = isMago_;
    }
}
