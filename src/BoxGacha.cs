/*
 * Hands out ids from a shuffled list like drawing from a box without replacement, and reshuffles
 * once every id has been drawn. AddBox appends an id and reshuffles. GetInBox reads the id at
 * boxIndex and advances it. Save and Load keep the list and the index in PlayerPrefs, under keys
 * prefixed with the GameObject name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoxGacha : MonoBehaviour {
    public List<int> box = new List<int>();
    int boxIndex;

    //初期化
    public void Init() {
        box.Clear();
        boxIndex = 0;
    }

    //ボックス追加
    public void AddBox(int id) {
        box.Add(id);
        Randomize();
    }

    //ボックス内シャッフル
    public void Randomize() {
        //中身を取り出し、次に渡すインデックスを０で初期化
        boxIndex = 0;
        // Fisher–Yates shuffle: slot i swaps with a random slot from i to the end, since
        // Random.Range's int upper bound is exclusive. For three ids, i=0 picks from 0..2 and i=1
        // from 1..2.
        for (int i = 0; i < box.Count; i++) {
            //ボックスからアイテムをランダムで順番に取り出して、ランダムで順番に入れる＝＞シャッフル
            //ボックス番号を0から
            int savebox = box[i];
            //ランダムで取り出したいボックス番号を指定

            int random = Random.Range(i, box.Count);
            //カレントのものを格納する変数
            //指定したボックスからオブジェクトを取り出して、カレントのオブジェクトと取り出したオブジェクトを入れ替え
            box[i] = box[random];
            box[random] = savebox;
        }
    }

    /// <summary>
    /// The box must not be empty, because box[boxIndex] is read first. After the last id is drawn,
    /// Randomize resets boxIndex to 0, so with three ids the fourth draw comes from a new order.
    /// </summary>
    public int GetInBox() {
        Debug.Log("boxIndex=====" + boxIndex);
        //箱から出す
        int returnBoxId = box[boxIndex];
        //カレントのIDを変更
        boxIndex++;
        //最後のアイテムに達したらシャッフルして、初めに戻る
        if(boxIndex >= box.Count) {
            Randomize();
        }
        return returnBoxId;
    }

    //セーブ
    public void Save() {
        // One inBox key is written per slot (inBox0, inBox1 and so on), so two objects with the
        // same name share the same keys.
        PlayerPrefs.SetInt(gameObject.name + "Count", box.Count);
        PlayerPrefs.SetInt(gameObject.name + "Index", boxIndex);
        for (int i = 0; i < box.Count; i++) {
            PlayerPrefs.SetInt(gameObject.name + "inBox" + i, box[i]);
        }
    }


    //ロード
    public void Load() {
        // Without a saved Count, the current list and index are left as they are.
        if (!PlayerPrefs.HasKey(gameObject.name + "Count")) {
            return;
        }
        box.Clear();
        int count = PlayerPrefs.GetInt(gameObject.name + "Count", box.Count);
        boxIndex = PlayerPrefs.GetInt(gameObject.name + "Index", boxIndex);

        for (int i = 0; i < count; i++) {
            box.Add(PlayerPrefs.GetInt(gameObject.name + "inBox" + i));
        }
    }
}
