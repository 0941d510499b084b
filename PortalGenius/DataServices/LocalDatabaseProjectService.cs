/*
 * Reads and writes projects in the local database. It decides whether each project needs an
 * upgrade by comparing the project's stored product version with the current one from
 * IVersionService. Update, edit and delete clear tracked entities and reload the record with
 * LoadProject before changing it. A project's entity content is handled by a
 * LocalDatabaseEntitiesService created for that project id, which UpdateProject and DeleteProject
 * call before or after their own save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using gardaNix.Library;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.DataServices {
    public class LocalDatabaseProjectService : IProjectService
    {
        private readonly IPortalGeniusLocalDatabase _context;
        private readonly IVersionService _versionService;

        public LocalDatabaseProjectService(IPortalGeniusLocalDatabase database, IVersionService versionService)
        {
            _context = database;
            _versionService = versionService;
        }

        public IEnumerable<DatabaseProject> Projects
        {
            get
            {
            var projects = _context.Projects.Include(x => x.ArcGisPortal);
                projects.ForEach(x => {
                    // The version is parsed with System.Version. A stored "1.2.0" against a
                    // current 1.3 compares minor 2 below 3, so NeedsUpgrade is set. A string that
                    // is not a valid version makes the constructor throw.
                    x.NeedsUpgrade = new Version(x.PortalGeniusDesktopProductVersion) <
                                     _versionService.CurrentPortalGeniusDesktopProductVersion;
                });
            return projects;
            }
        }

        public void AddProject(DatabaseProject project) {
            project.PortalGeniusDesktopProductVersion = _versionService.CurrentPortalGeniusDesktopProductVersion.ToString();
            // The stored token is replaced with the result of EncryptedRefreshToken before the row
            // is added.
            project.RefreshToken = project.EncryptedRefreshToken();
            _context.Add(project);
            _context.Database.ExecuteSqlRaw("VACUUM");
            _context.SaveChanges();
        }

        public void UpdateProject(DatabaseProject project) {

            _context.ClearTrackedEntities();
            
            // Without Data nothing is saved at all, not even the token or the login time.
            if (project.Data is null) return;
            
            var record = LoadProject(project.Id);

            var dates = new List<DateTime> {record.OldestPortalGeniusEntityDateTime, project.Data.OldestDateTime};
            
            record.RefreshToken = project.EncryptedRefreshToken();
            // Keeps the later of the stored and incoming oldest times, so this method never moves
            // the value earlier.
            record.OldestPortalGeniusEntityDateTime = dates.Max();
            record.RefreshTokenDateTime = project.RefreshTokenDateTime;

            // mark project as being accessed and set the last login date
            record.LastLogin = DateTime.Now.AddMinutes(-15); 
            try {
                _context.Update(record);
                _context.SaveChanges();
            } catch (Exception e) {
                Console.WriteLine(e);
                throw;
            }

            // Entity content is rewritten only when Data reports a modification: all existing
            // content is deleted, then the whole Data set is added again.
            if (!project.Data.DataIsModified) return;

            var databaseEntitiesService = new LocalDatabaseEntitiesService(project.Id);
            databaseEntitiesService.DeleteContent();

            databaseEntitiesService.AddContent(project.Data);
        }

        public DatabaseProject LoadProject(int projectId) {
            // First throws if no project has this Id.
            return _context.Projects.Include(x => x.ArcGisPortal)
                                    .First(x => x.Id == projectId);
        }

        public void EditProject(DatabaseProject projectToEdit) {
            _context.ClearTrackedEntities();
            var project = LoadProject(projectToEdit.Id);
            // Only Name and AlwaysSyncOnOpenProject are taken from the argument.
            project.Name = projectToEdit.Name;
            project.AlwaysSyncOnOpenProject = projectToEdit.AlwaysSyncOnOpenProject;
            try {
                _context.Update(project);
                _context.SaveChanges();
            } catch (Exception e) {
                Console.WriteLine(e);
                throw;
            }

        }

        public void DeleteProject(DatabaseProject project) {
            
            _context.ClearTrackedEntities();
            project = LoadProject(project.Id);
            LocalDatabaseEntitiesService databaseEntitiesService = new LocalDatabaseEntitiesService(project.Id);
            // Entity content is removed before the project row itself.
            databaseEntitiesService.DeleteContent();
            _context.Database.ExecuteSqlRaw("VACUUM");

            try
            {
                _context.Remove(project);
                _context.SaveChanges();
            } catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public void DeleteDummyProject(DatabaseProject project)
        {
            // intentionally do nothing for a local database - we want to keep local for now
        }
    }
}
