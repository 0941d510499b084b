/*
 * Code-behind for the licensing control. It exposes a debug flag, an allowed-portal count and a
 * dummy-project flag as dependency properties. Each property is bound two-way to the property of
 * the same name on a LicensingViewModel, which the control creates as its own DataContext. The
 * file also declares LicenseRequest, the shape the trial-request view model serialises into its
 * request body.
 */
using System.Windows;
using System.Windows.Data;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing
{
    public partial class Licensing
    {
        public bool IsDebugEnabled
        {
            get => (bool)GetValue(IsDebugEnabledProperty);
            set => SetValue(IsDebugEnabledProperty, value);
        }

        public int NumberOfPortalsAllowed
        {
            get => (int)GetValue(NumberOfPortalsAllowedProperty);
            set => SetValue(NumberOfPortalsAllowedProperty, value);
        }

        public bool DummyProjectsAllowed
        {
            get => (bool)GetValue(DummyProjectsAllowedProperty);
            set => SetValue(DummyProjectsAllowedProperty, value);
        }

        /// <summary>
        /// The defaults of false, false and 0 hold until the bindings below take their values from
        /// the view model.
        /// </summary>
        public static readonly DependencyProperty IsDebugEnabledProperty = DependencyProperty.Register(nameof(IsDebugEnabled), typeof(bool), typeof(Licensing), new PropertyMetadata(false));
        public static readonly DependencyProperty DummyProjectsAllowedProperty = DependencyProperty.Register(nameof(DummyProjectsAllowed), typeof(bool), typeof(Licensing), new PropertyMetadata(false));
        public static readonly DependencyProperty NumberOfPortalsAllowedProperty = DependencyProperty.Register(nameof(NumberOfPortalsAllowed), typeof(int), typeof(Licensing), new PropertyMetadata(0));

        public Licensing()
        {
            InitializeComponent();
            // The parameterless view model constructor supplies a LocalLicenseService and reads
            // the stored license immediately. Because the DataContext is set locally, any
            // DataContext inherited from a parent element is replaced.
            DataContext = new ViewModels.LicensingViewModel();
            // These bindings have no Source, so each path resolves against the view model in
            // DataContext. TwoWay carries changes from the view model to the control and values
            // set on the control back to the view model.
            SetBinding(IsDebugEnabledProperty, new Binding(nameof(IsDebugEnabled)) { Mode = BindingMode.TwoWay });
            SetBinding(NumberOfPortalsAllowedProperty, new Binding(nameof(NumberOfPortalsAllowed)) { Mode = BindingMode.TwoWay });
            SetBinding(DummyProjectsAllowedProperty, new Binding(nameof(DummyProjectsAllowed)) { Mode = BindingMode.TwoWay });
        }
    }

    /// <summary>
    /// Serialised by RequestTrialLicenseViewModel into JSON with Email and Organisation fields.
    /// </summary>
    class LicenseRequest
    {
        public string Organisation { get; set; }
        public string Email { get; set; }
    }
}
