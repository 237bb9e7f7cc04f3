/*
 * Exercises BoxGacha by filling it with boxes 0 to 99 and shuffling once. Every frame it draws one
 * box and marks it in isBox. Once all 100 are marked, the flags reset, so the public array shows
 * how far drawing has covered the set.
 */
using UnityEngine;

/// <summary>
/// 箱ガチャのテスト
/// </summary>
public class boxGachaTest : MonoBehaviour
{
    public BoxGacha boxGachScript;

    public bool[] isBox = new bool[100];

    // Use this for initialization
    void Start()
    {

        boxGachScript.Init();
        for (int i = 0; i < 100; i++)
        {
            isBox[i] = false;
            boxGachScript.AddBox(i);
        }

        boxGachScript.Randomize();
    }

    // Update is called once per frame
    void Update()
    {

        int box = boxGachScript.GetInBox();
        isBox[box] = true;

        bool isAllBoxOut = true;
        for (int i = 0; i < 100; i++)
        {
            if (!isBox[i])
            {
                isAllBoxOut = false;
            }
        }

        if (isAllBoxOut)
        {
            for (int i = 0; i < 100; i++)
            {
                isBox[i] = false;
            }
        }
    }
}
