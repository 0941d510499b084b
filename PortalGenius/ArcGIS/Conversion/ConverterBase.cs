/*
 * Provides the shared step that turns an ArcGIS entity into a new database entity. Convert copies
 * the common fields, then calls the subclass hook for type-specific fields, and returns the filled
 * entity.
 */
using System;
using System.Linq;
using log4net;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
    internal abstract class ConverterBase<T, U>
        where T : ArcGISEntity
        where U : DatabaseEntity, new() 
    {
        protected ConverterBase()
        {
            
        }

        protected abstract void ConvertSpecificPropertiesOfEntity(T arcGISEntity, U dbEntity);

        public U Convert(T arcGISEntity)
        {
            var dbEntity = new U();

            // Only the date part is kept, so a timestamp at 14:30 on some day is stored as
            // midnight of that day; the same applies to Modified below.
            dbEntity.Created = arcGISEntity.Created.TimeStampAsDateTime().Date;
            dbEntity.Modified = arcGISEntity.Modified.TimeStampAsDateTime().Date;
            dbEntity.EntityId = arcGISEntity.Id;
            dbEntity.Description = arcGISEntity.Description;
            dbEntity.Warnings = arcGISEntity.Errors.Select(x => new DatabaseEntityWarning { Message = x.ErrorMessage }).ToList();

            // The hook runs last, so a subclass can read or overwrite any of the common fields set
            // above.
            ConvertSpecificPropertiesOfEntity(arcGISEntity, dbEntity);
            
            return dbEntity;
        }
        
        protected readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
