/*
 * Adapts a Syncfusion ChromelessWindow to the MvvmDialogs IWindow interface. It forwards the data
 * context, dialog result, owner and both show calls to the wrapped window, which subclasses supply
 * through the constructor.
 */
using MvvmDialogs;
using Syncfusion.Windows.Shared;
using System.Windows;
using System.Windows.Controls;

namespace gardaNix.PortalGenius.Desktop.Controls.Dialogs
{
    public abstract class DialogBase : IWindow
    {
        private readonly ChromelessWindow _dialog;

        protected DialogBase(ChromelessWindow dialog)
        {
            this._dialog = dialog;
        }

        #region Implementation of IWindow

        /// <summary>
        /// The members are implemented explicitly, so callers reach them only through an IWindow
        /// reference.
        /// </summary>
        object IWindow.DataContext
        {
            get => this._dialog.DataContext;
            set => this._dialog.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            get => this._dialog.DialogResult;
            set => this._dialog.DialogResult = value;
        }

        ContentControl IWindow.Owner
        {
            get => this._dialog.Owner;
            // The owner arrives as a ContentControl, so any ContentControl that is not a Window
            // makes this cast throw; null passes through.
            set => this._dialog.Owner = (Window)value;
        }

        bool? IWindow.ShowDialog()
        {
            return this._dialog.ShowDialog();
        }

        void IWindow.Show()
        {
            this._dialog.Show();
        }

        #endregion
    }
}
