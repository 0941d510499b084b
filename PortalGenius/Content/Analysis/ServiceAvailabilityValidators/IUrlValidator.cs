/*
 * Contract for deciding whether a service item, given its database record, counts as invalid.
 */
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators
{
    internal interface IUrlValidator
    {
        bool IsInValid(DatabaseItem service);
    }
}
