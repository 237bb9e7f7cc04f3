/*
 * OnToggle flips refScrollView between active and inactive, going by its activeSelf value, so each
 * button press shows or hides the list.
 */
using UnityEngine;

public class DebugMenuOnOff : MonoBehaviour {
    public GameObject refScrollView = null;

    public void OnToggle() {//ボタンを押したら呼ばれる
        if (refScrollView.activeSelf == false)
        {//もしActiveじゃなかったら、
            refScrollView.SetActive(true);//というか、リストを表示する
        }
        else {
            refScrollView.SetActive(false);//リストを非表示
        }
    }
}
