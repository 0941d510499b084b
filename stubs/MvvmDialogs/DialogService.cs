// Stand-in for MvvmDialogs (no registry serves it): only the members the desktop program uses.
// The service really shows dialogs: a custom dialog (an IWindow built by the caller's type) with the given view model as
// its DataContext, WPF's own open/save file dialogs, and WPF's MessageBox.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MvvmDialogs.Behaviors;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using MvvmDialogs.FrameworkDialogs.OpenFile;
using MvvmDialogs.FrameworkDialogs.SaveFile;

namespace MvvmDialogs
{
    /// <summary>A view model shown as a modal dialog; the dialog closes with its DialogResult.</summary>
    public interface IModalDialogViewModel : INotifyPropertyChanged
    {
        bool? DialogResult { get; }
    }

    /// <summary>The window of a custom dialog, as the dialog service drives it.</summary>
    public interface IWindow
    {
        object DataContext { get; set; }

        bool? DialogResult { get; set; }

        ContentControl Owner { get; set; }

        bool? ShowDialog();

        void Show();
    }

    public interface IDialogService
    {
        void ShowCustom<T>(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel) where T : IWindow, new();

        bool? ShowCustomDialog<T>(INotifyPropertyChanged ownerViewModel, IModalDialogViewModel viewModel) where T : IWindow, new();

        bool? ShowOpenFileDialog(INotifyPropertyChanged ownerViewModel, OpenFileDialogSettings settings);

        bool? ShowSaveFileDialog(INotifyPropertyChanged ownerViewModel, SaveFileDialogSettings settings);

        MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, MessageBoxSettings settings);

        bool Close(INotifyPropertyChanged viewModel);
    }

    public class DialogService : IDialogService
    {
        /// <summary>Shows the dialog without waiting for it.</summary>
        public void ShowCustom<T>(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel) where T : IWindow, new()
        {
            var dialog = Create<T>(ownerViewModel, viewModel);
            dialog.Show();
        }

        /// <summary>
        /// Shows the dialog modally and returns the view model's DialogResult: the view models set it and close their
        /// window through Close, which leaves the window's own DialogResult unset.
        /// </summary>
        public bool? ShowCustomDialog<T>(INotifyPropertyChanged ownerViewModel, IModalDialogViewModel viewModel) where T : IWindow, new()
        {
            var dialog = Create<T>(ownerViewModel, viewModel);
            dialog.ShowDialog();
            return viewModel.DialogResult;
        }

        public bool? ShowOpenFileDialog(INotifyPropertyChanged ownerViewModel, OpenFileDialogSettings settings)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = settings.Title ?? string.Empty,
                Filter = settings.Filter ?? string.Empty,
                InitialDirectory = settings.InitialDirectory ?? string.Empty,
                FileName = settings.FileName ?? string.Empty
            };
            return ShowFileDialog(dialog, ownerViewModel, fileName => settings.FileName = fileName);
        }

        public bool? ShowSaveFileDialog(INotifyPropertyChanged ownerViewModel, SaveFileDialogSettings settings)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                AddExtension = settings.AddExtension,
                Filter = settings.Filter ?? string.Empty,
                InitialDirectory = settings.InitialDirectory ?? string.Empty,
                FileName = settings.FileName ?? string.Empty
            };
            return ShowFileDialog(dialog, ownerViewModel, fileName => settings.FileName = fileName);
        }

        /// <summary>Shows the framework file dialog over the owner's window and hands on the chosen file when it returns true.</summary>
        private bool? ShowFileDialog(Microsoft.Win32.FileDialog dialog, INotifyPropertyChanged ownerViewModel, Action<string> setFileName)
        {
            var result = dialog.ShowDialog(FindOwnerWindow(ownerViewModel));
            if (result == true)
            {
                setFileName(dialog.FileName);
            }
            return result;
        }

        public MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, MessageBoxSettings settings)
        {
            var owner = FindOwnerWindow(ownerViewModel);
            return owner == null
                ? MessageBox.Show(settings.MessageBoxText, settings.Caption, settings.Button, settings.Icon)
                : MessageBox.Show(owner, settings.MessageBoxText, settings.Caption, settings.Button, settings.Icon);
        }

        /// <summary>Closes the open window whose DataContext is the view model; false when there is none.</summary>
        public bool Close(INotifyPropertyChanged viewModel)
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (ReferenceEquals(window.DataContext, viewModel))
                {
                    window.Close();
                    return true;
                }
            }
            return false;
        }

        private static T Create<T>(INotifyPropertyChanged ownerViewModel, object viewModel) where T : IWindow, new()
        {
            var dialog = new T();
            dialog.Owner = FindOwnerWindow(ownerViewModel);
            dialog.DataContext = viewModel;
            return dialog;
        }

        /// <summary>
        /// The owner is the window of the view registered with DialogServiceViews.IsRegistered whose DataContext is the
        /// owner view model; failing that, an open window with that DataContext, then the application's active or main window.
        /// </summary>
        private static Window FindOwnerWindow(INotifyPropertyChanged ownerViewModel)
        {
            var view = DialogServiceViews.Views.FirstOrDefault(x => ReferenceEquals(x.DataContext, ownerViewModel));
            var window = view != null ? Window.GetWindow(view) : null;
            if (window != null || Application.Current == null)
            {
                return window;
            }
            var windows = Application.Current.Windows.Cast<Window>().ToList();
            return windows.FirstOrDefault(x => ReferenceEquals(x.DataContext, ownerViewModel))
                   ?? windows.FirstOrDefault(x => x.IsActive)
                   ?? Application.Current.MainWindow;
        }
    }
}

namespace MvvmDialogs.Behaviors
{
    /// <summary>The attached property IsRegistered marks a view as a possible dialog owner.</summary>
    public static class DialogServiceViews
    {
        private static readonly List<FrameworkElement> RegisteredViews = new();

        public static readonly DependencyProperty IsRegisteredProperty = DependencyProperty.RegisterAttached(
            "IsRegistered", typeof(bool), typeof(DialogServiceViews), new PropertyMetadata(false, IsRegisteredChanged));

        public static bool GetIsRegistered(DependencyObject target) => (bool)target.GetValue(IsRegisteredProperty);

        public static void SetIsRegistered(DependencyObject target, bool value) => target.SetValue(IsRegisteredProperty, value);

        internal static IEnumerable<FrameworkElement> Views => RegisteredViews.ToList();

        private static void IsRegisteredChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is not FrameworkElement view)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                RegisteredViews.Add(view);
                view.Unloaded += (_, _) => RegisteredViews.Remove(view);
            }
            else
            {
                RegisteredViews.Remove(view);
            }
        }
    }
}
