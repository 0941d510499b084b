/*
 * Logo control that is its own DataContext, so its XAML can bind straight to the IsInBeta flag,
 * which defaults to false and has no change callback.
 */
using MvvmCross;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer
{
    /// <summary>
    /// Interaction logic for MenuLogo.xaml
    /// </summary>
    public partial class MenuLogo : UserControl
    {
        #region fields

        public bool IsInBeta
        {
            get { return (bool)GetValue(IsInBetaProperty); }
            set { SetValue(IsInBetaProperty, value); }
        }
        public static readonly DependencyProperty IsInBetaProperty =
       DependencyProperty.Register("IsInBeta", typeof(bool), typeof(MenuLogo), new PropertyMetadata(false));

        #endregion
        public MenuLogo()
        {
            InitializeComponent();
            // Makes bindings in this control's XAML resolve against its own properties, such as
            // IsInBeta.
            DataContext = this;

        }

        
    }
}
