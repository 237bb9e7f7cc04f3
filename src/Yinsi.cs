/*
 * Keeps the first instance across scene loads and destroys a later one; at start the kept instance
 * calls MrN's Login when consent was stored as Yes, otherwise sets isYSZC and calls ShowYinsi.
 */
using UnityEngine;

public class Yinsi : MonoBehaviour
{
    public static Yinsi instance;

    public static bool isYSZC;

    private void Awake()
    {
        if (instance == null)
        {
            Object.DontDestroyOnLoad(base.gameObject);
            instance = this;
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
    }

    private void Start()
    {
        // A duplicate from a reloaded title scene goes away at the end of the frame; only the kept
        // instance asks for consent.
        if (instance != this)
        {
            return;
        }
        // Any stored value other than exactly "Yes", including a missing key, leads to the prompt.
        string consent = PlayerPrefs.GetString("yszcYes", "No");
        if (consent.Equals("Yes"))
        {
            MrN.GetInstance().Login();
            return;
        }
        isYSZC = true;
        MrN.GetInstance().ShowYinsi();
    }

    public void Onclick()
    {
        Debug.Log(base.gameObject.name);
        isYSZC = true;
        MrN.GetInstance().ShowYinsi();
    }
}
