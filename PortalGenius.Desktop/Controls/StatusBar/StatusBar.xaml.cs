/*
 * Status bar control that passes its project and beta flag into a view model it creates as its own
 * DataContext. Each dependency property has a change callback that copies the new value into that
 * view model. The callbacks cast DataContext to StatusBarViewModel, so they rely on the
 * constructor's assignment still being in place.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.StatusBar.ViewModels;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.StatusBar
{
    public partial class StatusBar : UserControl
    {
        /// <summary>
        /// Identifies the <see cref="Project"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PortalGeniusProjectProperty =
            DependencyProperty.Register(nameof(Project), typeof(PortalGeniusProject), typeof(StatusBar),
                new PropertyMetadata(null, OnProjectSet));

        /// <summary>
        /// Runs only when IsInBeta actually changes. The default of false raises no callback, which
        /// matches the view model's own default of false.
        /// </summary>
        private static void OnIsInBetaSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = (StatusBarViewModel)((StatusBar)d).DataContext;
            viewModel.IsInBeta = (bool)e.NewValue;
        }

        public bool IsInBeta
        {
            get => (bool)GetValue(IsInBetaProperty);
            set => SetValue(IsInBetaProperty, value);
        }

        public static readonly DependencyProperty IsInBetaProperty =
            DependencyProperty.Register(nameof(IsInBeta), typeof(bool), typeof(StatusBar),
                new PropertyMetadata(false, OnIsInBetaSet));

        /// <summary>
        /// Clearing Project to null passes null through to the view model, because casting a null
        /// NewValue yields null.
        /// </summary>
        private static void OnProjectSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = (StatusBarViewModel)((StatusBar)d).DataContext;
            viewModel.Project = (PortalGeniusProject)e.NewValue;
        }

        public PortalGeniusProject Project
        {
            get => (PortalGeniusProject)GetValue(PortalGeniusProjectProperty);
            set => SetValue(PortalGeniusProjectProperty, value);
        }

        public StatusBar()
        {
            InitializeComponent();
            // The property callbacks read this object, so it must be set before any binding or
            // caller assigns Project or IsInBeta.
            DataContext = new StatusBarViewModel();
        }
    }
}
