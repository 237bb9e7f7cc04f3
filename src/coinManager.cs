/*
 * Spawns coin and kuji objects under rootCanvas at given positions and tracks both kinds together
 * in coinList. Remove drops a single entry; ForceAdd makes every tracked object's CoinMove call
 * ForceFinish, then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

//コイン管理
public class coinManager : UniqueObject<coinManager>
{
	public Canvas rootCanvas;
	public GameObject coinObj;
	public GameObject kujiObj;

	//生成したコイン一覧
	public List<GameObject> coinList = new List<GameObject>();
	
	protected override void OnAwake()
	{

	}

	private void Start() 
	{
		
	}

	private void Update()
	{
		
	}

	public void CreateCoin(Vector3 pos)
	{
		GameObject coin = Instantiate(coinObj, pos, Quaternion.identity, rootCanvas.gameObject.transform);
		coinList.Add(coin);
	}

	public void CreateKuji(Vector3 pos)
	{
		GameObject coin = Instantiate(kujiObj, pos, Quaternion.identity, rootCanvas.gameObject.transform);
		coinList.Add(coin);
	}

	//コイン一枚を一覧から削除する
	public void Remove(GameObject obj)
	{
		coinList.Remove(obj);
	}

	//強制加算
	public void ForceAdd()
	{
		for(int i=0; i < coinList.Count; i++)
		{
			// Each tracked object, kuji included, needs a CoinMove component.
			coinList[i].GetComponent<CoinMove>().ForceFinish();
		}
		coinList.Clear();
	}
}
