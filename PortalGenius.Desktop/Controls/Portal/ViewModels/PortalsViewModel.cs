/*
 * Manages the list of registered portals. It loads them from an IPortalService at construction,
 * adds new ones through a modal CreateNewPortalDialog, and removes the selected one when
 * DeletePortal is set to true. After each add or delete it updates the count text and the add
 * command's state and broadcasts PortalRegistrationChangedMessage; a delete also broadcasts
 * ProjectDeletedMessage. The public constructor wires the local database service and a
 * DialogService, while the internal one takes both as parameters.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Desktop.Messages;
using GalaSoft.MvvmLight.Messaging;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal.ViewModels;

[ExcludeFromCodeCoverage]
class PortalsViewModel : MvxViewModel
{
    private readonly IPortalService _dataService;
    private readonly IDialogService _dialogService;
    private int _numberOfPortalsAllowed;
    private ObservableCollection<PortalGeniusPortal> _portalRegistrations;
    private string _portalRegistrationsText;
    private PortalGeniusPortal _selectedPortalGeniusPortal;
    private readonly bool _deletePortal;

    public PortalsViewModel(IPortalGeniusLocalDatabase database) : this(new LocalDatabasePortalService(database), new DialogService())
    {
        
    }

    internal PortalsViewModel(IPortalService portalService, IDialogService dialogService)
    {
        this._dialogService = dialogService;
        this._dataService = portalService;
        // The service's registrations are copied once; after that, every add and delete updates
        // the service and this collection separately.
        this.PortalRegistrations = new ObservableCollection<PortalGeniusPortal>(this._dataService.PortalRegistrations);
        this.AddPortalCommand = new MvxCommand(this.AddNewPortal, CanAddNewPortal);
    }

    private bool CanAddNewPortal()
    {
        // Example: with 3 registrations and a limit of 3 the command is disabled, and since the
        // limit starts at 0, adding is off until NumberOfPortalsAllowed is set.
        return this.PortalRegistrations.Count() < this.NumberOfPortalsAllowed;
    }

    public MvxCommand AddPortalCommand { get; }

    public PortalGeniusPortal SelectedPortal
    {
        get => this._selectedPortalGeniusPortal;
        set
        {
            SetProperty(ref this._selectedPortalGeniusPortal, value);
        }
    }
    
    /// <summary>
    /// Works as a trigger: true runs the delete, false does nothing, and the getter returns a field
    /// that is never assigned, so it always reads false.
    /// </summary>
    public bool DeletePortal
    {
        get => this._deletePortal;
        set
        {
            if (value)
            {
                this.DeletePortalRegistration();
            }
        }
    }

    public int NumberOfPortalsAllowed
    {
        get => this._numberOfPortalsAllowed;
        set
        {
            SetProperty(ref this._numberOfPortalsAllowed, value);
            // The count text and the add command's enabled state both follow the limit.
            this.SetPortalsRegistrationText();
        }
    }

    public ObservableCollection<PortalGeniusPortal> PortalRegistrations
    {
        get => this._portalRegistrations;
        set => SetProperty(ref this._portalRegistrations, value);
    }

    public string PortalsRegistrationText
    {
        get => this._portalRegistrationsText;
        set => SetProperty(ref this._portalRegistrationsText, value);
    }

    private void AddNewPortal()
    {
        // The dialog gets the live collection, so its duplicate check sees the current
        // registrations, and it gets the dialog service so it can close itself.
        var vm = new CreateNewPortalViewModel
        {
            Window = this._dialogService,
            Portals = this.PortalRegistrations
        };
        var result = this._dialogService.ShowCustomDialog<CreateNewPortalDialog>(this, vm);
        
        // Only a DialogResult of true saves; cancelling gives null or false, and nothing is
        // stored.
        if (result.HasValue && result.Value)
        {
            this._dataService.RegisterPortal(vm.Result);
            this.PortalRegistrations.Add(vm.Result);
        }

        // The text and the message are refreshed even when the dialog was cancelled.
        this.SetPortalsRegistrationText();
        Messenger.Default.Send(new PortalRegistrationChangedMessage());
    }

    private void DeletePortalRegistration()
    {
        // SelectedPortal must be set; it is deregistered from the service before it is removed
        // from the collection.
        this._dataService.DeregisterPortal(this.SelectedPortal);
        this.PortalRegistrations.Remove(this.SelectedPortal);
        this.AddPortalCommand.RaiseCanExecuteChanged();
        this.SetPortalsRegistrationText();
        // The selection is cleared only after removal, because both calls above need it.
        this.SelectedPortal = null;
        var messenger = Messenger.Default;
        messenger.Send(new PortalRegistrationChangedMessage());
        messenger.Send(new ProjectDeletedMessage());
    }

    private void SetPortalsRegistrationText()
    {
        var count = this.PortalRegistrations.Count();
        this.PortalsRegistrationText = $"{count} / {NumberOfPortalsAllowed} portals registered";
        // This call is what re-enables or disables Add after an add or a limit change.
        this.AddPortalCommand.RaiseCanExecuteChanged();
    }
}
