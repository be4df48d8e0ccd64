/*
 * The two themes that ThemeHelper.ChangeTheme takes: default and alternative.
 */
namespace garbeVio.Themes
{
    public enum ThemeEnum
    {
        Default,
        Alternative
    }
}
