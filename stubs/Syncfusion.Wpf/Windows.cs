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

    /// <summary>The backstage: its BackstageTabItems shown as tabs down the left side. IsOpen opens or closes it in its ribbon.</summary>
    public class Backstage : TabControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(Backstage),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public Backstage()
        {
            TabStripPlacement = Dock.Left;
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        internal Ribbon Ribbon { get; set; }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Backstage)d).Ribbon?.OpenBackStage((bool)e.NewValue);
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
                    BackStage?.SetCurrentValue(Backstage.IsOpenProperty, false);
                    BackStageClosed?.Invoke(this, EventArgs.Empty);
                }
                if (e.OriginalSource == this && e.AddedItems.Contains(_backStageTab))
                {
                    BackStage?.SetCurrentValue(Backstage.IsOpenProperty, true);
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

        /// <summary>Opening selects the backstage; closing selects the first ribbon tab.</summary>
        internal void OpenBackStage(bool open)
        {
            if (open)
            {
                ShowBackStage();
            }
            else if (SelectedItem == _backStageTab && Items.Count > 1)
            {
                SelectedIndex = 1;
            }
        }

        private static void OnBackStageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (Ribbon)d;
            ribbon._backStageTab.Content = e.NewValue;
            if (e.NewValue is Backstage backStage)
            {
                backStage.Ribbon = ribbon;
            }
            ribbon.SelectedItem = ribbon._backStageTab;
        }

        private static void OnRibbonStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ribbon)d).RibbonStateChanged?.Invoke(d, e);
        }
    }

    /// <summary>
    /// The docking manager: its children are shown as tabs, each titled with its attached Header (else its Name);
    /// activating one raises IsActiveWindowChanged for the child that lost and the child that gained the active state.
    /// Like the real manager laying out its windows, once loaded it raises an activation for each child behind the
    /// first, which stays shown.
    /// </summary>
    [ContentProperty(nameof(Children))]
    public class DockingManager : TabControl
    {
        public event PropertyChangedCallback IsActiveWindowChanged;

        public DockingManager()
        {
            Children.CollectionChanged += ChildrenChanged;
            Loaded += (_, _) =>
            {
                if (!_laidOut)
                {
                    _laidOut = true;
                    Children.Skip(1).ToList().ForEach(child => RaiseActiveChanged(child, false, true));
                }
            };
            SelectionChanged += (_, e) =>
            {
                if (e.OriginalSource != this || !_laidOut)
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

        private bool _laidOut;

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached(
            "Header", typeof(object), typeof(DockingManager), new PropertyMetadata(null));

        public static object GetHeader(DependencyObject element) => element.GetValue(HeaderProperty);

        public static void SetHeader(DependencyObject element, object value) => element.SetValue(HeaderProperty, value);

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
                    var tab = new TabItem { Content = child };
                    tab.SetBinding(HeaderedContentControl.HeaderProperty, new System.Windows.Data.Binding { Source = child, Path = new PropertyPath(HeaderProperty), TargetNullValue = child.Name });
                    Items.Add(tab);
                }
            }
        }
    }
}
