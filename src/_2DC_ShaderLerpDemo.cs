/*
 * Every frame, even in the editor, sets one float property of a material to an animation curve
 * sampled at Time.time times Speed, scaled by Mul.
 */
using UnityEngine;

[ExecuteInEditMode]
public class _2DC_ShaderLerpDemo : MonoBehaviour
{
	public Material mat;
	public string variable;
	public float Mul = 1;
	public float Speed = 1;
	public AnimationCurve anm;

	// Use this for initialization
	void Start()
	{}
	// Update is called once per frame
	void Update()
	{
		if ( mat != null )
		{
			mat.SetFloat( variable, anm.Evaluate( Time.time * Speed ) * Mul );
		}
	}
}
