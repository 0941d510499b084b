/*
 * Manages portal registrations in the local database through the shared IPortalGeniusLocalDatabase
 * context. The update, deregister and category methods clear tracked entities first and then
 * re-query, so they change a freshly loaded instance rather than the object the caller passed in.
 * Adding and removing run a raw VACUUM statement before SaveChanges. Deregistering hands project
 * deletion to a LocalDatabaseProjectService built on the same context. Save failures are logged
 * and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Microsoft.EntityFrameworkCore;
using gardaNix.Library;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.DataServices
{
    public class LocalDatabasePortalService : IPortalService
    {
        private readonly IPortalGeniusLocalDatabase _context;

        public LocalDatabasePortalService(IPortalGeniusLocalDatabase database)
        {
            _context = database;
        }

        public IEnumerable<PortalGeniusPortal> PortalRegistrations => _context.Portals;

        private ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public PortalGeniusPortal GetPortalByProjectID(int projectId)
        {
            // Returns the first portal that owns a project with this Id, or null when no portal
            // does.
            return this._context.Portals.FirstOrDefault(x => x.PortalGeniusProjects.Any(y => y.Id.Equals(projectId)));
        }

        public void UpdatePortal(PortalGeniusPortal updatedPortalGeniusPortal)
        {
            // Only Version is copied from the argument, so other changed fields on it are not
            // saved. First throws if no stored portal has the given Id.
            _context.ClearTrackedEntities();
            var portal = this._context.Portals.First(x => x.Id.Equals(updatedPortalGeniusPortal.Id));
            portal.Version = updatedPortalGeniusPortal.Version;
            try
            {
                _context.SaveChanges();
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                _log.Exception(e);
                throw;
            }
        }

        public void RegisterPortal(PortalGeniusPortal portalGeniusPortal)
        {
            _context.Add(portalGeniusPortal);
            _context.Database.ExecuteSqlRaw("VACUUM");
            try
            {
                _context.SaveChanges();
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                _log.Exception(e);
                throw;
            }
        }

        public void DeregisterPortal(PortalGeniusPortal portalGeniusPortal)
        {
            _context.ClearTrackedEntities();
            // The projects are included so that each one can be deleted with its content before
            // the portal row itself is removed.
            var portal = _context.Portals.Include("PortalGeniusProjects").FirstOrDefault(x => x.Id.Equals(portalGeniusPortal.Id));
            // This service shares the context, so its ClearTrackedEntities calls also clear what
            // this service is tracking.
            LocalDatabaseProjectService localProjectsService = new LocalDatabaseProjectService(_context, new Library.Services.VersionService());
            portal.PortalGeniusProjects.ForEach(x => { localProjectsService.DeleteProject(x);});
            // Tracking is cleared again after the project deletions and the portal is reloaded by
            // key, so Remove acts on a fresh instance and not on the one loaded with its projects.
            _context.ClearTrackedEntities();
            portal = _context.Portals.Find(portalGeniusPortal.Id);
            _context.Remove(portal);
            _context.Database.ExecuteSqlRaw("VACUUM");
            try
            {
                _context.SaveChanges();
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                _log.Exception(e);
                throw;
            }
        }

        public void UpdateCategories(PortalGeniusPortal portal, List<string> portalInformationCategories)
        {
            _context.ClearTrackedEntities();
            // The old categories are deleted and saved first. If the later save of the new ones
            // fails, the portal is left with no categories.
            var categories = _context.Categories.Where(x => x.PortalId == portal.Id);
            _context.Categories.RemoveRange(categories);
            try
            {
                _context.SaveChanges();
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                _log.Exception(e);
                throw;
            }

            _context.ClearTrackedEntities();
            // Each name becomes its own row, so an empty list leaves the portal with no
            // categories.
            portalInformationCategories.ForEach(x =>
            {
                _context.Categories.Add(new DatabaseCategory{Name =  x, PortalId = portal.Id});
            });

            _context.Database.ExecuteSqlRaw("VACUUM");

            try
            {
                _context.SaveChanges();
            } 
            catch (Exception e)
            {
                _log.Error(e.Message);
                _log.Exception(e);
                throw;
            }
        }
    }
}
