/*
 * Address autocomplete box that swaps the built-in filtering for external searches. Each new
 * prefix becomes a query passed to the SearchAddress callback, which must be set before typing
 * starts. On drop-down close, the chosen item is remembered, reported through AddressSelected and
 * used for a follow-up search. Both remembered items are shared by all handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace PriroNia
{
    public class SearchAddressAutocompleteBox : AutoCompleteBox
    {
        private SearchAddressItem _lastSearchItem;
        private SearchAddressItem _selectedBoxItem;
        public Action<string> SearchAddress;
        public Action<SearchAddressItem> AddressSelected;
        private string _lastPrefix;

        public SearchAddressAutocompleteBox()
        {
            Populating += (sender, args) =>
            {
                string prefix = args.Parameter;
                
                // Repeats are ignored, including the empty prefix raised after a house-less
                // selection when the last prefix was already empty.
                if (prefix == _lastPrefix) 
                    return;
                _lastPrefix = prefix;

                // Cancel stops the control populating itself, leaving the items to whatever
                // SearchAddress produces.
                args.Cancel = true;

                string searchText;
                var selectedBoxItem = _selectedBoxItem;
           
                if ((selectedBoxItem == null) || (prefix.Length > 0))
                {
                    if (_lastSearchItem != null)
                    {
                        // When the prefix and the last item's text without house extend one
                        // another and the prefix has at least two commas, the last item's query is
                        // reused.
                        if ((_lastSearchItem.AutocompliteTextWithoutHouse.StartsWith(prefix) ||
                             (prefix.StartsWith(_lastSearchItem.AutocompliteTextWithoutHouse))) &&
                            (prefix.Count(x => x == ',') >= 2))
                        {
                            searchText = _lastSearchItem.SearchQuery;
                            SearchAddress(searchText);
                            return;
                        }
                    }

                    // Only text before the first comma is searched, with a wildcard: "Main St,
                    // Springfield" becomes "Main St*", "Main" becomes "Main*".
                    searchText = prefix.Contains(",") ? prefix.Substring(0, prefix.IndexOf(',')) + "*" : prefix + "*";
                }
                else
                {
                    searchText = selectedBoxItem.SearchQuery;
                }
                        
                SearchAddress(searchText);
            };

            DropDownClosing += (sender, e) =>
            {
                _selectedBoxItem = SelectionAdapter.SelectedItem as SearchAddressItem;
            };

            SelectionChanged += (sender, args) =>
            {
                FixScrollIssue(args);
            };

            DropDownClosed += (sender, args) =>
            {
                var selectedBoxItem = _selectedBoxItem;
                if (selectedBoxItem == null)
                    return;
                _lastSearchItem = selectedBoxItem;
                AddressSelected(_lastSearchItem);

                // Without a house, an empty-prefix Populating is raised so the handler above
                // searches the selection's SearchQuery.
                if (selectedBoxItem.House.Equals(string.Empty))
                {
                    PopulatingEventArgs e = new PopulatingEventArgs("", PopulatingEvent);
                    OnPopulating(e);
                    return;
                }

                SearchAddress(selectedBoxItem.SearchQueryWithHouse);
            };

            SetAutocompleteItemTemplate();
        }

        public void SetAutocompleteItemTemplate()
        {
        }

        /// <summary>
        /// Strings are precomputed before AutocompliteText is read, and AddressSelected fires, so
        /// it must already be assigned.
        /// </summary>
        public void SetInitialItem(SearchAddressItem item)
        {
            item.PreCalculateStrings();
            _lastSearchItem = item;
            _selectedBoxItem = item;
            SelectedItem = item;
            AddressSelected(item);
            Text = item.AutocompliteText;
        }

        public void ClearItem()
        {
            _lastSearchItem = null;
            _selectedBoxItem = null;
            SelectedItem = null;
            Text = "";
        }

        private void FixScrollIssue(RoutedEventArgs args)
        {
            var listBox = Template.FindName("Selector", this) as ListBox;
                
            if (listBox == null) 
                return;
            
            listBox.ScrollIntoView(listBox.SelectedItem);
            args.Handled = true;
        }
    }
}
