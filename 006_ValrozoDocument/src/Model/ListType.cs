/*
 * Marker style of a list: none, bullets, numerals, letters or Roman numerals.
 */
namespace Valrozo.Document.Model
{
    using Valrozo.Infrastructure;

    public enum ListType
    {
        None,
        Bullet,
        Numeral,
        UpperAlpha,
        LowerAlpha,
        UpperRoman,
        LowerRoman,
        UpperAlphaOrRoman,
        LowerAlphaOrRoman
    }
}
