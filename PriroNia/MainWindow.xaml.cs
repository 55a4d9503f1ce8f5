/*
 * Drives a map window that lets the user build a route by double-clicking points and look up
 * addresses and cities, all through one HTTP service whose base URL comes from app settings. A
 * session id is fetched once in the constructor and is then put into the tile URL, the
 * road-variants query and the body of each route, address and city request. The route parameter
 * combo boxes are filled from the server's road variants when the window loads. A route is
 * recalculated after each added point on a background task, and a counter drops results that came
 * back after a newer request or a clear. Address and city searches run on thread-pool tasks and
 * send their list and map updates back to the UI thread through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PriroNia.Properties;
using MapControl;
using Newtonsoft.Json;

namespace PriroNia
{
    public partial class MainWindow
    {
        /// <summary>
        /// Идентификатор сессии доступа к REST API
        /// </summary>
        private readonly string _sessionId;

        /// <summary>
        /// Контрол для отображения маркера с адресом
        /// </summary>
        private readonly Pushpin _showPointPushpin = new Pushpin();

        /// <summary>
        /// Менеджер, отвечающий за отрисовку результата расчета маршрута
        /// </summary>
        private readonly RoutesVisualManager _routesVisualManager;

        /// <summary>
        /// Менеджер, отвечающий за точки, заданные пользователем
        /// </summary>
        private readonly RequestedRoutePointsManager _requestedRoutePointsManager;

        /// <summary>
        /// Номер последнего запроса на расчет маршрута
        /// </summary>
        private int _routeRequestNumber;

        /// <summary>
        /// Fetches the session id synchronously before the window is shown, because the Loaded
        /// handler needs it for the tile URL and for the road-variants request.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            _sessionId = GetSessionId();

            // Both managers draw on the same map control: one holds the computed route lines and
            // the other holds the user's requested points.
            _routesVisualManager = new RoutesVisualManager(MapControl);
            _requestedRoutePointsManager = new RequestedRoutePointsManager(MapControl);
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Sets the starting view of the map: its center coordinates and a zoom level of 11.
            MapControl.Center = new Location(59.94077, 30.313238);
            MapControl.ZoomLevel = 11;
            MapControl.Focusable = true;

            // Добавляем на карту тайловую подложку с подключением к сервису карт
            var tileLayer = new TileLayer();
            // The {z}/{x}/{y} placeholders are left in the format string for the tile layer to
            // fill in for each tile, and the session id is added as the sid query parameter.
            tileLayer.TileSource = new TileSource { UriFormat = ConfigurationManager.AppSettings["ObdaviaUrl"] + "api/tile/{z}/{x}/{y}?sid=" + _sessionId };
            MapControl.TileLayers.Add(tileLayer);

            // Single clicks are ignored. ClickCount is 2 only on the second press of a
            // double-click, so each double-click adds exactly one point.
            MapControl.MouseLeftButtonDown += (o, args) =>
            {
                // Задаем точку маршрута двойным кликом
                if (args.ClickCount == 2)
                {
                    // Converts the mouse position, in viewport pixels, into a geographic location
                    // before handing it to the points manager.
                    var clickedLocation = MapControl.ViewportPointToLocation(args.GetPosition(MapControl));

                    _requestedRoutePointsManager.AddPoint(clickedLocation);

                    // Recalculates the whole route from every stored point, not just the new one.
                    // This call returns at once and the result arrives later.
                    CalculateRoute();
                }
            };

            MapControl.MouseMove += (o, args) =>
            {
                var location = MapControl.ViewportPointToLocation(args.GetPosition(MapControl));
                // Shows longitude first and latitude second, each with eight decimals. The
                // invariant culture makes the decimal separator a dot whatever the system locale
                // is.
                CoordinatesStatus.Text = string.Format(CultureInfo.InvariantCulture, "{0:f8}, {1:f8}", location.Longitude, location.Latitude);
            };

            InfoStatus.Text = "Двойной клик - поставить точку маршрута";

            // A picked suggestion starts a search only when it includes a house number; picks
            // without a house number do nothing here.
            SearchAddressBox.AddressSelected += item =>
            {
                if (string.IsNullOrEmpty(item.House))
                    return;

                // The map center is read here on the UI thread because the worker task that runs
                // the search cannot touch the map control; the search uses it as the reference
                // point.
                var mapCenterLat = MapControl.Center.Latitude;
                var mapCenterLon = MapControl.Center.Longitude;

                Task.Run(() => SearchAddress(item.SearchQueryWithHouse, mapCenterLat, mapCenterLon));
            };
            // Raised with the raw text typed into the address box. It goes through the same
            // background search as a picked suggestion, with the same map center captured first.
            SearchAddressBox.SearchAddress += s =>
            {
                var mapCenterLat = MapControl.Center.Latitude;
                var mapCenterLon = MapControl.Center.Longitude;

                Task.Run(() => SearchAddress(s, mapCenterLat, mapCenterLon));
            };

            // City picks and typed city text follow the same pattern: capture the map center on
            // the UI thread, then search on a pool task.
            SearchCityBox.CitySelected += item =>
            {
                var mapCenterLat = MapControl.Center.Latitude;
                var mapCenterLon = MapControl.Center.Longitude;

                Task.Run(() => SearchCity(item.SearchQueryWithHouse, mapCenterLat, mapCenterLon));
            };
            SearchCityBox.SearchCity += s =>
            {
                var mapCenterLat = MapControl.Center.Latitude;
                var mapCenterLon = MapControl.Center.Longitude;

                Task.Run(() => SearchCity(s, mapCenterLat, mapCenterLon));
            };

            // Runs last, after all handlers are attached. If the server cannot be reached it
            // closes the window.
            FillRoadVariants();
        }

        /// <summary>
        /// Метод получения идентификатора сессии доступа к REST API
        /// </summary>
        private string GetSessionId()
        {
            // Any failure here, such as a network error or an HTTP error status, becomes a null
            // session id.
            try
            {
                var urlNewSession = ConfigurationManager.AppSettings["ObdaviaUrl"] + "api/new_session";
                var newSessionRequest = (HttpWebRequest)WebRequest.Create(urlNewSession);

                newSessionRequest.Method = "GET";

                // The whole response body is taken as the session id with no parsing. Later
                // requests turn it into a uint for their JSON bodies and paste it as-is into URLs.
                var newSessionResponse = (HttpWebResponse)newSessionRequest.GetResponse();
                using (var reader = new StreamReader(newSessionResponse.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                // Сервер недоступен: FillRoadVariants сообщит об этом и закроет окно
                return null;
            }
        }

        /// <summary>
        /// Заполняет контролы значениями из доступных на сервере
        /// </summary>
        private void FillRoadVariants()
        {
            // A null here means the request or the JSON deserialization failed, since
            // GetRoadVariants turns every exception into null.
            var roadVariants = GetRoadVariants();

            if (roadVariants == null)
            {
                MessageBox.Show("Can not get road variants");
                Close();
                return;
            }

            // Each item shows the server value divided by ten, formatted with the current culture,
            // while Value keeps the raw integer that is sent back in route requests. For example,
            // 25 is shown as 2.5 and sent as 25.
            foreach (var value in roadVariants.AvailableWidth)
                WidthChoise.Items.Add(new ComboboxItem { Text = (value / 10.0).ToString(), Value = value });
            WidthChoise.SelectedIndex = 0;

            foreach (var value in roadVariants.AvailableHeight)
                HeightChoise.Items.Add(new ComboboxItem { Text = (value / 10.0).ToString(), Value = value });
            HeightChoise.SelectedIndex = 0;

            foreach (var value in roadVariants.AvailableWeight)
                WeightChoise.Items.Add(new ComboboxItem { Text = (value / 10.0).ToString(), Value = value });
            WeightChoise.SelectedIndex = 0;

            foreach (var value in roadVariants.AvailableCargo)
                CargoChoise.Items.Add(new ComboboxItem { Text = (value / 10.0).ToString(), Value = value });
            CargoChoise.SelectedIndex = 0;

            // A "no permit" entry with an empty-string value always comes first, so index 0 means
            // that no permit is requested.
            PermitChoise.Items.Add(new ComboboxItem { Text = "нет", Value = "" });
            foreach (var value in roadVariants.AvailablePermit)
                PermitChoise.Items.Add(new ComboboxItem { Text = value, Value = value });
            PermitChoise.SelectedIndex = 0;
        }

        /// <summary>
        /// Возвращает объект с данными о доступных возможностях расчета маршрута
        /// </summary>
        private RoadVariants GetRoadVariants()
        {
            try
            {
                // A plain GET with the session id in the query string. The JSON reply lists the
                // allowed width, height, weight, cargo and permit values.
                var request = (HttpWebRequest) WebRequest.Create(ConfigurationManager.AppSettings["ObdaviaUrl"] + "api/road_variants?sid=" + _sessionId);

                var httpResponse = (HttpWebResponse) request.GetResponse();
                using (var reader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var responseFromServer = reader.ReadToEnd();

                    return JsonConvert.DeserializeObject<RoadVariants>(responseFromServer);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Вычисляет маршрут по точкам, добавленным в карту, и параметрам, заданным в контролах
        /// </summary>
        private async void CalculateRoute()
        {
            // Returns without any request or counter change when the points manager reports
            // nothing to send.
            if (!_requestedRoutePointsManager.HasDataToRequest())
                return;

            // Each call takes a new sequence number. It is compared with the field after the await
            // so that only the newest request updates the map.
            var requestNumber = ++_routeRequestNumber;

            // Параметры расчета маршрута
            var routeRequest = new RouteRequest
                               {
                                   AccessKey = Settings.Default.ObdaviaKey,
                                   SessionId = uint.Parse(_sessionId)
                               };

            // Добавляем точки маршрута
            _requestedRoutePointsManager.FillPoints(routeRequest.RouteData.Points);

            // Задаем параметры
            routeRequest.RouteData.Parameters = new RouteRequestParameters
                                                {
                                                    Cargo = 0,
                                                    Date = "",
                                                    Time = "",
                                                    Height = 0,
                                                    OptimizePointOrder = false,
                                                    OptimizeTimeDistance = 1,
                                                    Permit = "",
                                                    UseTollRoads = false,
                                                    Weight = 0,
                                                    Width = 0
                                                };

            // These defaults are all replaced from the combo boxes. Numeric limits send the raw
            // server value kept in ComboboxItem.Value, not the divided display text.
            routeRequest.RouteData.Parameters.Width = (uint) ((ComboboxItem) WidthChoise.SelectedValue).Value;
            routeRequest.RouteData.Parameters.Height = (uint)((ComboboxItem)HeightChoise.SelectedValue).Value;
            routeRequest.RouteData.Parameters.Weight = (uint)((ComboboxItem)WeightChoise.SelectedValue).Value;
            routeRequest.RouteData.Parameters.Cargo = (uint)((ComboboxItem)CargoChoise.SelectedValue).Value;
            routeRequest.RouteData.Parameters.Permit = (string)((ComboboxItem)PermitChoise.SelectedValue).Value;
            // The optimisation and toll-road choices come from the Tag strings of the XAML items.
            // Booleans count as true only when the Tag is exactly "true", and the time/distance
            // weight is parsed with the invariant culture, so a dot is the decimal separator.
            routeRequest.RouteData.Parameters.OptimizePointOrder = ((ComboBoxItem)OptimizePointsOrderChoise.SelectedValue).Tag.ToString() == "true";
            routeRequest.RouteData.Parameters.OptimizeTimeDistance = float.Parse(((ComboBoxItem)OptimizeChoise.SelectedValue).Tag.ToString(), CultureInfo.InvariantCulture);
            routeRequest.RouteData.Parameters.UseTollRoads = ((ComboBoxItem)PaidRoadsChoise.SelectedValue).Tag.ToString() == "true";

            // Открываем поток для посылки запроса на расчет маршрута
            var httpRequest = (HttpWebRequest) WebRequest.Create(ConfigurationManager.AppSettings["ObdaviaUrl"] + "api/route.obdavia");
            // The request is built on the UI thread, but the body is written and the response read
            // inside Task.Run.
            httpRequest.ContentType = "text/json";
            httpRequest.Method = "POST";
            // The timeout is in milliseconds: 300000 ms is five minutes.
            httpRequest.Timeout = 300000;

            string responseFromServer;
            try
            {
                // Запрос выполняется в фоне, чтобы не блокировать интерфейс
                responseFromServer = await Task.Run(() =>
                {
                    // Шлем запрос на расчет маршрута
                    using (var requestStream = new StreamWriter(httpRequest.GetRequestStream()))
                    {
                        // The full RouteRequest, including key and session id, is serialized as
                        // the POST body.
                        string json = JsonConvert.SerializeObject(routeRequest);

                        requestStream.Write(json);
                        requestStream.Flush();
                        requestStream.Close();
                    }

                    // Получаем расчитанный результат
                    var httpResponse = (HttpWebResponse)httpRequest.GetResponse();

                    using (var responseStream = new StreamReader(httpResponse.GetResponseStream()))
                        return responseStream.ReadToEnd();
                });
            }
            catch (Exception ex)
            {
                // Network, timeout and HTTP-status failures are shown to the user. The map and
                // status text keep their previous state.
                MessageBox.Show(ex.Message);
                return;
            }

            // Пока шел запрос, точки маршрута изменились: результат устарел
            if (requestNumber != _routeRequestNumber)
                return;

            // An empty body is treated as a rejected request and is not deserialized.
            if (string.IsNullOrEmpty(responseFromServer))
            {
                MessageBox.Show("Empty result. Please, check data or access key.");
                return;
            }

            try
            {
                // A malformed reply or a missing Points list throws here and is caught below,
                // before or during redrawing.
                var result = JsonConvert.DeserializeObject<RouteResponse>(responseFromServer);

                // The previous route is removed first, so the map holds only one route line, drawn
                // as segment 1.
                _routesVisualManager.Clear();
                var locations = new List<Location>();
                foreach (var point in result.Points)
                    locations.Add(new Location { Latitude = point.Lat, Longitude = point.Lon });
                _routesVisualManager.AddSegment(1, locations, "Маршрут");

                // TotalTime is split into hours, minutes and seconds. For example, 3725.4 gives
                // seconds 3725 % 60 = 5, minutes 62 % 60 = 2 and hours 3725 / 3600 = 1, shown as
                // 01ч. 02м. 05с.
                var seconds = (int)result.TotalTime % 60;
                var minutes = (int) (result.TotalTime / 60) % 60;
                var hours = (int) result.TotalTime / 3600;

                // TotalLength is divided by 1000 and shown with two decimals, so 12345 becomes
                // 12.35 км, using the current culture's separator.
                InfoStatus.Text = string.Format("Длина: {0:f2} км. Время: {1:d2}ч. {2:d2}м. {3:d2}с.", result.TotalLength / 1000.0, hours, minutes, seconds);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Поиск адреса по текстовому запросу
        /// </summary>
        /// <param name="query">Текстовый запрос</param>
        /// <param name="lat">Широта центра карты</param>
        /// <param name="lon">Долгота центра карты</param>
        private void SearchAddress(string query, double lat, double lon)
        {
            // Runs on a pool thread: the HTTP calls block, and every UI update below goes through
            // the dispatcher.
            try
            {
                // An empty query returns without finishing the autocomplete population.
                if (string.IsNullOrEmpty(query))
                    return;

                var addressRequest = new AddressRequest
                                     {
                                         AccessKey = Settings.Default.ObdaviaKey,
                                         SessionId = uint.Parse(_sessionId)
                                     };
                addressRequest.AddressData.CenterLat = lat;
                addressRequest.AddressData.CenterLon = lon;
                bool isStructured = false;
                // Text with no comma is sent as a bare street name. Otherwise the comma-separated
                // pieces are mapped by their count.
                if (query.IndexOf(',') == -1)
                {
                    addressRequest.AddressData.StreetName = query;
                }
                else
                {
                    var fragments = query.Split(',');
                    // Results are flagged as structured when the query had more than seven pieces,
                    // which includes the 9-piece form below. The flag is passed on to each
                    // SearchAddressItem.
                    isStructured = (fragments.Length > 7);
                    // Nine pieces are read in this order: street name, street type, toponym, city,
                    // region, Ao, province, country, house. The house is set only when the last
                    // piece is not empty.
                    if (fragments.Length == 9)
                    {
                        addressRequest.AddressData.StreetName = fragments[0];
                        addressRequest.AddressData.StreetType = fragments[1];
                        addressRequest.AddressData.Toponim = fragments[2];
                        addressRequest.AddressData.City = fragments[3];
                        addressRequest.AddressData.Region = fragments[4];
                        addressRequest.AddressData.Ao = fragments[5];
                        addressRequest.AddressData.Province = fragments[6];
                        addressRequest.AddressData.Country = fragments[7];
                        if (!string.IsNullOrEmpty(fragments[8]))
                        {
                            addressRequest.AddressData.House = fragments[8];
                        }
                    }
                    // Six pieces put the city first and the street last with a trailing "*". For
                    // example, "A,B,C,D,E,F" gives City A, Region B, Ao C, Province D, Country E,
                    // StreetName "F*". Any other count above one sends only the map center.
                    if (fragments.Length == 6)
                    {
                        addressRequest.AddressData.StreetName = fragments[5] + "*";
                        addressRequest.AddressData.City = fragments[0];
                        addressRequest.AddressData.Region = fragments[1];
                        addressRequest.AddressData.Ao = fragments[2];
                        addressRequest.AddressData.Province = fragments[3];
                        addressRequest.AddressData.Country = fragments[4];
                    }
                }

                // Открываем поток для посылки запроса на поиск адреса
                var httpRequest = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["ObdaviaUrl"] + "api/address.obdavia");
                httpRequest.ContentType = "text/json";
                httpRequest.Method = "POST";
                httpRequest.Timeout = 300000;

                using (var requestStream = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    var json = JsonConvert.SerializeObject(addressRequest);

                    requestStream.Write(json);
                    requestStream.Flush();
                    requestStream.Close();
                }

                // Получаем ответ
                var httpResponse = (HttpWebResponse)httpRequest.GetResponse();

                // The reply is decoded as windows-1251, not UTF-8, so non-Latin text in the
                // address data reads correctly.
                using (var responseStream = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding("windows-1251")))
                {
                    var responseFromServer = responseStream.ReadToEnd();

                    // An empty reply still ends the autocomplete population, so the box does not
                    // stay in its waiting state.
                    if (string.IsNullOrEmpty(responseFromServer))
                    {
                        SearchAddressPopulateComplete();
                        return;
                    }

                    // Every found address becomes an item, but the reply carries coordinates only
                    // for the first match.
                    var result = JsonConvert.DeserializeObject<AddressResponse>(responseFromServer);

                    List<SearchAddressItem> itemsSource = new List<SearchAddressItem>();
                    foreach (FoundAddress foundAddress in result.FoundAddresses)
                    {
                        itemsSource.Add(new SearchAddressItem(foundAddress, isStructured));
                    }
                    // FirstLat and FirstLon go to the first item only. The others keep whatever
                    // coordinates SearchAddressItem sets for them.
                    if (itemsSource.Count > 0)
                    {
                        itemsSource[0].Lat = result.FirstLat;
                        itemsSource[0].Lon = result.FirstLon;
                    }

                    // The suggestions are updated first. The map marker is moved only when exactly
                    // one address was found.
                    SetAddressAutocompleteData(itemsSource);
                    ShowAddressOnMap(itemsSource);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Задает данные автозаполнения адреса
        /// </summary>
        /// <param name="itemsSource">Список данных</param>
        private void SetAddressAutocompleteData(List<SearchAddressItem> itemsSource)
        {
            // Re-enters itself on the UI thread when called from the search task, then returns so
            // the body runs only once.
            if (!SearchAddressBox.Dispatcher.CheckAccess())
            {
                SearchAddressBox.Dispatcher.Invoke(() => SetAddressAutocompleteData(itemsSource));
                return;
            }

            if (itemsSource.Count > 0)
            {
                // A single result whose autocomplete text already matches the box text clears the
                // suggestion source, so the same entry is not offered again.
                if ((itemsSource.Count == 1) && (SearchAddressBox.Text == itemsSource[0].AutocompliteText))
                {
                    SearchAddressBox.ItemsSource = null;
                }
                else
                {
                    // Otherwise the source is set to null and then to the new list. An empty
                    // result leaves the previous suggestions in place.
                    SearchAddressBox.ItemsSource = null;
                    SearchAddressBox.ItemsSource = itemsSource;
                }
            }

            // Always called once the data step is done, so the control stops waiting for results.
            SearchAddressBox.PopulateComplete();
        }

        /// <summary>
        /// Вызывает завершение заполнения данных автозаполнения адреса
        /// </summary>
        private void SearchAddressPopulateComplete()
        {
            // Same dispatcher hop as above, used by the empty-reply path of the address search.
            if (!SearchAddressBox.Dispatcher.CheckAccess())
            {
                SearchAddressBox.Dispatcher.Invoke(SearchAddressPopulateComplete);
                return;
            }
            SearchAddressBox.PopulateComplete();
        }

        private void ShowAddressOnMap(List<SearchAddressItem> itemsSource)
        {
            // Checked before the dispatcher hop, so a zero-result or multi-result search does not
            // move the marker.
            if (itemsSource.Count != 1)
            {
                return;
            }

            if (!SearchAddressBox.Dispatcher.CheckAccess())
            {
                SearchAddressBox.Dispatcher.Invoke(() => ShowAddressOnMap(itemsSource));
                return;
            }

            // The single item's coordinates are FirstLat/FirstLon from the reply, set in
            // SearchAddress.
            SearchAddressItem item = itemsSource[0];
            ShowPointOnMap(item.Lat, item.Lon, item.ToString());
        }

        /// <summary>
        /// City version of the same rule: only a single match is shown on the map.
        /// </summary>
        private void ShowCityOnMap(List<SearchCityItem> itemsSource)
        {
            if (itemsSource.Count != 1)
            {
                return;
            }

            // Uses the address box's dispatcher to get onto the UI thread.
            if (!SearchAddressBox.Dispatcher.CheckAccess())
            {
                SearchAddressBox.Dispatcher.Invoke(() => ShowCityOnMap(itemsSource));
                return;
            }

            SearchCityItem item = itemsSource[0];
            ShowPointOnMap(item.Lat, item.Lon, item.ToString());
        }

        /// <summary>
        /// Отображает маркер с указанным текстом
        /// </summary>
        /// <param name="lat">Широта точки</param>
        /// <param name="lon">Долгота точки</param>
        /// <param name="text">Текст</param>
        private void ShowPointOnMap(double lat, double lon, string text)
        {
            // One shared pushpin serves both address and city results, so each new result replaces
            // the previous marker.
            MapPanel.SetLocation(_showPointPushpin, new Location(lat, lon));
            _showPointPushpin.Content = text;
            // Removing before adding keeps the map holding one copy: a WPF element cannot have two
            // parents, and removing a child that is not present does nothing.
            MapControl.Children.Remove(_showPointPushpin);
            MapControl.Children.Add(_showPointPushpin);
            // Centers the map on the point but keeps the current zoom level.
            MapControl.Center = new Location(lat, lon);
        }

        /// <summary>
        /// Очищает маркер на карте
        /// </summary>
        private void ClearPointOnMap()
        {
            // Only the address or city marker is removed. Route points and lines stay.
            MapControl.Children.Remove(_showPointPushpin);
        }

        /// <summary>
        /// Очищает слои добавленных маршрутов
        /// </summary>
        private void OnClearRoute(object sender, RoutedEventArgs e)
        {
            // Clears both the user's points and the drawn route, so the next double-click starts a
            // new route.
            _requestedRoutePointsManager.Clear();
            _routesVisualManager.Clear();
            // Bumping the counter makes any route request still in flight fail the newest-request
            // check, so its result is not drawn after the clear.
            _routeRequestNumber++;

            InfoStatus.Text = "Двойной клик - поставить точку маршрута";
        }

        /// <summary>
        /// Поиск города по текстовому запросу
        /// </summary>
        /// <param name="query">Текстовый запрос</param>
        /// <param name="lat">Широта центра карты</param>
        /// <param name="lon">Долгота центра карты</param>
        private void SearchCity(string query, double lat, double lon)
        {
            try
            {
                // Like the address search, this runs on a pool thread, and an empty query ends
                // with no request.
                if (string.IsNullOrEmpty(query))
                    return;

                var cityRequest = new CityRequest
                                  {
                                      AccessKey = Settings.Default.ObdaviaKey,
                                      SessionId = uint.Parse(_sessionId)
                                  };
                cityRequest.CityData.CenterLat = lat;
                cityRequest.CityData.CenterLon = lon;

                // Comma-separated text fills city, region, Ao, province and country in that order,
                // and pieces past the fifth are ignored. For example, "X,Y" gives City X and
                // Region Y.
                if (query.IndexOf(',') == -1)
                {
                    cityRequest.CityData.City = query;
                }
                else
                {
                    var fragments = query.Split(',');

                    if (fragments.Length > 0)
                        cityRequest.CityData.City = fragments[0];
                    if (fragments.Length > 1)
                        cityRequest.CityData.Region = fragments[1];
                    if (fragments.Length > 2)
                        cityRequest.CityData.Ao = fragments[2];
                    if (fragments.Length > 3)
                        cityRequest.CityData.Province = fragments[3];
                    if (fragments.Length > 4)
                        cityRequest.CityData.Country = fragments[4];
                }

                // Открываем поток для посылки запроса на поиск города
                var httpRequest = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["ObdaviaUrl"] + "api/city.obdavia");
                httpRequest.ContentType = "text/json";
                httpRequest.Method = "POST";
                httpRequest.Timeout = 300000;

                using (var requestStream = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    var json = JsonConvert.SerializeObject(cityRequest);

                    requestStream.Write(json);
                    requestStream.Flush();
                    requestStream.Close();
                }

                // Получаем ответ
                var httpResponse = (HttpWebResponse)httpRequest.GetResponse();

                // City replies are also decoded as windows-1251.
                using (var responseStream = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding("windows-1251")))
                {
                    var responseFromServer = responseStream.ReadToEnd();

                    if (string.IsNullOrEmpty(responseFromServer))
                    {
                        // Reports completion through the city box's own method, even when nothing
                        // was found.
                        SearchCityBox.SetPopulateComplete();
                        return;
                    }

                    var result = JsonConvert.DeserializeObject<CityResponse>(responseFromServer);
                    // As with addresses, only the first city gets the reply's FirstLat/FirstLon
                    // coordinates.
                    var itemsSource = result.FoundCities.Select(foundCity => new SearchCityItem(foundCity)).ToList();
                    if (itemsSource.Count > 0)
                    {
                        itemsSource[0].Lat = result.FirstLat;
                        itemsSource[0].Lon = result.FirstLon;
                    }

                    // The city box takes the whole list. Its marker is moved only when exactly one
                    // city was found.
                    SearchCityBox.SetItemsSource(itemsSource);
                    ShowCityOnMap(itemsSource);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ShowRoutePaneItem_OnChecked(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler run before the named pane field has been assigned,
            // without an error.
            if (RoutePane == null) return;
            RoutePane.Visibility = Visibility.Visible;
        }

        private void ShowRoutePaneItem_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (RoutePane == null) return;
            RoutePane.Visibility = Visibility.Collapsed;
        }

        private void OnClearAddress(object sender, RoutedEventArgs e)
        {
            // Both clear buttons remove the same shared pushpin, whichever search placed it.
            ClearPointOnMap();
        }

        private void ShowAddressPaneItem_OnChecked(object sender, RoutedEventArgs e)
        {
            if (AddressPane == null) return;
            AddressPane.Visibility = Visibility.Visible;
        }

        private void ShowAddressPaneItem_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (AddressPane == null) return;
            AddressPane.Visibility = Visibility.Collapsed;
        }

        private void OnClearCity(object sender, RoutedEventArgs e)
        {
            ClearPointOnMap();
        }

        private void ShowCityPaneItem_OnChecked(object sender, RoutedEventArgs e)
        {
            if (CityPane == null) return;
            CityPane.Visibility = Visibility.Visible;
        }

        private void ShowCityPaneItem_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (CityPane == null) return;
            CityPane.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the key window without blocking, so the main window stays usable while it is open.
        /// </summary>
        private void ShowAccessKeyItem_OnClick(object sender, RoutedEventArgs e)
        {
            var wnd = new AccessKeyWindow();
            wnd.Show();
        }
    }
}
