/*
 * A font preset asset holding one font plus per-type sizes, outline sizes and colours. Each array
 * is sized by its enum's Max, for example six FontSizeType slots, so an enum value casts directly
 * to its index.
 */
using UnityEngine;

public class TemplateFontParameter : ScriptableObject
{
	//フォント種別
	public Font fontData;
	//サイズ
	public int[] fontSize = new int[(int)FontSizeType.Max];
	//縁取りサイズ
	public int[] outlineSize = new int[(int)OutlineType.Max];
	//カラー種別
	public Color[] colorType = new Color[(int)ColorType.Max];

	/// <summary>
	/// フォントサイズ種別
	/// </summary>
	public enum FontSizeType
	{
		Default,
		VerySmall,
		Small,
		Normal,
		Large,
		VeryLarge,

		Max,
		Custom
	};

	/// <summary>
	/// 縁取りサイズ種別
	/// </summary>
	public enum OutlineType
	{
		Default,
		None,
		Normal,
		Large,

		Max
	};

	/// <summary>
	/// フォントカラー種別
	/// </summary>
	public enum ColorType
	{
		Default,
		Black,
		White,
		Blue,
		Red,
		Yellow,
		Orange,

		Max,
		None
	};
}
