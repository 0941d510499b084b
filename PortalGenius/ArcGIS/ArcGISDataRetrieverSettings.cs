/*
 * Options for one data retrieval run: the project, whether to load from the portal (FirstTimeLoad,
 * or RefreshData, which the retriever turns into a first load), and sync dates. ToString writes
 * one option per line for debug logging.
 */
using System;
using System.Text;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS
{
  public class ArcGISDataRetrieverSettings
  {
    /// <summary>
    /// New settings default to a first load, so the retriever queries the portal unless the caller
    /// clears FirstTimeLoad.
    /// </summary>
    public ArcGISDataRetrieverSettings()
    {
      FirstTimeLoad = true;
      OldestPortalGeniusEntityDateTime = PortalGeniusProject.DefaultLoginDate;
    }

    public int ProjectId { get; set; }

    public bool FirstTimeLoad { get; set; }

    public DateTime OldestPortalGeniusEntityDateTime { get; set; }

    public DateTime LastTimeSyncDate { get; set; }

    public bool RefreshData { get; set; }


    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine($"projectid: {ProjectId}");
      sb.AppendLine($"first time load: {FirstTimeLoad}");
      sb.AppendLine($"oldest portal entity datetime: {OldestPortalGeniusEntityDateTime}");
      sb.AppendLine($"last time synced: {LastTimeSyncDate}");
      sb.AppendLine($"refresh data: {RefreshData}");
      return sb.ToString();
    }
  }
}
