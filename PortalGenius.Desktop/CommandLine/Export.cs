/*
 * Command-line verb "export" writes one project's ArcGIS raw data to
 * Documents/PortalGenius/<project id>. Execute takes the project id from the first positional
 * argument and prepares that folder. It then reads the project through an ArcGISDataReader built
 * on the resolved IPortalDataService and waits for ArcGISDataExporter to write it. The method
 * returns 1 when the write finishes, and 0 if the id is not positive or a folder operation throws.
 */
using System;
using System.IO;
using log4net;
using CommandLine;
using MvvmCross;
using gardaNix.PortalGenius.ArcGIS.Database;
using gardaNix.PortalGenius.ArcGIS.Export;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;
using System.Reflection;

namespace gardaNix.PortalGenius.Desktop.CommandLine;

[Verb("export",false)]
internal class Export
{
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Value(0)]
        public int ProjectId { get; set; }

        public int Execute()
    {
        // A zero or negative id returns 0 before any data service or disk access happens.
        if (this.ProjectId <1)
            return 0;

        var dataService = Mvx.IoCProvider.Resolve<IPortalDataService>();

        var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        var appPath = "PortalGenius";

        var destinationFolder = Path.Combine(documentsPath, appPath, this.ProjectId.ToString());

        // An existing folder is deleted together with its contents, and a missing one is created;
        // either exception is logged and gives 0.
        if (Directory.Exists(destinationFolder))
        {
            try
            {
                Directory.Delete(destinationFolder, true);
            }
            catch (Exception e)
            {
                _log.Error(e);
                return 0;
            }
        }
        else
        {
            try
            {
                Directory.CreateDirectory(destinationFolder);
            }
            catch (Exception e)
            {
                _log.Error(e);
                return 0;
            }
        }

        var reader = new ArcGISDataReader(dataService, ProjectId);

        ArcGISRawData projectData = reader.GetDataAsRawData();

        var esriExporter = new ArcGISDataExporter();

        // Wait blocks until the asynchronous write ends, so a failure there surfaces as an
        // AggregateException rather than a 0 return.
        esriExporter.WriteRawData(destinationFolder, projectData).Wait();

        return 1;
    }
}
