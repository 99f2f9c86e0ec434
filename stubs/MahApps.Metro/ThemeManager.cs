// Stand-in for MahApps.Metro's ThemeManager. The accents are the colours FendeDor asks for and
// the themes Light and Dark; each is a resource dictionary of this assembly that ChangeAppStyle
// puts in place of the previous one among the application's merged dictionaries, and that
// DetectAppStyle finds there again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    public static class ThemeManager
    {
        private const string TXT_RESOURCE_ROOT = "pack://application:,,,/MahApps.Metro;component/Styles/";

        private static List<Accent> m_accents;
        private static List<AppTheme> m_appThemes;

        public static IEnumerable<Accent> Accents
        {
            get
            {
                // Only these four accents exist in this stub; MahApps.Metro ships many more, so
                // any other name gives null from GetAccent here.
                return m_accents ?? (m_accents = new[] { "Blue", "Green", "Orange", "Red" }
                    .Select(name => new Accent(name, new Uri(TXT_RESOURCE_ROOT + "Accents/" + name + ".xaml"))).ToList());
            }
        }

        public static IEnumerable<AppTheme> AppThemes
        {
            get
            {
                return m_appThemes ?? (m_appThemes = new[] { "Light", "Dark" }
                    .Select(name => new AppTheme(name, new Uri(TXT_RESOURCE_ROOT + "Themes/" + name + ".xaml"))).ToList());
            }
        }

        public static Accent GetAccent(string accentName)
        {
            return Accents.FirstOrDefault(accent => string.Equals(accent.Name, accentName, StringComparison.OrdinalIgnoreCase));
        }

        public static AppTheme GetAppTheme(string appThemeName)
        {
            return AppThemes.FirstOrDefault(theme => string.Equals(theme.Name, appThemeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The theme (Item1) and accent (Item2) among the application's merged dictionaries; null
        /// when either is missing.
        /// </summary>
        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            AppTheme appTheme = null;
            Accent accent = null;

            foreach (ResourceDictionary dictionary in app.Resources.MergedDictionaries)
            {
                appTheme = AppThemes.FirstOrDefault(theme => IsSame(theme.Resources, dictionary)) ?? appTheme;
                accent = Accents.FirstOrDefault(item => IsSame(item.Resources, dictionary)) ?? accent;
            }

            if ((appTheme == null) || (accent == null))
            {
                return null;
            }

            return Tuple.Create(appTheme, accent);
        }

        /// <summary>
        /// A null accent or theme ends in NullReferenceException in this stub, where MahApps.Metro
        /// throws ArgumentNullException.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newAppTheme)
        {
            Replace(app.Resources, Accents.Select(accent => accent.Resources), newAccent.Resources);
            Replace(app.Resources, AppThemes.Select(theme => theme.Resources), newAppTheme.Resources);
        }

        private static void Replace(ResourceDictionary resources, IEnumerable<ResourceDictionary> oldDictionaries, ResourceDictionary newDictionary)
        {
            foreach (ResourceDictionary dictionary in resources.MergedDictionaries.Where(item => oldDictionaries.Any(old => IsSame(old, item))).ToList())
            {
                resources.MergedDictionaries.Remove(dictionary);
            }

            resources.MergedDictionaries.Add(newDictionary);
        }

        private static bool IsSame(ResourceDictionary known, ResourceDictionary dictionary)
        {
            return ReferenceEquals(known, dictionary) || ((dictionary.Source != null) && (known.Source == dictionary.Source));
        }
    }
}
