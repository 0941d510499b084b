/*
 * Backs the new-portal dialog. It receives PortalSelectedMessage from the selector, keeps the
 * latest registration as Result, and enables saving only when the description passes, the selector
 * reports a valid entry, and the portal is not already in Portals. Saving copies the description
 * onto Result, clears the web adaptor for ArcGIS Online, sets DialogResult to true and closes
 * through Window. The caller must set Portals and Window before the command is evaluated or run.
 */
using GalaSoft.MvvmLight.Messaging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using log4net;
using MvvmDialogs;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Controls.Portal.Messages;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal.ViewModels;

[ExcludeFromCodeCoverage]
class CreateNewPortalViewModel : MvxViewModel, IModalDialogViewModel
{
    private string _description;
    private string _error;
    private bool _selectedPortalIsValid;
    private readonly DatabasePortalComparer _portalsComparer;
    
    public CreateNewPortalViewModel()
    {
        this.SavePortalCommand = new MvxCommand(this.SavePortal, this.CanSavePortal);
        Messenger.Default.Register<PortalSelectedMessage>(this, this.PortalSelected);
        this.Description = string.Empty;

        _portalsComparer = new DatabasePortalComparer();
    }

    public string Description
    {
        get => _description;
        set
        {
            SetProperty(ref _description, value);
            // Re-running CanSavePortal on every description change also refreshes Error.
            this.SavePortalCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Gets or sets the dialog result.
    /// </summary>
    public bool? DialogResult { get; private set; }

    /// <summary>
    /// Gets or sets the error.
    /// </summary>
    public string Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }

    public PortalGeniusPortal Result { get; private set; }

    public MvxCommand SavePortalCommand { get; }

    /// <summary>
    /// Gets or sets the dialog service.
    /// </summary>
    public IDialogService Window { get; set; }

    internal ObservableCollection<PortalGeniusPortal> Portals { get; set; }

    private bool CanSavePortal()
    {
        // Error is cleared first so text shows only while a check fails; an invalid selection adds
        // no text here, since the selector shows its own.
        this.Error = string.Empty;
        // Besides letters and digits, only space and the two parentheses are passed as allowed
        // characters, so "abc" fails on length and "Main (test)" can pass.
        if (this.Description.Length < 4 || !this.Description.IsAlphaNumeric(' ', '(', ')'))
        {
            this.Error = "minimum length 4 characters, no special characters";
            return false;
        }

        if (!_selectedPortalIsValid)
        {
            return false;
        }

        // Result is the registration from the last message, and the comparer decides what counts
        // as already registered.
        if (Portals.Contains(Result, _portalsComparer))
        {
            this.Error = "portal already registered";
            return false;
        }


        return true;
    }

    private void PortalSelected(PortalSelectedMessage message)
    {
        _selectedPortalIsValid = message.Valid;
        // Result is replaced on every message, so an empty URL sets it to null.
        Result = message.Registration;
        this.SavePortalCommand.RaiseCanExecuteChanged();
    }

    private void SavePortal()
    {
        // Result is not null here, because the command only runs after a valid message, and a
        // valid message always carries a registration.
        Result.Description = this.Description;
        if (Result.ArcGISPortalType == ArcGISPortalType.ArcGISOnline)
        {
            Result.PortalWebAdaptor = null;
        }
        DialogResult = true;
        this.Window.Close(this);
    }
}
