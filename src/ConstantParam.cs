// The game's constant table: named numbers read from Entity_ConstantParam.
using UnityEngine;

public class ConstantParam : UniqueObject<ConstantParam>
{
	public Entity_ConstantParam constantParamList;

	protected override void OnAwake()
	{
	}

	public float GetValue(string key)
	{
		for (int i = 0; i < constantParamList.param.Count; i++)
		{
			if (constantParamList.param[i].name == key)
			{
				return constantParamList.param[i].value;
			}
		}
		Debug.LogError("ConstantParamに [" + key + "] が存在しません！");
		return 0;
	}

	public int GetIntValue(string key)
	{
		return Mathf.RoundToInt(GetValue(key));
	}
}
