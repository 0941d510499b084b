// Stand-in for MvvmDialogs' framework dialog settings: only the members the desktop program sets or reads.
using System.Windows;

namespace MvvmDialogs.FrameworkDialogs.OpenFile
{
    public class OpenFileDialogSettings
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        /// <summary>The chosen file once the dialog returns true.</summary>
        public string FileName { get; set; }
    }
}

namespace MvvmDialogs.FrameworkDialogs.SaveFile
{
    public class SaveFileDialogSettings
    {
        public bool AddExtension { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        /// <summary>The proposed name; the chosen file once the dialog returns true.</summary>
        public string FileName { get; set; }
    }
}

namespace MvvmDialogs.FrameworkDialogs.MessageBox
{
    public class MessageBoxSettings
    {
        public string MessageBoxText { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public MessageBoxButton Button { get; set; } = MessageBoxButton.OK;
        public MessageBoxImage Icon { get; set; } = MessageBoxImage.None;
    }
}

namespace MvvmDialogs.FrameworkDialogs.FolderBrowser
{
    /// <summary>The desktop imports this namespace (029 FillGridsDialog.cs) but uses nothing from it beyond its existence.</summary>
    public class FolderBrowserDialogSettings
    {
    }
}
