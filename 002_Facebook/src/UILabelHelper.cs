/*
 * Adjusts an NGUI label at start-up. In Awake it assigns the first or second shared TrueType font
 * when the label has no bitmap font. In Start it clears the style for labels that use the second
 * font, then applies character and line spacing chosen by spaceMethod and the current language.
 * Subclasses can replace either step by overriding the virtual SetTTF or SetSpaceX.
 */
using UnityEngine;
public class UILabelHelper : MonoBehaviour
{
    protected UILabel label;

		
	public Fonts fonts;
	public SpaceMethod spaceMethod;
		// Use this for initialization
		void Awake ()
		{

				label = GetComponent<UILabel> ();
				SetTTF ();

		}
	protected virtual void SetTTF()
	{
		if (label != null && label.bitmapFont == null) {
						if (fonts == Fonts.First) {
				label.trueTypeFont = FontManager.inst.FirstTTF;

						} else if(fonts == Fonts.Second) {
				label.trueTypeFont = FontManager.inst.SecondTTF;
						}
				}
	}
	void Start ()
	{
				// Fonts are compared by name, not by reference; style 0 is FontStyle.Normal, which
				// drops bold or italic for this font.
				if(label != null && label.trueTypeFont != null && label.trueTypeFont.name == FontManager.inst.SecondTTF.name)
				{
					label.fontStyle = 0;
				}
				SetSpaceX();
	}
	protected virtual void SetSpaceX()
	{
		switch	(spaceMethod)	{
			case	SpaceMethod.Default:
				Space_Default();
				break;
			case	SpaceMethod.CnX1Y8_OtherX1Y4:
				Space_CnX1Y8_OtherX1Y4();
				break;
			case	SpaceMethod.CnX1Y8_EnX1Y4_OtherX1Y0:
				Space_CnX1Y8_EnX1Y4_OtherX1Y0();
				break;
			// Origin leaves the label's own spacing untouched.
			case	SpaceMethod.Origin:
				break;
		}
	}

	private void Space_Default()
	{
		switch	(LanguageManager.inst.language) {
				case SupportedLanguage.SimplefiedChinese:
				case SupportedLanguage.TraditionalChinese:
				case SupportedLanguage.EnglishTest:
			// For the Chinese and test languages with the second font, only spacingX is set and
			// spacingY keeps its authored value.
			if	(fonts	==	Fonts.First)
			{
						label.spacingX	= 1;
						label.spacingY = 0;
			}
			else if	(fonts == Fonts.Second)
			{
				label.spacingX = 1;
			}
					break;
				default:
						label.spacingX = 1;
						label.spacingY = 0;
						break;
			}
	}

	private void Space_CnX1Y8_OtherX1Y4()
	{
		switch	(LanguageManager.inst.language) {
			case SupportedLanguage.SimplefiedChinese:
			case SupportedLanguage.TraditionalChinese:
			case SupportedLanguage.EnglishTest:
			label.spacingX = 1;
			label.spacingY = 8;
			break;
			default:
			label.spacingX = 1;
			label.spacingY = 4;
			break;
		}
	}

	private void Space_CnX1Y8_EnX1Y4_OtherX1Y0()
	{
		switch (LanguageManager.inst.language) {
			case SupportedLanguage.SimplefiedChinese:
			case SupportedLanguage.TraditionalChinese:
			case SupportedLanguage.EnglishTest:
		                label.spacingX = 1;
						label.spacingY = 8;
						break;
			case SupportedLanguage.English:
						label.spacingX = 1;
						label.spacingY = 4;
						break;
				default:
						label.spacingX = 1;
						label.spacingY = 0;
						break;
			}
	}
    void OnEnable()
    { 
        
    }

	
}
