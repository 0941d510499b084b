/*
 * Abstract base that PortalGeniusItem and PortalGeniusGroup extend, holding identity, timestamps,
 * access, data, warnings and relationship lists. Every property carries CsvHelper's Ignore
 * attribute, so CsvHelper class mapping leaves these base members out of CSV reading and writing.
 * The constructor fills all four lists, so derived objects never start with a null list. The
 * obsolete Dependencies and References lists point to Relationships as their replacement.
 */
using System;
using System.Collections.Generic;
using CsvHelper.Configuration.Attributes;


namespace gardaNix.PortalGenius.Domain
{
    public abstract class PortalGeniusEntity
    {
        /// <summary>
        /// Relationships starts empty rather than null, which lets PortalGeniusItem.Simplify read
        /// Relationships.Count without a check.
        /// </summary>
        protected PortalGeniusEntity()
        {
            Warnings = new List<PortalGeniusEntityWarning>();
            Relationships = new List<PortalGeniusEntityRelationship>();
            Dependencies = new List<PortalGeniusEntityRelationship>();
            References = new List<PortalGeniusEntityRelationship>();
        }

         [Ignore] public List<PortalGeniusEntityRelationship> Relationships { get; set; }
        [Ignore] public string Id { get; set; }
        [Ignore] public string Title { get; set; }
        [Ignore] public DateTime Created { get; set; }
        [Ignore] public DateTime Modified { get; set; }
        [Ignore] public string Description { get; set; }
        [Ignore] public List<PortalGeniusEntityWarning> Warnings { get; set; }
        [Ignore] public PortalGeniusAccessType Access { get; set; }
        [Obsolete("gebruik  relationships")] [Ignore] public List<PortalGeniusEntityRelationship> Dependencies { get; set; }
        [Obsolete("gebruik  relationships")] [Ignore] public List<PortalGeniusEntityRelationship> References { get; set; }
        [Ignore] public PortalGeniusEntityType EntityType { get; set; }
        [Ignore] public string Data { get; set; }
        /// <summary>
        /// This flag and the two counts are stored values. Nothing here keeps them in step with the
        /// lists, so whoever fills the lists must set them too.
        /// </summary>
        [Ignore] public bool HasDependenciesOrReferences { get; set; }
        [Ignore] public int DependenciesCount { get; set; }
        [Ignore] public int ReferencesCount { get; set; }
    }
}
