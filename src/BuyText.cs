/*
 * Floating text popup. SetMove sets the text, places the object at the start position and moves it
 * 60 units up over one second, while the text fades out between 0.5 and 0.75 seconds; the object
 * then destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyText : MonoBehaviour
{
    public RectTransform rect;
    public Text text;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 移動
    /// </summary>
    public void SetMove(Vector3 startPos, String setText)
    {
        text.text = setText;
        transform.localScale = new Vector3(1, 1, 1);
        transform.position = startPos;
        rect.DOMove(new Vector3(startPos.x, startPos.y + 60, startPos.z), 1f);
        text.DOFade(0, 0.25f)
            .SetDelay(0.5f)
            .SetEase(Ease.Linear)
            .OnComplete(() => { Destroy(gameObject); });
    }
}
