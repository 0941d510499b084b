// Stand-in for Ookii.Dialogs.Wpf (no registry serves it): only the folder dialog the desktop program uses.
// The work is handed to WPF's own folder picker (Microsoft.Win32.OpenFolderDialog).
namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; }

        /// <summary>When set, the description is shown as the dialog's title.</summary>
        public bool UseDescriptionForTitle { get; set; }

        /// <summary>The chosen folder once ShowDialog returns true.</summary>
        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog
            {
                FolderName = SelectedPath ?? string.Empty
            };
            if (UseDescriptionForTitle && Description != null)
            {
                dialog.Title = Description;
            }
            var result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
