/*
 * Replaces the application's merged resource dictionaries with the chosen theme and records that
 * theme in static state, so a repeated request does nothing.
 */
using Xamarin.Forms;

namespace garbeVio.Themes
{
    public static class ThemeHelper
    {
        public static ThemeEnum CurrentTheme;
        public static void ChangeTheme(ThemeEnum theme)
        {
            if (CurrentTheme == theme)
                return;

            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            if (mergedDictionaries != null)
            {
                // Clearing first removes the previous theme and any other merged dictionary, and
                // enum values without their own case fall back to DefaultTheme.
                mergedDictionaries.Clear();
                switch (theme)
                {
                    case ThemeEnum.Alternative:
                        mergedDictionaries.Add(new AlternativeTheme());
                        break;

                    default:
                        mergedDictionaries.Add(new DefaultTheme());
                        break;
                }
                CurrentTheme = theme;
            }
        }
    }
}
