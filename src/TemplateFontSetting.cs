/*
 * Styles a UI Text once, on its first enable, from the shared template font settings, then
 * replaces its text with a localized string when the current text is a known key. Initialize
 * applies font, size, color, style and the rich-text flag, then InitializeOutline pushes the
 * outline width onto any Outline or CircleOutline already on the object. The template instance
 * must exist before this runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// template fonts setting
/// </summary>
[ RequireComponent( typeof( Text ) )]
[ DisallowMultipleComponent ]
public class TemplateFontSetting : MonoBehaviour
{
	public TemplateFontParameter.FontSizeType sizeType = TemplateFontParameter.FontSizeType.Custom;
	public TemplateFontParameter.OutlineType outlineType = TemplateFontParameter.OutlineType.None;
	public TemplateFontParameter.ColorType colorType = TemplateFontParameter.ColorType.None;
	public FontStyle style = FontStyle.Normal;
	public bool needLocalize = true;
	public bool isDisableRichText = false;
	private Text refText;
	/// <summary>
	/// Guards so styling and localization run once; running again would look up the already
	/// translated text as a key.
	/// </summary>
	private bool isInitialize;

	private void Start()
	{
	}

	private void OnEnable()
	{
		if ( !isInitialize )
		{
			Initialize();
		}
	}
	private void Initialize()
	{
		if ( isInitialize )
		{
			return;
		}

		isInitialize = true;

		refText = GetComponent<Text>();

		TemplateFontReference templateFont = TemplateFontReference.instance;
		refText.font = templateFont.GetFontData();

		// Custom keeps the size already set on the Text; ColorType.None below likewise keeps its
		// color.
		if ( sizeType != TemplateFontParameter.FontSizeType.Custom )
		{
			refText.fontSize = templateFont.GetFontSize( sizeType );
		}
		if ( colorType != TemplateFontParameter.ColorType.None )
		{
			refText.color = templateFont.GetFontColor( colorType );
		}
		refText.fontStyle = style;
		refText.supportRichText = !isDisableRichText;

		InitializeOutline();

		// like Localize
		if ( LocalizeManager.instance.IsContain( refText.text ) == false )
		{
			return;
		}
		refText.text = LocalizeManager.instance.GetString( refText.text );
	}

	private void InitializeOutline()
	{
		if ( outlineType == TemplateFontParameter.OutlineType.None )
		{
			return;
		}

		int outlineSize = TemplateFontReference.instance.GetOutlineSize( outlineType );

		// A zero width leaves any existing outline components untouched.
		if ( outlineSize == 0 )
		{
			return;
		}

		// outline for Unity default implements
		Outline outline = refText.gameObject.GetComponent<Outline>();
		if ( outline != null )
		{
			outline.effectDistance = new Vector2( outlineSize, outlineSize );
		}

		// circle outline
		CircleOutline circleOutline = refText.gameObject.GetComponent<CircleOutline>();
		if ( circleOutline != null )
		{
			circleOutline.effectDistance = outlineSize;
		}
	}
}
