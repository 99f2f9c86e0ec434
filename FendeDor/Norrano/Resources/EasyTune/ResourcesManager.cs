using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Norrano.Resources.EasyTune
{
    /// <summary>
    /// Puts the image resources of one accent colour (Images/&lt;colour&gt;/) into the application's
    /// resources, in place of those of the previous colour.
    /// </summary>
    public static class ResourcesManager
    {
        private const string TXT_KEY_APP_ICON = "AppIcon";

        private static ResourceDictionary m_colorResources;

        public static void ApplyResource(Application app, string colorName)
        {
            ResourceDictionary colorResources = new ResourceDictionary();

            colorResources[TXT_KEY_APP_ICON] = BitmapFrame.Create(new Uri(string.Format("pack://application:,,,/Images/{0}/app.ico", colorName), UriKind.Absolute));

            if (m_colorResources != null)
            {
                app.Resources.MergedDictionaries.Remove(m_colorResources);
            }

            app.Resources.MergedDictionaries.Add(colorResources);
            m_colorResources = colorResources;
        }
    }
}
