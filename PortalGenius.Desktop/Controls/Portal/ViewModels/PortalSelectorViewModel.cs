/*
 * Collects the portal type, URL or name, and web adaptor for the new-portal dialog, and broadcasts
 * a PortalSelectedMessage through the default messenger after each change. Each of those three
 * setters stores the value and then calls SendInformation, which checks the entry against the
 * chosen type and builds a registration with the URL in lower case. ArcGIS Online entries are
 * checked as a subdomain of maps.arcgis.com, and Enterprise entries as a host followed by the
 * adaptor path. A failed check only sets Error, and the message is still sent with Valid false.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Desktop.Controls.Portal.Messages;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Library.Enumerations;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal.ViewModels;

[ExcludeFromCodeCoverage]
class PortalSelectorViewModel: MvxViewModel
{
    
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// SelectedPortalType compares against this exact text both to set ShowOnline and to pick the
    /// enum value, so the list entry and this constant must match.
    /// </summary>
    private const string ArcGISOnlinePortalType = "ArcGIS Online";
    private const string DefaultPortalWebAdaptorName = "portal";
    private string _error;
    private ObservableCollection<string> _portalTypes;
    private string _portalUrl;
    private string _selectedPortalType;
    private bool _showOnline;
    private string _portalWebAdaptor;
    
    public PortalSelectorViewModel()
    {
        // The first entry makes ArcGIS Online the initial type.
        var types = new List<string> { PortalSelectorViewModel.ArcGISOnlinePortalType, "ArcGIS Enterprise" };
        PortalTypes = new ObservableCollection<string>(types);
        // This sets ShowOnline and sends an invalid message, since PortalUrl is still empty.
        this.SelectedPortalType = types[0];
        // Setting this calls SendInformation, which sends only an invalid message because
        // PortalUrl is still empty.
        this.PortalWebAdaptor = DefaultPortalWebAdaptorName;
    }

    public string Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }

    public ObservableCollection<string> PortalTypes
    {
        get => _portalTypes;
        set => SetProperty(ref _portalTypes, value);
    }
    public string PortalUrl
    {
        get => _portalUrl;
        set
        {
            SetProperty(ref _portalUrl, value);
            this.SendInformation();
        }
    }

    public string SelectedPortalType
    {
        get => _selectedPortalType;
        set
        {
            SetProperty(ref _selectedPortalType, value);
            // ShowOnline is updated before SendInformation, so the check that follows already uses
            // the new type.
            this.ShowOnline = value.Equals(ArcGISOnlinePortalType);
            this.SendInformation();
        }
    }

    public bool ShowOnline
    {
        get => _showOnline;
        set => SetProperty(ref _showOnline, value);
    }

    public string PortalWebAdaptor
    {
        get => _portalWebAdaptor; 
        set 
        { 
            SetProperty(ref _portalWebAdaptor, value); 
            this.SendInformation();
        }
   
    }

    /// <summary>
    /// While the URL is empty only an invalid message without a registration is sent, with no
    /// error text, so the dialog drops an earlier portal; exceptions are logged, not thrown.
    /// </summary>
    private void SendInformation()
    {
        try
        {
            Error = string.Empty;
            if (string.IsNullOrEmpty(this.PortalUrl))
            {
                Messenger.Default.Send(new PortalSelectedMessage { Valid = false });
                return;
            }

            // ShowOnline picks the check, while the enum in the message comes from comparing
            // SelectedPortalType directly.
            if (ShowOnline)
            {
                this.ValidateArcGISOnlineInformation();
            }
            else
            {
                this.ValidateArcGISEnterpriseInformation();
            }



            // Valid reads Error as the check left it: empty means valid.
            var message = new PortalSelectedMessage
            {
                Valid = string.IsNullOrEmpty(Error),
                Registration = new gardaNix.PortalGenius.Database.Domain.PortalGeniusPortal
                {
                    PortalUrl = PortalUrl?.ToLowerInvariant(),
                    PortalWebAdaptor = PortalWebAdaptor,
                    ArcGISPortalType = this.SelectedPortalType.Equals(ArcGISOnlinePortalType)
                        ? ArcGISPortalType.ArcGISOnline
                        : ArcGISPortalType.ArcGISEnterprise
                }
            };

            Messenger.Default.Send(message);
        }
        catch (Exception e)
        {
           // When an exception is logged, no message is sent for this change, so the dialog keeps
           // the previous state.
           _log.Exception(e);
        }
       
    }

    private void ValidateArcGISEnterpriseInformation()
    {
        var valid = PortalUrl.IsValid(UrlType.PortalUrl);
        var url = $"https://{PortalUrl}/{this.PortalWebAdaptor}/sharing/rest";
        if (!valid || PortalUrl.Length < 2 || !Uri.IsWellFormedUriString(url, UriKind.Absolute) || !url.Contains("."))
        {
            Error = "portal url is invalid, minimal length is 2 and contains at least one '.'";
        }

    }

    private void ValidateArcGISOnlineInformation()
    {
        try
        {
            var valid = PortalUrl.IsValid(UrlType.PortalName);
            string url = "https://" + PortalUrl + ".maps.arcgis.com";
            if (!valid || PortalUrl.Length < 2 || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                this.Error = "portal name is invalid, minimal length is 2 and no special characters";

            }
        }
        catch (Exception e)
        {
           _log.Exception(e);
        }
    }

}
