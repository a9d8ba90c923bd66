using System.Globalization;
using System.Resources;

namespace PELDEBEX.Client.Language
{
        public delegate void LanguageChangedDlg(object sender, string newLanguage);

        /// <summary>
        /// The client's captions, read from the string table beside this file in the current
        /// language.
        /// </summary>
        public static class LanguageService
        {
                private static readonly ResourceManager Strings =
                        new ResourceManager("PELDEBEX.Client.Console.Viewer.Language.LanguageService", typeof(LanguageService).Assembly);
                private static CultureInfo _culture = CultureInfo.CurrentUICulture;

                /// <summary>
                /// Raised with the new language's name when the language changes, on the thread that
                /// changed it.
                /// </summary>
                public static event LanguageChangedDlg? LanguageChanged;

                /// <summary>
                /// The same event as <see cref="LanguageChanged"/>.
                /// </summary>
                public static event LanguageChangedDlg? OnLanguageChanged
                {
                        add => LanguageChanged += value;
                        remove => LanguageChanged -= value;
                }

                /// <summary>
                /// True while the string table is loaded.
                /// </summary>
                public static bool Enabled => Strings.GetResourceSet(CultureInfo.InvariantCulture, true, false) != null;

                /// <summary>
                /// The current language's text for the key, or the key itself when the table has none.
                /// </summary>
                public static string GetString(string key)
                {
                        return Strings.GetString(key, _culture) ?? key;
                }

                /// <summary>
                /// Reads the table in the given language from now on and tells every listener.
                /// </summary>
                public static void ChangeLanguage(string language)
                {
                        _culture = new CultureInfo(language);
                        LanguageChanged?.Invoke(null!, _culture.Name);
                }
        }
}
