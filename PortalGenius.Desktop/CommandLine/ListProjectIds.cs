/*
 * Command-line verb "listprojectids" writes every project in the local database to
 * Documents/PortalGenius/projects.txt. Each project becomes one "id - name" line. The folder is
 * created if it is missing, and an existing file is deleted before the query runs. Each
 * file-system step logs its exception and returns 0, and 1 means the file was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using CommandLine;
using MvvmCross;
using gardaNix.PortalGenius.Database;

namespace gardaNix.PortalGenius.Desktop.CommandLine;

[Verb("listprojectids", false)]
internal class ListProjectIds
{
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public int Execute()
    {
        var database = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();

        string appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PortalGenius");

        if (!Directory.Exists(appDataPath))
        {
            try
            {
                Directory.CreateDirectory(appDataPath);
            }
            catch (Exception x)
            {
                _log.Error(x);
                return 0;
            }
        }

        var file = Path.Combine(appDataPath, "projects.txt");

        if (File.Exists(file))
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception x)
            {
                _log.Error(x);
                return 0;
            }
        }

        // Only Id and Name are projected, so the whole project entity is never needed.
        var projects = database.Projects.AsQueryable().Select(x => new { Id = x.Id, Title = x.Name });

        var text = new StringBuilder();

        // For example, a project with Id 7 and Name "Harbour" gives the line "7 - Harbour"; an
        // empty database writes an empty file.
        projects.ForEach(x => text.AppendLine($"{x.Id} - {x.Title}"));

        try
        {
            File.WriteAllText(file, text.ToString());
        }
        catch (Exception e)
        {
            _log.Error(e);
            return 0;
        }

        return 1;
    }
}
