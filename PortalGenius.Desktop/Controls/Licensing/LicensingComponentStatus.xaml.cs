/*
 * Code-behind for a small control that exposes a single LicenseStatus dependency property for its
 * markup to bind to. The property defaults to the enum's zero value.
 */
using System.Windows;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing
{
    partial class LicensingComponentStatus
    {
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(nameof(Status), typeof(LicenseStatus), typeof(LicensingComponentStatus), new PropertyMetadata(default(LicenseStatus)));

        public LicenseStatus Status
        {
            get => (LicenseStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public LicensingComponentStatus()
        {
            InitializeComponent();
        }
    }
}
