/*
 * Spawns prefab copies under a parent and resets their local scale to one, discarding the scale
 * stored in the prefab; the second overload also places the copy at a local position.
 */
using UnityEngine;

public class PrefabFactory : UniqueObject<PrefabFactory>
{
	protected override void OnAwake()
	{
	}

	public GameObject CreateInstance( GameObject aPrefab, Transform aParent )
	{
		GameObject instance = Instantiate( aPrefab, aParent );
		instance.transform.localScale = Vector3.one;
		return instance;
	}

	public GameObject CreateInstance( GameObject aPrefab, Transform aParent, Vector3 aLocalPosition )
	{
		GameObject instance = CreateInstance( aPrefab, aParent );
		instance.transform.localPosition = aLocalPosition;
		instance.transform.localScale = Vector3.one;
		return instance;
	}
}
