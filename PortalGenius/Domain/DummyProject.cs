/*
 * Holds a project's name, project type, portal type and dummy-data directory.
 * ToPortalGeniusProject turns it into a PortalGeniusProject flagged IsDummy. Passing true to
 * Obsolete makes any use of the class a compile error.
 */
using System;
using System.ComponentModel.DataAnnotations;
using gardaNix.PortalGenius.Domain.ArcGIS;


namespace gardaNix.PortalGenius.Domain
{
    [Obsolete("is nog niet in gebruik", true)]
    public class DummyProject
    {
        [Key] public int Id { get; set; }
        [Required, MaxLength(256)] public string Name { get; set; }

        [Required]
        public PortalGeniusProjectType ProjectType { get; set; }

        [Required]
        public ArcGISPortalType PortalType { get; set; }

        public string DummyDataDirectory { get; set; }

        /// <summary>
        /// Only Name and ProjectType are copied; PortalType and DummyDataDirectory are not set on
        /// the result.
        /// </summary>
        public PortalGeniusProject ToPortalGeniusProject()
        {
            return new PortalGeniusProject
            {
                Name = this.Name,
                ProjectType = this.ProjectType,
                IsDummy = true
            };
        }
    }
}
