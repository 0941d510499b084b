/*
 * Backs the proxy settings screen. The public constructor loads the stored proxy use, address,
 * port and bypass list into bindable properties. Every change to address, port or proxy use
 * re-runs validation, and the save command stays disabled while an error message is set. Saving
 * writes all four settings back, then rebuilds the shared proxy information from the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using gardaNix.Library;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Desktop.Controls.Settings.ViewModel;

internal class SettingsViewModel : MvxViewModel
{
	private string? _address;
	private int _port;
	private bool _useProxy;
	private readonly ISettingsService _settings;
	private string? _errorMessage;
	private ObservableCollection<ProxyBypassAddress> _addresses;

	/// <summary>
	/// The chained constructor only stores the settings service. The command must exist before
	/// SetSettings, because each property setter calls RaiseCanExecuteChanged on it.
	/// </summary>
	public SettingsViewModel(IPortalGeniusLocalDatabase database)
		: this(new LocalDatabaseSettingsService(database))
	{
		SaveProxyInformationCommand = new MvxCommand(SaveProxyInformation, CanSaveProxyInformation);

		SetSettings();

		// SetSettings assigns Addresses only when a bypass list is stored, so an empty collection
		// is supplied here otherwise.
		Addresses ??= new ObservableCollection<ProxyBypassAddress>();
	}

	private bool CanSaveProxyInformation()
	{
		return string.IsNullOrEmpty(ErrorMessage);
	}

	/// <summary>
	/// Creates no command and loads no settings; only the public constructor does both.
	/// </summary>
	internal SettingsViewModel(ISettingsService settingsService)
	{
		_settings = settingsService;
	}

	/// <summary>
	/// Port and Address are first reset to defaults. When proxy use is stored as false, the method
	/// returns early, so the stored port, address and bypass list are not loaded.
	/// </summary>
	private void SetSettings()
	{
		Port = 1;
		Address = null!;

		DatabaseSetting useProxySetting = _settings.GetSetting(SettingNames.ProxyUse);
		if (useProxySetting.Value != null)
		{
			// bool.Parse accepts only "True" or "False" (any case); any other stored text throws.
			UseProxy = bool.Parse(useProxySetting.Value);
			if (!UseProxy)
			{
				// switched off, leave default setting
				return;
			}
		}

		DatabaseSetting portSetting = _settings.GetSetting(SettingNames.ProxyPort);
		if (portSetting.Value != null)
		{
			Port = int.Parse(portSetting.Value);
		}

		DatabaseSetting addressSetting = _settings.GetSetting(SettingNames.ProxyAddress);
		if (addressSetting.Value != null)
		{
			Address = addressSetting.Value;
		}

		DatabaseSetting exceptAddressesSetting = _settings.GetSetting(SettingNames.ExceptAddresses);
		if (exceptAddressesSetting.Value != null)
		{
			// Split keeps empty pieces, so "a;;b" gives three entries, one of them empty;
			// CheckAddresses drops blanks again on save.
			List<string> names = exceptAddressesSetting.Value.Split(";").ToList();

			List<ProxyBypassAddress> exceptAddresses = new List<ProxyBypassAddress>();

			names.ForEach(x => exceptAddresses.Add(new ProxyBypassAddress() { Address = x }));

			Addresses = new ObservableCollection<ProxyBypassAddress>(exceptAddresses);
		}
	}

	private void SaveProxyInformation()
	{
		// All four values are written before SetProxyInformation runs, because that helper reads
		// them back from the database.
		_settings.SaveSettings(new DatabaseSetting() { Name = SettingNames.ProxyAddress, Value = Address });
		_settings.SaveSettings(new DatabaseSetting() { Name = SettingNames.ProxyUse, Value = UseProxy.ToString() });
		_settings.SaveSettings(new DatabaseSetting() { Name = SettingNames.ProxyPort, Value = Port.ToString() });

		string bypassLocalAddresses = CheckAddresses();
		_settings.SaveSettings(new DatabaseSetting() { Name = SettingNames.ExceptAddresses, Value = bypassLocalAddresses });

		ProxyInformationHelper.SetProxyInformation();
	}

	/// <summary>
	/// Drops blank entries, trims the rest and joins them with ";". For example, [" a ", "", "b"]
	/// becomes "a;b", and an empty list becomes "".
	/// </summary>
	private string CheckAddresses()
	{
		var filtered = Addresses.Where(x => !string.IsNullOrWhiteSpace(x.Address));

		return string.Join(";", filtered.Select(x => x.Address!.Trim()));
	}

	/// <summary>
	/// This setter raises no change notification, unlike the other properties.
	/// </summary>
	public ObservableCollection<ProxyBypassAddress> Addresses
	{
		get => _addresses;
		set => _addresses = value;
	}

	public string? Address
	{
		get => _address;
		set
		{
			SetProperty(ref _address, value);
			ValidateProxyInformation();
			SaveProxyInformationCommand.RaiseCanExecuteChanged();
		}
	}

	public int Port
	{
		get => _port;
		set
		{
			SetProperty(ref _port, value);
			ValidateProxyInformation();
			SaveProxyInformationCommand.RaiseCanExecuteChanged();
		}
	}

	public string? ErrorMessage
	{
		get => _errorMessage;
		set => SetProperty(ref _errorMessage, value);
	}

	public bool UseProxy
	{
		get => _useProxy;
		set
		{
			SetProperty(ref _useProxy, value);
			ValidateProxyInformation();
			SaveProxyInformationCommand.RaiseCanExecuteChanged();
		}
	}

	private void ValidateProxyInformation()
	{
		if (!UseProxy)
		{
			ErrorMessage = null;
			return;
		}
		if (Address == null)
		{
			ErrorMessage = $"address not set";
			return;
		}
		if (!Uri.TryCreate(Address, UriKind.Absolute, out Uri? website))
		{
			ErrorMessage = $"invalid address";
			return;
		}
		// A written scheme must be http; an address written without "://" is given http when the
		// proxy address is built.
		if (Address.Contains("://") && !website.Scheme.Equals(Uri.UriSchemeHttp))
		{
			ErrorMessage = $"only http allowed";
			return;
		}

		// The address and port are combined here, and the result must be an absolute URI.
		Uri uri = UriHelper.CreateFromAddressAndPort(Address!, Port);

		ErrorMessage = uri.IsAbsoluteUri ? null : "proxy url not correct";
	}

	public MvxCommand SaveProxyInformationCommand { get; }
}
