/*
 * Backs a WPF user control that shows an ME header, the ME type, and firmware and driver title and
 * value pairs through six dependency properties. Each property has a CLR wrapper that only calls
 * GetValue or SetValue. Values come from XAML or bindings. The constructor loads the markup first
 * and then sets a blue foreground as a local value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Media.Animation;

namespace FendeDor.CustomUserControls
{
    using Norrano.IntelME;
    /// <summary>
    /// MEVersionBox.xaml 的交互逻辑
    /// </summary>
    public partial class MEVersionBox : UserControl
    {
        /// <summary>
        /// The registered name must match the wrapper property's name for XAML and bindings to
        /// resolve it. The default holds a newline, so it reads as CURRENT above VERSION when shown
        /// as text.
        /// </summary>
        public static readonly DependencyProperty VersionHeaderTitleProperty = DependencyProperty.Register("VersionHeaderTitle", typeof(string), typeof(MEVersionBox), new PropertyMetadata("CURRENT\nVERSION"));
        /// <summary>
        /// Stays Unknown until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty METypeProperty = DependencyProperty.Register("METype", typeof(METypes), typeof(MEVersionBox), new PropertyMetadata(METypes.Unknown));
        public static readonly DependencyProperty FirmwareVersionTitleProperty = DependencyProperty.Register("FirmwareVersionTitle", typeof(string), typeof(MEVersionBox), new PropertyMetadata("ME Firmware Version"));
        /// <summary>
        /// A dash shows until a caller supplies the firmware version, and the driver text below
        /// works the same way.
        /// </summary>
        public static readonly DependencyProperty FirmwareVersionTextProperty = DependencyProperty.Register("FirmwareVersionText", typeof(string), typeof(MEVersionBox), new PropertyMetadata("-"));
        public static readonly DependencyProperty DriverVersionTitleProperty = DependencyProperty.Register("DriverVersionTitle", typeof(string), typeof(MEVersionBox), new PropertyMetadata("ME Driver Version"));
        public static readonly DependencyProperty DriverVersionTextProperty = DependencyProperty.Register("DriverVersionText", typeof(string), typeof(MEVersionBox), new PropertyMetadata("-"));

        public MEVersionBox()
        {
            InitializeComponent();

            // Because this runs after InitializeComponent, it overrides any Foreground set by the
            // control's own markup. A Foreground given where the control is used is applied after
            // construction and wins over this blue (0, 110, 255).
            this.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 110, 255));
        }

        /// <summary>
        /// Only this class or a subclass can set it, and it reads false until one does.
        /// </summary>
        public bool HasLoaded
        {
            get; protected set;
        }

        [System.ComponentModel.Description("ME Firmware Version Title"), System.ComponentModel.Category("ME Version")]
        public String VersionHeaderTitle
        {
            get { return (String)GetValue(VersionHeaderTitleProperty); }
            // Bindings and styles call SetValue directly and skip these wrappers, so logic added
            // to a setter would not run for them.
            set { SetValue(VersionHeaderTitleProperty, value); }
        }

        [System.ComponentModel.Description("ME Type"), System.ComponentModel.Category("ME Version")]
        public METypes METype
        {
            // The unboxing cast works before any set because the default is METypes.Unknown, not
            // null.
            get { return (METypes)GetValue(METypeProperty); }
            set { SetValue(METypeProperty, value); }
        }

        [System.ComponentModel.Description("ME Firmware Version Title"), System.ComponentModel.Category("ME Version")]
        public String FirmwareVersionTitle
        {
            get { return (String)GetValue(FirmwareVersionTitleProperty); }
            set { SetValue(FirmwareVersionTitleProperty, value); }
        }

        [System.ComponentModel.Description("ME Firmware Version"), System.ComponentModel.Category("ME Version")]
        public String FirmwareVersionText
        {
            get { return (String)GetValue(FirmwareVersionTextProperty); }
            set { SetValue(FirmwareVersionTextProperty, value); }
        }

        [System.ComponentModel.Description("Driver Version Title"), System.ComponentModel.Category("ME Version")]
        public String DriverVersionTitle
        {
            get { return (String)GetValue(DriverVersionTitleProperty); }
            set { SetValue(DriverVersionTitleProperty, value); }
        }

        [System.ComponentModel.Description("ME Driver Version"), System.ComponentModel.Category("ME Version")]
        public String DriverVersionText
        {
            get { return (String)GetValue(DriverVersionTextProperty); }
            set { SetValue(DriverVersionTextProperty, value); }
        }
    }//End of class
}//End of namespace
