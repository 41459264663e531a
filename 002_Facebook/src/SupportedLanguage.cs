/*
 * The languages the game ships texts for; the name is the name of the language's text asset.
 */
public enum SupportedLanguage
{
    English,
    EnglishTest,
    Dutch,
    Japan,
    SimplefiedChinese,
    TraditionalChinese
}
