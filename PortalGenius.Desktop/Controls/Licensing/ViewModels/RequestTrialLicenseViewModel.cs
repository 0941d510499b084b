/*
 * Backs the trial request dialog, where the user enters an email and an organisation. The request
 * command becomes available only once both values are longer than five characters. Running it
 * posts the two values as JSON to a webhook through PortalGeniusRestClient and reports success or
 * failure in ResultText.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using RestSharp;
using Newtonsoft.Json;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.ViewModels
{
    class RequestTrialLicenseViewModel : MvxViewModel, IModalDialogViewModel, INotifyPropertyChanged
    {
        private string _organisation;
        private string _email;
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public bool? DialogResult { get; }
        public IMvxCommand RequestLicenseCommand { get; }
    
        private string _resulttext;
        public string ResultText { get => _resulttext; set => SetProperty(ref _resulttext, value); }
        /// <summary>
        /// Each change re-evaluates the command's availability, so the button updates as the user
        /// types.
        /// </summary>
        public string Email { get => _email; set { SetProperty(ref _email, value); RequestLicenseCommand.RaiseCanExecuteChanged(); } }
        public string Organisation { get => _organisation; set { SetProperty(ref _organisation, value); RequestLicenseCommand.RaiseCanExecuteChanged(); } }

        public RequestTrialLicenseViewModel()
        {
            // The command must exist before the Email and Organisation setters run below, because
            // each setter calls RaiseCanExecuteChanged on it.
            RequestLicenseCommand = new MvxCommand(RequestLicense, CanRequestLicense);
            Email = null;
            Organisation = null;
            ResultText = null;
        }

        /// <summary>
        /// Both fields need at least six characters, so "abcdef" (6) passes and "abcde" (5) does
        /// not. The null checks come first so that Length is never read on null.
        /// </summary>
        private bool CanRequestLicense() => !(string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Organisation) || Email.Length <= 5 || Organisation.Length <= 5);

        private void RequestLicense()
        {
            var requestString = JsonConvert.SerializeObject(new LicenseRequest { Email = Email, Organisation = Organisation });

            var restClient = new PortalGeniusRestClient(serviceUri: new Uri("https://hook.integromat.com")); 

            var request = new RestRequest("YOUR_WEBHOOK_ID");
            request.AddHeader("Content-Type", "application/json");
            // The serialised JSON is sent as the raw request body.
            request.AddParameter("application/json", requestString, ParameterType.RequestBody);

            try
            {
                // Only an exception counts as a failure. The value Post returns is not inspected,
                // so any call that completes without throwing shows the success text.
                restClient.Post(request);
                ResultText = "you will receive an email with more information regarding your request";
            }
            catch (Exception ex)
            {
                _log.Error("problem requesting trial license");
                _log.Error(ex);
                ResultText = "problem requesting trial license";
            }
        }

    }
}
