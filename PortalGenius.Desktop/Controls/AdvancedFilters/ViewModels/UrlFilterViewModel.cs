/*
 * Filters the items grid by a search text matched against service URLs, relationship URLs or
 * basemap titles, either as plain text or as a regular expression. Changing SearchText or UseRegex
 * immediately sends an Add message when the text is long enough. Otherwise it sends a Delete. The
 * predicate in that message reads SearchText and UseRegex on every call rather than values
 * captured when the message was sent. The clear command and any RemoveAllFiltersMessage both reset
 * the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.Messages;
using gardaNix.PortalGenius.Desktop.Messages;

using GalaSoft.MvvmLight.Messaging;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels
{
    public class UrlFilterViewModel : MvxViewModel
    {
        /// <summary>
        /// Texts shorter than this never filter: "abc" sends a Delete, while "abcd" sends an Add.
        /// </summary>
        private const int MINIMUMLENGTH = 4;
        private string _searchText;
        private string _regexTooltip;
        private bool _useRegex;

        public UrlFilterViewModel()
        {
            Messenger.Default.Register<RemoveAllFiltersMessage>(this, RemoveAllFilters);
            
            ClearFilterCommand = new MvxCommand(ClearFilter, CanClearFilter);
        }

        public MvxCommand ClearFilterCommand { get; }

        public bool UseRegex
        {
            get => _useRegex;
            set
            {
                SetProperty(ref _useRegex, value);
                // Toggling the mode re-runs the search so the grid is re-filtered under the new
                // mode with the current text.
                RegexTooltip = value ? "use the text in the search text box as regular expression" : "search for the text";
                Search(SearchText);    
            } 
        }

        public string RegexTooltip
        {
            get => _regexTooltip;
            set => SetProperty(ref _regexTooltip, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // The stored text keeps an empty string, but the search receives null, which leads
                // to a Delete.
                if (string.IsNullOrEmpty(value))
                    value = null;
                Search(value);        
            } 
        }

        private void Search(string searchText)
        {
            // The command's enabled state is refreshed on each search, since it depends on the
            // text length.
            ClearFilterCommand.RaiseCanExecuteChanged();
            SendFilterMessage(searchText, UseRegex);
        }

        private bool CanClearFilter()
        {
            if (string.IsNullOrEmpty(SearchText))
                return false;

            // Matches the length rule in SendFilterMessage, so clearing is offered only while a
            // filter can be active.
            return SearchText.Length >= MINIMUMLENGTH;
        }

        private void ClearFilter()
        {
            // Goes through the setter, so the text box empties and a search with null runs before
            // the explicit Delete below.
            SearchText = null;
            SendDeleteFilterMessage();
        }

        private void RemoveAllFilters(RemoveAllFiltersMessage obj) => ClearFilter();

        private void SendDeleteFilterMessage()
        {
            var advancedFilterMessage = new AdvancedFilterMessage
            {
                Filter = AdvancedFilterType.FilterServiceUrl,
                Value = null,

                PortalItemFilterPredicate = null,
                Mode = AdvancedFilterMode.Delete
            };
            // URL filtering applies to the items grid only.
            advancedFilterMessage.FilterList.Add(GridType.Items);

            Messenger.Default.Send(advancedFilterMessage);
        }

        private void SendFilterMessage(string searchText, bool useSearchTextAsRegularExpression)
        {
            // A null or short text falls through to a Delete, removing any earlier URL filter.
            if (searchText != null && searchText.Length >= MINIMUMLENGTH)
            {
                // Exactly one of RegularExpression and Value carries the text, and the other is an
                // empty string; which one depends on the regex flag.
                var advancedFilterMessage = new AdvancedFilterMessage
                {
                    Filter = AdvancedFilterType.FilterServiceUrl,
                    RegularExpression = useSearchTextAsRegularExpression ? searchText : string.Empty,
                    Value = useSearchTextAsRegularExpression ? string.Empty : searchText,

                    PortalItemFilterPredicate = CreateFilterPredicate,
                    
                    Mode = AdvancedFilterMode.Add
                };
                advancedFilterMessage.FilterList.Add(GridType.Items);

                Messenger.Default.Send(advancedFilterMessage);

                return;
            }

            SendDeleteFilterMessage();
        }

        private bool CreateFilterPredicate(object item)
        {
            var simplifiedItem = (PortalGenius.Domain.PortalGeniusItemSimplified)item;
            
            // Service and image layers with dependencies or references are matched on their
            // relationship URLs and basemap titles instead of on their ServiceUrl.
            var types = new List<PortalGenius.Domain.PortalGeniusItemType> { PortalGenius.Domain.PortalGeniusItemType.GeoServiceLayer, PortalGenius.Domain.PortalGeniusItemType.ImageServiceLayer };
            if (types.Contains(simplifiedItem.Type) && simplifiedItem.HasDependenciesOrReferences)
            {
                // Split with no options keeps empty segments; a non-empty search text simply fails
                // to match those segments.
                var relationshipUrls = simplifiedItem.RelationshipUrls.Split("|", StringSplitOptions.None);
                if (UseRegex ?
                    relationshipUrls.Any(y => y.ContainsWithRegex(SearchText)) :
                    relationshipUrls.Any(y => y.Contains(SearchText, CompareOptions.IgnoreCase)))
                    return true;

                // Basemap titles are checked only when no relationship URL matched, and their
                // result is returned without falling back to ServiceUrl.
                var basemapTitles = simplifiedItem.BasemapTitles.Split("|", StringSplitOptions.RemoveEmptyEntries);
                return UseRegex ?
                    basemapTitles.Any(y => y.ContainsWithRegex(SearchText)) :
                    basemapTitles.Any(y => y.Contains(SearchText, CompareOptions.IgnoreCase));
            }

            // Other items are matched on the ServiceUrl's original string. Items without a
            // ServiceUrl fail.
            if (simplifiedItem.ServiceUrl != null)
            {
                return UseRegex ?
                    simplifiedItem.ServiceUrl.OriginalString.ContainsWithRegex(SearchText) :
                    simplifiedItem.ServiceUrl.OriginalString.Contains(SearchText, CompareOptions.IgnoreCase);
            }

            return false;
        }
    }
}
