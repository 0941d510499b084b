/*
 * Turns a PortalGeniusEntityRelationship into a short status message for display. Convert picks
 * the text from the relationship's Status and, for the two "could be missing" statuses, refines it
 * by the relationship's Type. ConvertBack returns DependencyProperty.UnsetValue, so the binding
 * works one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Converters
{
    internal class StatusToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PortalGeniusEntityRelationship relationship = value as PortalGeniusEntityRelationship;

            // Any value that is not a relationship, null included, yields an empty string rather
            // than null, so the bound text shows nothing.
            if (relationship == null)
            {
                return string.Empty;
            }

            switch (relationship.Status)
            {
                // Web maps and web scenes get their own wording; every other item type falls
                // through to the generic text.
                case PortalGeniusRelationshipStatus.DependencyCouldBeMissing:
                    if (relationship.Type == PortalGeniusItemType.WebMap)
                    {
                        return "webmap has maybe an issue with a dependency";
                    }
                    else if (relationship.Type == PortalGeniusItemType.WebScene)
                    {
                        return "webscene has maybe an issue with a dependency";
                    }
                    return "dependency could be missing or is external item";

                case PortalGeniusRelationshipStatus.ReferenceCouldBeMissing:
                    if (relationship.Type == PortalGeniusItemType.WebMap)
                    {
                        return "webmap has maybe an issue with a reference";
                    }
                    else if (relationship.Type == PortalGeniusItemType.WebScene)
                    {
                        return "webscene has maybe an issue with a reference";
                    }

                    return "reference could be missing or is external item";
                case PortalGeniusRelationshipStatus.ServiceBroken:

                    return "service does not respond properly";

                // Any status without a case here also yields an empty string.
                default: return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
