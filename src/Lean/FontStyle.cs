/*
 * Names the four fonts used for main text, credits, old text and the store.
 */
namespace Lean
{
    public enum FontStyle
    {
        MainFont,
        CreditsFont,
        OldFont,
        StoreFont
    }
}
