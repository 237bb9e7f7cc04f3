/*
 * Holds a static shadow switch shared by every instance.
 */
using UnityEngine;



public class _2DxFX : MonoBehaviour
{
	static public bool ActiveShadow = true;
}
