/*
 * Serves the font, size, outline width and color from one serialized TemplateFontParameter to
 * labels through the single scene instance; each getter indexes the parameter's arrays by enum
 * ordinal.
 */
using UnityEngine;

public class TemplateFontReference : UniqueObject<TemplateFontReference>
{
	[SerializeField] private TemplateFontParameter serializedTemplateFont;

	protected override void OnAwake()
	{
	}

	public Font GetFontData()
	{
		return serializedTemplateFont.fontData;
	}

	/// <summary>
	/// Each array needs an entry at every ordinal requested, or the index throws.
	/// </summary>
	public int GetFontSize( TemplateFontParameter.FontSizeType aSizeType )
	{
		return serializedTemplateFont.fontSize[ ( int ) aSizeType ];
	}

	public int GetOutlineSize( TemplateFontParameter.OutlineType aOutlineType )
	{
		return serializedTemplateFont.outlineSize[ ( int ) aOutlineType ];
	}

	public Color GetFontColor( TemplateFontParameter.ColorType aColorType )
	{
		return serializedTemplateFont.colorType[ ( int ) aColorType ];
	}
}
