/*
 * Each method follows one pattern. A switch on the product type picks either a resource key or a
 * fixed brush, TryFindResource looks the key up from the given element, and a fallback covers a
 * missing resource. The three VisualBrush methods also return a fixed width and height through out
 * parameters, and they return 0 by 0 with a null brush when the canvas is missing. No state is
 * shared, so calls can come in any order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Norrano.SkinColor;

namespace FendeDor.Themes
{
    /// <summary>
    /// Chooses window brushes and logos by board product type. SELTEVIA, GAMING and MINING mostly
    /// share one themed look, and Standard or any other value gets the plain look. Lookups use
    /// TryFindResource, so a missing key gives null rather than an exception, and each method
    /// decides what to do with that null.
    /// </summary>
    static class AppColorThemeFinder
    {
        /// <summary>
        /// String resource key - cross line image brush object
        /// </summary>
        private const string STR_RESOURCE_KEY_CROSSLINE = "CrossLineTileImageBrush";
        private const string STR_RESOURCE_KEY_CROSSLINE_NARROW = "CrossLineNarrowTileImageBrush";
        private const string STR_RESOURCE_KEY_CROSSLINE_NARROW_WIDE = "CrossLineNarrowWideTileImageBrush";

        /// <summary>
        /// String resource key - App Logo title
        /// </summary>
        private const string STR_RESOURCE_KEY_APP_LOGO_WINDOW_TITLE = "AppBarTitleEasyTuneSymbolCanvas";
        private const string STR_RESOURCE_KEY_APP_SELTEVIA_LOGO_WINDOW_TITLE = "AppBarTitleEasyTuneSelteviaSymbolCanvas";
        private const string STR_RESOURCE_KEY_APP_GAMING_LOGO_WINDOW_TITLE = "AppBarTitleEasyTuneGamingSymbolCanvas";
        private const string STR_RESOURCE_KEY_APP_NORRANO_TITLE_SYMBOL = "AppBarTitleNorranoSymbolCanvas";
        private const string STR_RESOURCE_KEY_APP_SELTEVIA_TITLE_SYMBOL = "AppBarTitleSelteviaSymbolCanvas";

        /// <summary>
        /// String resource key - USBDAC center banner brush.
        /// </summary>
        private const string STR_RESOURCE_KEY_APP_BANNER = "USBDacUp2BannerCanvas";

        private const string STR_RESOURCE_KEY_APP_SELTEVIA_BANNER = "USBDacUp2SelteviaBannerCanvas";

        /// <summary>
        /// Themed types get black. With the flag set, they instead get the
        /// CrossPatternTileImageBrush resource, falling back to WhiteColorBrush. Other types get
        /// WhiteColorBrush. Either white lookup can return null, and a found resource that is not a
        /// Brush makes the cast throw InvalidCastException.
        /// </summary>
        public static Brush FindWindowBackgroundBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType, bool bCrossPatternTileImageBrush = false)
        {
            Brush appBackgroundWindowBrush = null;
            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    if (bCrossPatternTileImageBrush)
                    {
                        // For example, a GAMING board with the flag set and no
                        // CrossPatternTileImageBrush in scope ends up with WhiteColorBrush below.
                        appBackgroundWindowBrush = (Brush)windowObject.TryFindResource("CrossPatternTileImageBrush");
                        if (appBackgroundWindowBrush == null)
                        {
                            appBackgroundWindowBrush = (Brush)windowObject.TryFindResource("WhiteColorBrush");
                        }
                    }
                    else
                    {
                        // A new black brush is built on each call rather than looked up, so this
                        // branch never returns null.
                        appBackgroundWindowBrush = new SolidColorBrush(Colors.Black);
                    }
                    break;

                default:
                    // Standard and any unlisted type land here, and the result is null if the key
                    // is missing.
                    appBackgroundWindowBrush = (Brush)windowObject.TryFindResource("WhiteColorBrush");
                    break;
            }

            return appBackgroundWindowBrush;
        }

        /// <summary>
        /// Themed types take the AccentColorBrush resource with no fallback, so a missing key
        /// returns null. Every other type gets a new opaque dark grey brush (48, 48, 48).
        /// </summary>
        public static Brush FindWindowGlowBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType, bool bOnlyFindStandard = true)
        {
            Brush standardGlowingWindowBrush = null;
            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    standardGlowingWindowBrush = (Brush)windowObject.TryFindResource("AccentColorBrush");
                    break;

                default:
                    standardGlowingWindowBrush = new SolidColorBrush(Color.FromArgb(255, 48, 48, 48));
                    break;
            }

            return standardGlowingWindowBrush;
        }

        /// <summary>
        /// Never returns null. Only themed types look up LeftSideTileImageBrush, and a missing
        /// resource or any other type yields a new transparent brush.
        /// </summary>
        public static Brush FindLeftBackgroundWindowTitleBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType)
        {
            String objectResourcekey = String.Empty;
            Brush objectResourceImageBrush = null;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    objectResourcekey = "LeftSideTileImageBrush";
                    break;

                case MotherboardProductTypes.Standard:
                default:
                    objectResourcekey = String.Empty;
                    break;
            }

            // Only the themed branches leave a non-empty key, so this test decides between the
            // lookup and the transparent fallback.
            if (!String.IsNullOrEmpty(objectResourcekey) && !String.IsNullOrWhiteSpace(objectResourcekey))
            {
                // The cast is to ImageBrush, so this key must name an ImageBrush. Any other Brush
                // type throws InvalidCastException rather than falling back to transparent.
                objectResourceImageBrush = (ImageBrush)windowObject.TryFindResource(objectResourcekey);
                if (objectResourceImageBrush == null)
                {
                    objectResourceImageBrush = new SolidColorBrush(Colors.Transparent);
                }
            }
            else
            {
                objectResourceImageBrush = new SolidColorBrush(Colors.Transparent);
            }

            return objectResourceImageBrush;
        }

        /// <summary>
        /// Works the same way as the left-side method, but looks up the cross-line tile brush and
        /// accepts any Brush type.
        /// </summary>
        public static Brush FindRightBackgroundWindowTitleBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType)
        {
            String objectResourcekey = String.Empty;
            Brush objectResourceImageBrush = null;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    objectResourcekey = STR_RESOURCE_KEY_CROSSLINE;
                    break;

                case MotherboardProductTypes.Standard:
                default:
                    objectResourcekey = String.Empty;
                    break;
            }

            if (!String.IsNullOrEmpty(objectResourcekey) && !String.IsNullOrWhiteSpace(objectResourcekey))
            {
                objectResourceImageBrush = (Brush)windowObject.TryFindResource(objectResourcekey);
                if (objectResourceImageBrush == null)
                {
                    objectResourceImageBrush = new SolidColorBrush(Colors.Transparent);
                }
            }
            else
            {
                objectResourceImageBrush = new SolidColorBrush(Colors.Transparent);
            }

            return objectResourceImageBrush;
        }

        /// <summary>
        /// Themed types look up the narrow-wide cross-line brush key. Standard, other types and a
        /// missing resource all get a new transparent brush.
        /// </summary>
        public static Brush FindRightNarrowBackgroundWindowTitleBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType)
        {
            String objectResourcekey = String.Empty;
            Brush objectResourceImageBrush = null;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    objectResourcekey = STR_RESOURCE_KEY_CROSSLINE_NARROW_WIDE;
                    break;

                case MotherboardProductTypes.Standard:
                default:
                    objectResourcekey = String.Empty;
                    break;
            }

            if (!String.IsNullOrEmpty(objectResourcekey) && !String.IsNullOrWhiteSpace(objectResourcekey))
            {
                objectResourceImageBrush = (Brush)windowObject.TryFindResource(objectResourcekey);
                if (objectResourceImageBrush == null)
                {
                    objectResourceImageBrush = new SolidColorBrush(Colors.Transparent);
                }
            }
            else
            {
                objectResourceImageBrush = new SolidColorBrush(Colors.Transparent);
            }

            return objectResourceImageBrush;
        }

        /// <summary>
        /// Wraps a logo canvas resource in a VisualBrush and reports its size as 405 by 42.
        /// SELTEVIA has its own canvas, GAMING and MINING share one, and Standard or any other type
        /// gets the plain logo.
        /// </summary>
        public static VisualBrush FindAppLogoWindowTitleBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType, out double pBrushWidth, out double pBrushHeight)
        {
            String objectResourcekey = String.Empty;
            Canvas objectResourceControl = null;
            VisualBrush objectResourceImageBrush = null;
            // Out parameters must be assigned before any return, so the sizes are set up front and
            // overwritten only on the missing-canvas path.
            pBrushWidth = 405;
            pBrushHeight = 42;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                    objectResourcekey = STR_RESOURCE_KEY_APP_SELTEVIA_LOGO_WINDOW_TITLE;
                    break;

                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    objectResourcekey = STR_RESOURCE_KEY_APP_GAMING_LOGO_WINDOW_TITLE;
                    break;

                case MotherboardProductTypes.Standard:
                default:
                    objectResourcekey = STR_RESOURCE_KEY_APP_LOGO_WINDOW_TITLE;
                    break;
            }

            // A resource under this key that is not a Canvas throws InvalidCastException here
            // instead of taking the null path.
            objectResourceControl = (Canvas)windowObject.TryFindResource(objectResourcekey);
            if (objectResourceControl == null)
            {
                // A zero size tells callers there is nothing to draw. For example, a Standard
                // board with no plain logo canvas gets null, 0 and 0.
                pBrushWidth = 0;
                pBrushHeight = 0;
                return objectResourceImageBrush;
            }

            objectResourceImageBrush = new VisualBrush();
            objectResourceImageBrush.Visual = objectResourceControl;
            // Stretch.None draws the canvas at its natural size, unscaled, whatever the size of
            // the area the brush fills.
            objectResourceImageBrush.Stretch = Stretch.None;

            return objectResourceImageBrush;
        }

        /// <summary>
        /// Size is 160 by 44, or 0 by 0 with a null brush when the canvas is missing. Only SELTEVIA
        /// gets its own symbol. GAMING, Standard and MINING, which reaches the default branch, all
        /// use the Norrano symbol.
        /// </summary>
        public static VisualBrush FindCompanyLogoWindowTitleBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType, out double pBrushWidth, out double pBrushHeight)
        {
            String objectResourcekey = String.Empty;
            Canvas objectResourceControl = null;
            VisualBrush objectResourceImageBrush = null;
            pBrushWidth = 160;
            pBrushHeight = 44;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                    objectResourcekey = STR_RESOURCE_KEY_APP_SELTEVIA_TITLE_SYMBOL;
                    break;

                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.Standard:
                default:
                    objectResourcekey = STR_RESOURCE_KEY_APP_NORRANO_TITLE_SYMBOL;
                    break;
            }

            objectResourceControl = (Canvas)windowObject.TryFindResource(objectResourcekey);
            if (objectResourceControl == null)
            {
                pBrushWidth = 0;
                pBrushHeight = 0;
                return objectResourceImageBrush;
            }

            // Built the same way as the app logo brush: a fresh VisualBrush on each call, with the
            // canvas as its visual and no stretching.
            objectResourceImageBrush = new VisualBrush();
            objectResourceImageBrush.Visual = objectResourceControl;
            objectResourceImageBrush.Stretch = Stretch.None;

            return objectResourceImageBrush;
        }

        /// <summary>
        /// Size is 512 by 65, or 0 by 0 with a null brush when the canvas is missing. All three
        /// themed types share the Seltevia banner.
        /// </summary>
        public static VisualBrush FindAppBannerBrush(FrameworkElement windowObject, MotherboardProductTypes newMotherboardProductType, out double pBrushWidth, out double pBrushHeight)
        {
            String objectResourcekey = String.Empty;
            Canvas objectResourceControl = null;
            VisualBrush objectResourceImageBrush = null;
            pBrushWidth = 512;
            pBrushHeight = 65;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.SELTEVIA:
                case MotherboardProductTypes.GAMING:
                case MotherboardProductTypes.MINING:
                    objectResourcekey = STR_RESOURCE_KEY_APP_SELTEVIA_BANNER;
                    break;

                case MotherboardProductTypes.Standard:
                default:
                    // Standard and any other type get the plain banner canvas.
                    objectResourcekey = STR_RESOURCE_KEY_APP_BANNER;
                    break;
            }

            objectResourceControl = (Canvas)windowObject.TryFindResource(objectResourcekey);
            if (objectResourceControl == null)
            {
                // For example, a SELTEVIA board without the Seltevia banner in scope returns null
                // with 0 by 0. It does not fall back to the plain banner, since there is no second
                // lookup.
                pBrushWidth = 0;
                pBrushHeight = 0;
                return objectResourceImageBrush;
            }

            objectResourceImageBrush = new VisualBrush();
            objectResourceImageBrush.Visual = objectResourceControl;
            objectResourceImageBrush.Stretch = Stretch.None;

            return objectResourceImageBrush;
        }
    }
}
