// Stand-in for Syncfusion's WPF windows, ribbon, backstage and docking manager (no registry serves them): only the
// members the desktop program uses, built on WPF's own Window, TabControl, TabItem and Button.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.TreeGrid")]

namespace Syncfusion.Windows.Shared
{
    /// <summary>A window without Syncfusion's own chrome: a plain WPF window.</summary>
    public class ChromelessWindow : Window
    {
    }
}

namespace Syncfusion.Windows.Tools
{
    public enum RibbonState
    {
        Normal
    }
}

namespace Syncfusion.Windows.Tools.Controls
{
    using Syncfusion.Windows.Tools;

    public class RibbonWindow : Window
    {
    }

    public class RibbonButton : Button
    {
    }

    public class RibbonTab : TabItem
    {
    }

    public class BackstageTabItem : TabItem
    {
    }

    /// <summary>The backstage: its BackstageTabItems shown as tabs down the left side.</summary>
    public class Backstage : TabControl
    {
        public Backstage()
        {
            TabStripPlacement = Dock.Left;
        }
    }

    /// <summary>
    /// A ribbon: its RibbonTabs are tabs; the backstage is shown as the first tab ("File") while it is open, and
    /// choosing another tab closes it (raising BackStageClosed).
    /// </summary>
    public class Ribbon : TabControl
    {
        private readonly TabItem _backStageTab = new TabItem { Header = "File" };

        public static readonly DependencyProperty BackStageProperty = DependencyProperty.Register(
            nameof(BackStage), typeof(Backstage), typeof(Ribbon), new PropertyMetadata(null, OnBackStageChanged));

        public static readonly DependencyProperty RibbonStateProperty = DependencyProperty.Register(
            nameof(RibbonState), typeof(RibbonState), typeof(Ribbon), new PropertyMetadata(RibbonState.Normal, OnRibbonStateChanged));

        public event EventHandler BackStageClosed;

        public event PropertyChangedCallback RibbonStateChanged;

        public Ribbon()
        {
            Items.Add(_backStageTab);
            SelectionChanged += (_, e) =>
            {
                if (e.OriginalSource == this && e.RemovedItems.Contains(_backStageTab))
                {
                    BackStageClosed?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public Backstage BackStage
        {
            get => (Backstage)GetValue(BackStageProperty);
            set => SetValue(BackStageProperty, value);
        }

        public RibbonState RibbonState
        {
            get => (RibbonState)GetValue(RibbonStateProperty);
            set => SetValue(RibbonStateProperty, value);
        }

        public void ShowBackStage()
        {
            SelectedItem = _backStageTab;
        }

        private static void OnBackStageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (Ribbon)d;
            ribbon._backStageTab.Content = e.NewValue;
            ribbon.SelectedItem = ribbon._backStageTab;
        }

        private static void OnRibbonStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ribbon)d).RibbonStateChanged?.Invoke(d, e);
        }
    }

    /// <summary>
    /// The docking manager: its children are shown as tabs; activating one raises IsActiveWindowChanged for the child
    /// that lost and the child that gained the active state.
    /// </summary>
    [ContentProperty(nameof(Children))]
    public class DockingManager : TabControl
    {
        public event PropertyChangedCallback IsActiveWindowChanged;

        public DockingManager()
        {
            Children.CollectionChanged += ChildrenChanged;
            SelectionChanged += (_, e) =>
            {
                if (e.OriginalSource != this)
                {
                    return;
                }
                foreach (TabItem tab in e.RemovedItems)
                {
                    RaiseActiveChanged((DependencyObject)tab.Content, true, false);
                }
                foreach (TabItem tab in e.AddedItems)
                {
                    RaiseActiveChanged((DependencyObject)tab.Content, false, true);
                }
            };
        }

        public ObservableCollection<FrameworkElement> Children { get; } = new();

        private void RaiseActiveChanged(DependencyObject child, bool oldValue, bool newValue)
        {
            IsActiveWindowChanged?.Invoke(child, new DependencyPropertyChangedEventArgs(IsActiveWindowProperty, oldValue, newValue));
        }

        private static readonly DependencyProperty IsActiveWindowProperty = DependencyProperty.RegisterAttached(
            "IsActiveWindow", typeof(bool), typeof(DockingManager), new PropertyMetadata(false));

        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (FrameworkElement child in e.OldItems)
                {
                    Items.Remove(Items.Cast<TabItem>().First(x => x.Content == child));
                }
            }
            if (e.NewItems != null)
            {
                foreach (FrameworkElement child in e.NewItems)
                {
                    Items.Add(new TabItem { Header = child.Name, Content = child });
                }
            }
        }
    }
}
