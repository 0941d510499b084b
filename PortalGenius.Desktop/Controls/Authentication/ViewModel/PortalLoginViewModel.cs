/*
 * Tracks the selected portal, decides which login tab is visible, and broadcasts each portal
 * change so the authentication view models reset and adopt it.
 */
using System.Net;
using GalaSoft.MvvmLight.Messaging;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.Messages;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

internal class PortalLoginViewModel : MvxViewModel
{
    private readonly WebProxy _proxy;
    private PortalGeniusPortal _portalGeniusPortal;
    private bool _showBasicAuthenticationTab;
    private bool _showOAuth2Tab;

    public PortalLoginViewModel(WebProxy proxy = null)
    {
        // The property setter runs here before _proxy is assigned, so the first tab choice and
        // message are computed as if no proxy existed.
        PortalGeniusPortal = new PortalGeniusPortal();

        _proxy = proxy;
    }

    public bool ShowOAuth2Tab
    {
        get => _showOAuth2Tab;
        set => SetProperty(ref _showOAuth2Tab, value);
    }

    public bool ShowBasicAuthenticationTab
    {
        get => _showBasicAuthenticationTab;
        set => SetProperty(ref _showBasicAuthenticationTab, value);
    }

    public PortalGeniusPortal PortalGeniusPortal
    {
        get => _portalGeniusPortal;
        set
        {
            SetProperty(ref _portalGeniusPortal, value);

            // ArcGIS Online shows OAuth2 without a proxy and basic authentication with one,
            // matching AuthenticationInformation.Method. Enterprise always shows basic
            // authentication, and other portal types leave both flags unchanged.
            switch (PortalGeniusPortal.ArcGISPortalType)
            {
                case ArcGISPortalType.ArcGISOnline:
                    
                    if (_proxy == null)
                    {
                        ShowBasicAuthenticationTab = false;
                        ShowOAuth2Tab = true;
                    }
                    else
                    {
                        ShowBasicAuthenticationTab = true;
                        ShowOAuth2Tab = false;
                    }
                    break;
                case ArcGISPortalType.ArcGISEnterprise:
                    ShowBasicAuthenticationTab = true;
                    ShowOAuth2Tab = false;
                    break;
            }

            // The message is sent even when SetProperty saw an unchanged value, so every
            // assignment resets the login forms.
            Messenger.Default.Send(new PortalInformationMessage(value));
        }
    }
}
