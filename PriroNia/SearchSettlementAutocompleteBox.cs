using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PriroNia
{
    /// <summary>
    /// Выпадающий список-автокомплит для поиска населенного пункта
    /// </summary>
    public class SearchSettlementAutocompleteBox : AutoCompleteBox
    {
        /// <summary>
        /// Последний найденный населенный пункт
        /// </summary>
        private SearchCityItem _lastSearchItem;

        /// <summary>
        /// Выбранный пользователем в выпадающем списке населенный пункт
        /// </summary>
        private SearchCityItem _selectedBoxItem;

        #region CallBack'и для использования на клиенте
        /// <summary>
        /// Действие при вводе строки для поиска НП
        /// </summary>
        public Action<string> SearchCity;
        /// <summary>
        /// Действие при выборе НП
        /// </summary>
        public Action<SearchCityItem> CitySelected;
        #endregion

        /// <summary>
        /// Инициализация экземпляра
        /// </summary>
        public SearchSettlementAutocompleteBox()
        {
            // DropDownClosing records the selection before DropDownClosed acts on it.
            Populating += SearchSettlementAutocompleteBox_Populating;
            DropDownClosing += SearchSettlementAutocompleteBox_DropDownClosing;
            SelectionChanged += SearchSettlementAutocompleteBox_SelectionChanged;
            DropDownClosed += SearchSettlementAutocompleteBox_DropDownClosed;
        }

        /// <summary>
        /// Очищает выбранный нами сами город перед началом очередного поиска
        /// </summary>
        public void ClearItem()
        {
            // Resetting both items stops the next Populating from treating the input as a
            // continuation of an earlier choice.
            _lastSearchItem = null;
            _selectedBoxItem = null;
            this.SelectedItem = null;
            this.Text = "";
        }

        /// <summary>
        /// Обработка выбора элемента в списке
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void SearchSettlementAutocompleteBox_DropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> args)
        {
            if (_selectedBoxItem == null)
                return;
            _lastSearchItem = _selectedBoxItem;
            // Both callbacks are invoked without a null check, so the client must set them first.
            CitySelected(_lastSearchItem);
            SearchCity(_selectedBoxItem.SearchQuery);
        }
        /// <summary>
        /// Обновить индекс выбранного в выпадающем списке города
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchSettlementAutocompleteBox_DropDownClosing(object sender, RoutedPropertyChangingEventArgs<bool> e)
        {
            // Null when nothing is highlighted or the item is not a SearchCityItem, and then
            // DropDownClosed does nothing.
            _selectedBoxItem = SelectionAdapter.SelectedItem as SearchCityItem;
        }

        /// <summary>
        /// Последнее значение для поиска, чтобы не повторять запрос с той же строкой
        /// </summary>
        private string _lastPrefix;
        /// <summary>
        /// Обработка события заполнения элементов в списке автокомплита
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void SearchSettlementAutocompleteBox_Populating(object sender, PopulatingEventArgs args)
        {
            string searchContext = args.Parameter;
            // For a repeated prefix the event is not cancelled, so the box filters its current
            // items itself.
            if (searchContext == _lastPrefix)
                return;
            _lastPrefix = searchContext;
            // Cancelling means items arrive later, so SetItemsSource or SetPopulateComplete must
            // call PopulateComplete.
            args.Cancel = true;

            var selectedBoxItem = _selectedBoxItem;
            string searchString = "";
            if (selectedBoxItem == null || searchContext.Length > 0)
            {
                // This is a continuation if one text is a prefix of the other and the input has at
                // least two commas. The last item's query is then reused.
                if (_lastSearchItem != null
                    && (_lastSearchItem.AutocompliteText.StartsWith(searchContext) || searchContext.StartsWith(_lastSearchItem.AutocompliteText))
                    && searchContext.Count(x => x == ',') >= 2)
                {
                    //пользователь продолжил ввод
                    searchString = _lastSearchItem.SearchQuery;
                }
                else
                {
                    // Only the text before the first comma is searched as a prefix. Both "Tver,
                    // region" and "Tver" become "Tver*".
                    searchString = searchContext.Contains(",") ? searchContext.Substring(0, searchContext.IndexOf(',')) + "*" : searchContext + "*";
                }
            }
            else
            {
                // With empty text and a chosen item, the search repeats the item's own query.
                searchString = selectedBoxItem.SearchQuery;
            }
            SearchCity(searchString);
        }

        /// <summary>
        /// Обработка смены выбранного элемента в списке
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void SearchSettlementAutocompleteBox_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            FixScrollIssue(args);
        }

        /// <summary>
        /// Прокрутить выпадающий список к выбранному элементу
        /// </summary>
        /// <param name="args"></param>
        private void FixScrollIssue(RoutedEventArgs args)
        {
            // The part is looked up by the name "Selector". If the template has no such ListBox,
            // nothing scrolls and the event stays unhandled.
            ListBox selector = Template.FindName("Selector", this) as ListBox;

            if (selector != null)
            {
                selector.ScrollIntoView(selector.SelectedItem);
                args.Handled = true;
            }
        }

        /// <summary>
        /// Заполнение элементов в списке
        /// </summary>
        /// <param name="source"></param>
        public void SetItemsSource(List<SearchCityItem> source)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until the UI thread has applied the items.
                Dispatcher.Invoke(() => SetItemsSource(source));
                return;
            }
            if (source != null)
            {
                // A single result that equals the current text is not offered again, and the list
                // is emptied.
                if (source.Count == 1 && Text == source[0].AutocompliteText)
                {
                    ItemsSource = null;
                }
                else
                {
                    // Resetting to null first makes even the same list instance refresh the bound
                    // items.
                    ItemsSource = null;
                    ItemsSource = source;
                }
            }
            // This runs for a null source too, so the cancelled populate always completes.
            PopulateComplete();
        }
        /// <summary>
        /// Сообщить, что элементы в списке заполнены
        /// </summary>
        public void SetPopulateComplete()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(PopulateComplete);
                return;
            }
            PopulateComplete();
        }
    }
}
