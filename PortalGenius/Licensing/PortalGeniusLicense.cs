/*
 * License data deserialized from JSON, plus derived checks: expiry by calendar date, a
 * type-dependent expiry warning, and SetStatus, which writes the analyzer status from these.
 */
using System;
using System.Reflection;
using log4net;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.Licensing;

public class PortalGeniusLicense
{
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// The nested license is created here, so SetStatus can still write to it when the JSON omits
    /// that property.
    /// </summary>
    public PortalGeniusLicense()
    {
        Type = LicenseType.Unknown;
        AnalyzerLicense = new PortalGeniusAnalyzerLicense();
    }

    public string CustomerName { get; set; }
    public string CustomerId { get; set; }
    public LicenseType Type { get; set; }
    public DateTime ExpirationDate { get; set; }
    [JsonIgnore]
    public bool IsNotExpired => (DateTime.Now.Date <= ExpirationDate.Date);

    [JsonIgnore]
    public bool IsExpiring
    {
        get
        {
            // TimeSpan.Days truncates toward zero, so 5.5 days left gives 5: a Licensed license is
            // expiring but a Trial is not; a few hours past expiry gives 0 and still counts.
            var to = ExpirationDate - DateTime.Now;
            if (to.Days < 0) return false;
            if ((Type == LicenseType.Trial) && (to.Days <= 3)) return true;
            if ((Type == LicenseType.Licensed) && (to.Days <= 31)) return true;

            return false;
        }
    }
    public PortalGeniusAnalyzerLicense AnalyzerLicense { get; set; }

    public bool OfflineUsage { get; set; }

    internal static PortalGeniusLicense FromJson(string jsonData)
    {
        if (!jsonData.IsValidJson<PortalGeniusLicense>()) return null;
        PortalGeniusLicense license;
        try
        {
            license = JsonConvert.DeserializeObject<PortalGeniusLicense>(jsonData);
        }
        catch (Exception e)
        {
            _log.Exception(e);
            license = null;
        }
        return license;
    }

    public void SetStatus()
    {
        // Expired licenses become Unavailable; an unexpired Trial drops to Limited with one
        // portal.
        AnalyzerLicense.Status = IsNotExpired ? LicenseStatus.Available : LicenseStatus.Unavailable;
        if ((Type == LicenseType.Trial) && IsNotExpired)
        {
            AnalyzerLicense.Status = LicenseStatus.Limited;
            AnalyzerLicense.NumberOfAllowedPortals = 1;
        }
    }
}
