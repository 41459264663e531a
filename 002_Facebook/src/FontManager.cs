/*
 * The two true-type fonts of the current language that labels choose between, loaded from
 * Resources/Fonts/<language>/First and Second, or Resources/Fonts/First and Second when the
 * language has none of its own.
 */
using UnityEngine;

public class FontManager
{
    private static FontManager _inst = null;
    public static FontManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new FontManager();
            }
            return _inst;
        }
    }

    public Font FirstTTF;
    public Font SecondTTF;

    private FontManager()
    {
        string language = MonoSingleton<LanguageManager>.inst.language.ToString();
        FirstTTF = Load(language, "First");
        SecondTTF = Load(language, "Second");
    }

    private static Font Load(string _language, string _slot)
    {
        Font font = Resources.Load("Fonts/" + _language + "/" + _slot) as Font;
        if (font == null)
        {
            font = Resources.Load("Fonts/" + _slot) as Font;
        }
        return font;
    }
}
