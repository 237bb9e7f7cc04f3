// The shop background; its position is where reward coins and tickets appear.
using UnityEngine;

public class BgManager : UniqueObject<BgManager>
{
	protected override void OnAwake()
	{
	}

	public Vector3 GetBasePosition()
	{
		return transform.position;
	}
}
