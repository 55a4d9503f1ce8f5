/*
 * Loads delivery data from a DataSet XML file into a DeliveryRequest, posts it as JSON to the
 * service's delivery endpoint, and shows the returned DeliveryResult in the car and order grids,
 * in a per-car list of route points, and as routes on a WPF map inside the ElementHost. The
 * constructor fetches a session id first, because both the tile URL and every request carry it.
 * _request and _result are the shared state. Calculate needs _request, and the move buttons need
 * _result. Moves merge the server's answer into _result through UpdateResult, and ShowResult then
 * rebuilds every view. _carNames and _orderNames turn result ids back into display names, and
 * ShowResult indexes them directly.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DeliveryDemo;
using MapControl;
using Newtonsoft.Json;

namespace DrameRen
{
    /// <summary>
    /// Главная форма планировщика доставки: загрузка данных, расчет, перенос заказов и отображение маршрутов на карте
    /// </summary>
    public partial class FormObdaviaApi : Form
    {
        /// <summary>
        /// The value is put directly in front of relative paths such as "api/new_session", so it
        /// needs its trailing slash.
        /// </summary>
        readonly string _obdaviaUrl = ConfigurationManager.AppSettings["ObdaviaUrl"];

        /// <summary>
        /// Идентификатор сессии доступа к REST API
        /// </summary>
        readonly string _sessionId;

        /// <summary>
        /// The designer leaves elementHostMap.Child null, and the constructor puts this map there.
        /// </summary>
        readonly Map _map = new Map();

        /// <summary>
        /// Менеджер, отвечающий за отрисовку рассчитанных маршрутов машин
        /// </summary>
        readonly RoutesVisualManager _routesVisualManager;

        /// <summary>
        /// Null until a file is loaded, which is why Calculate does nothing before a load.
        /// </summary>
        DeliveryRequest _request;
        /// <summary>
        /// Null until a calculation succeeds, and reset to null by every load, so both move buttons
        /// do nothing without a current result.
        /// </summary>
        DeliveryResult _result;

        /// <summary>
        /// Названия машин по идентификатору, 0 - без машины
        /// </summary>
        readonly Dictionary<uint, string> _carNames = new Dictionary<uint, string>();

        /// <summary>
        /// Названия заказов по идентификатору
        /// </summary>
        readonly Dictionary<uint, string> _orderNames = new Dictionary<uint, string>();

        /// <summary>
        /// InitializeComponent has to come first so that elementHostMap exists before the map is
        /// placed in it.
        /// </summary>
        public FormObdaviaApi()
        {
            InitializeComponent();

            // The session request runs synchronously and nothing catches it here, so a network or
            // HTTP failure throws out of the form's construction.
            _sessionId = GetSessionId();

            _map.Center = new MapControl.Location(59.94077, 30.313238);
            _map.ZoomLevel = 11;

            // Добавляем на карту тайловую подложку с подключением к сервису карт
            var tileLayer = new TileLayer();
            // Every tile request carries the same session id as its sid query parameter.
            tileLayer.TileSource = new TileSource { UriFormat = _obdaviaUrl + "api/tile/{z}/{x}/{y}?sid=" + _sessionId };
            _map.TileLayers.Add(tileLayer);
            elementHostMap.Child = _map;

            // Created after the map is configured, so it draws on the same Map instance that is
            // shown.
            _routesVisualManager = new RoutesVisualManager(_map);
        }

        /// <summary>
        /// Метод получения идентификатора сессии доступа к REST API
        /// </summary>
        string GetSessionId()
        {
            // The whole response body is taken as the id, and LoadData later parses it with
            // uint.Parse, so a body that is not a number makes every load fail.
            var newSessionRequest = (HttpWebRequest)WebRequest.Create(_obdaviaUrl + "api/new_session");
            newSessionRequest.Method = "GET";

            // GetResponse throws a WebException for error status codes, and that exception reaches
            // the constructor.
            var newSessionResponse = (HttpWebResponse)newSessionRequest.GetResponse();
            using (var reader = new StreamReader(newSessionResponse.GetResponseStream()))
                return reader.ReadToEnd();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Данные доставки (*.xml)|*.xml|Все файлы (*.*)|*.*", InitialDirectory = Application.StartupPath })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                var waitCursor = new WaitCursor();
                try
                {
                    // Any failure while reading or parsing the file ends up as a message box
                    // instead of closing the form.
                    LoadData(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Заполняет запрос на расчет доставки из файла DataSet XML с таблицами Parameters, Cars, Orders и Zones
        /// </summary>
        void LoadData(string fileName)
        {
            var dataSet = new DataSet();
            // ReadXml builds the tables from the file, and a missing table such as "Cars" gives
            // null from Tables[...], which throws in the reader construction.
            dataSet.ReadXml(fileName);

            // The text session id becomes the numeric SessionId here, and the access key comes
            // from the ObdaviaKey setting.
            var request = new DeliveryRequest
            {
                SessionId = uint.Parse(_sessionId),
                AccessKey = ConfigurationManager.AppSettings["ObdaviaKey"]
            };
            _carNames.Clear();
            // With key 0 present, lookups of car id 0 in ShowResult succeed, and comboBoxCar
            // offers "нет" as a target.
            _carNames[0] = "нет";
            _orderNames.Clear();

            var reader = new MyReader(dataSet.Tables["Parameters"].CreateDataReader());
            // Only the first row of Parameters is used, and if the table has no rows the request
            // keeps its default parameters.
            if (reader.Read())
            {
                var parameters = request.DeliveryData.Parameters;
                parameters.OptimizationMode = reader.GetString("OptimizationMode");
                parameters.DistributionMethod = reader.GetString("DistributionMethod");
                parameters.MultiTripTimeInterval = (uint)reader.GetInt32("MultiTripTimeInterval");
                // Flags are stored as integers, and any nonzero value counts as true, so 2 gives
                // true and 0 gives false.
                parameters.CountPathFromGarage = reader.GetInt32("CountPathFromGarage") != 0;
                parameters.CountPathToGarage = reader.GetInt32("CountPathToGarage") != 0;
                parameters.AllowGarageInMultiTrip = reader.GetInt32("AllowGarageInMultiTrip") != 0;
                parameters.VisitEachPointOnlyOnce = reader.GetInt32("VisitEachPointOnlyOnce") != 0;
                parameters.AllowMultiTripRoutes = reader.GetInt32("AllowMultiTripRoutes") != 0;
                parameters.UseStackUnloading = reader.GetInt32("UseStackUnloading") != 0;
                parameters.IsGroupDelivery = reader.GetInt32("IsGroupDelivery") != 0;
                parameters.IncludeAdditionsInRoute = reader.GetInt32("IncludeAdditionsInRoute") != 0;
                parameters.AdditionalDistanceInPoint = reader.GetInt32("AdditionalDistanceInPoint");
                parameters.AdditionalTimeInPoint = reader.GetInt32("AdditionalTimeInPoint");
                parameters.MultiDayRoutes = reader.GetInt32("MultiDayRoutes") != 0;
                parameters.UseTollRoads = reader.GetInt32("UseTollRoads") != 0;
            }

            reader = new MyReader(dataSet.Tables["Cars"].CreateDataReader());
            while (reader.Read())
            {
                // Cars are numbered by their row order, starting at 1: the first row gets Id 1 and
                // the third gets Id 3. So Id 0 is never produced and stays free for "no car".
                var car = new DeliveryCar
                {
                    Id = (uint)request.DeliveryData.Cars.Count + 1,
                    InitialPosition = new GeoPoint { Latitude = reader.GetDouble("Lat"), Longtitude = reader.GetDouble("Lon") },
                    MaxWeight = (uint)reader.GetInt32("MaxWeight"),
                    MaxVolume = (uint)reader.GetInt32("MaxVolume"),
                    MaxVolume2 = (uint)reader.GetInt32("MaxVolume2"),
                    MaxCost = (uint)reader.GetInt32("MaxCost"),
                    SelfWeight = (uint)reader.GetInt32("SelfWeight"),
                    MaxRouteLength = (uint)reader.GetInt32("MaxRouteLength"),
                    MaxRouteTime = (uint)reader.GetInt32("MaxRouteTime"),
                    FuelConsumptionPerKm = reader.GetDouble("FuelConsumptionPerKm"),
                    MaxOrdersCount = (uint)reader.GetInt32("MaxOrdersCount"),
                    SpeedCoefficient = reader.GetDouble("SpeedCoefficient", 1),
                    WorkStartTime = reader.GetString("WorkStartTime"),
                    WorkFinishTime = reader.GetString("WorkFinishTime"),
                    LunchStartTime = reader.GetString("LunchStartTime"),
                    LunchFinishTime = reader.GetString("LunchFinishTime"),
                    Permit = reader.GetString("Permit"),
                    CarType = (uint)reader.GetString("Type").GetHashCode(),
                    CargoType = (uint)reader.GetInt32("CargoType"),
                    Width = (uint)reader.GetInt32("Width"),
                    Height = (uint)reader.GetInt32("Height"),
                    WorkTime = reader.GetString("WorkTime"),
                    UseTollRoads = reader.GetInt32("UseTollRoads", -1)
                };
                car.FillZoneListFromString(reader.GetString("LoadZones"), true);
                car.FillZoneListFromString(reader.GetString("UnloadZones"), false);
                request.DeliveryData.Cars.Add(car);
                // Names are keyed by the generated Id, which is the id the result reports back.
                _carNames[car.Id] = reader.GetString("Name");
            }

            reader = new MyReader(dataSet.Tables["Orders"].CreateDataReader());
            while (reader.Read())
            {
                var name = reader.GetString("Name");
                var order = new DeliveryOrder
                {
                    Id = (uint)name.GetHashCode(),
                    LoadPosition = new GeoPoint { Latitude = reader.GetDouble("LoadLat"), Longtitude = reader.GetDouble("LoadLon") },
                    HandOverPosition = new GeoPoint { Latitude = reader.GetDouble("HandOverLat"), Longtitude = reader.GetDouble("HandOverLon") },
                    Priority = (uint)reader.GetInt32("Priority"),
                    Weight = (uint)reader.GetInt32("Weight"),
                    Volume = (uint)reader.GetInt32("Volume"),
                    CarVolumeUsage = (uint)reader.GetInt32("CarVolumeUsage"),
                    Cost = (uint)reader.GetInt32("Cost"),
                    LoadStartTime = reader.GetString("LoadStartTime"),
                    LoadFinishTime = reader.GetString("LoadFinishTime"),
                    HandOverStartTime = reader.GetString("HandOverStartTime"),
                    HandOverFinishTime = reader.GetString("HandOverFinishTime"),
                    LoadDuration = (uint)reader.GetInt32("LoadDuration"),
                    HandOverDuration = (uint)reader.GetInt32("HandOverDuration"),
                    MaxTransportationTime = (uint)reader.GetInt32("MaxTransportationTime")
                };
                order.FillCarTypesFromString(reader.GetString("CarTypes"));
                request.DeliveryData.Orders.Add(order);
                _orderNames[order.Id] = name;
            }

            reader = new MyReader(dataSet.Tables["Zones"].CreateDataReader());
            while (reader.Read())
            {
                request.DeliveryData.Zones.Add(new DeliveryZone
                {
                    Id = (uint)reader.GetString("Name").GetHashCode(),
                    Metrics = reader.GetString("Metrics")
                });
            }

            // The request is replaced only after all four tables are read. After that, the old
            // result, grids, map routes and route list are cleared so nothing from the earlier
            // file stays on screen.
            _request = request;
            _result = null;
            _routesVisualManager.Clear();
            dataGridViewCars.DataSource = null;
            dataGridViewOrders.DataSource = null;
            listBoxRoutePoints.Items.Clear();

            // Setting these data sources can raise comboBoxRouteCar.SelectedIndexChanged. Because
            // _result was already reset to null, ShowRoutePoints then only clears the list.
            comboBoxOrder.DataSource = _orderNames.Values.ToList();
            // The combo is bound to KeyValuePair<uint, string> items with ValueMember "Key", so
            // SelectedValue is the uint car id that the move handler casts.
            comboBoxCar.DataSource = _carNames.ToList();
            // Car 0, meaning "no car", is left out here because RoutePoints looks up a car with
            // that id in the result.
            comboBoxRouteCar.DataSource = _carNames.Where(car => car.Key != 0).ToList();
            Text = "Obdavia: доставка - " + Path.GetFileName(fileName);
        }

        /// <summary>
        /// Отправляет запрос на расчет доставки, возвращает null при пустом ответе
        /// </summary>
        DeliveryResult PostDelivery(DeliveryRequest request)
        {
            var httpRequest = (HttpWebRequest)WebRequest.Create(_obdaviaUrl + "api/delivery.obdavia");
            httpRequest.ContentType = "text/json";
            httpRequest.Method = "POST";
            // The timeout is in milliseconds, so 300000 allows five minutes for a calculation.
            httpRequest.Timeout = 300000;

            using (var requestStream = new StreamWriter(httpRequest.GetRequestStream()))
            {
                // Disposing the writer closes the request stream and completes the body, which has
                // to happen before GetResponse is called.
                requestStream.Write(JsonConvert.SerializeObject(request));
            }

            var httpResponse = (HttpWebResponse)httpRequest.GetResponse();
            using (var responseStream = new StreamReader(httpResponse.GetResponseStream()))
            {
                var responseFromServer = responseStream.ReadToEnd();
                // An empty body shows a message and returns null. Callers treat null as "keep the
                // current result". A non-empty body that is not valid JSON throws to the caller's
                // catch instead.
                if (string.IsNullOrEmpty(responseFromServer))
                {
                    MessageBox.Show("Empty result. Please, check data or access key.");
                    return null;
                }
                return JsonConvert.DeserializeObject<DeliveryResult>(responseFromServer);
            }
        }

        private void buttonCalculate_Click(object sender, EventArgs e)
        {
            if (_request == null)
                return;

            var waitCursor = new WaitCursor();
            try
            {
                // On null, the previous _result and the screen stay as they were.
                var result = PostDelivery(_request);
                if (result == null)
                    return;
                // A full calculation replaces the whole result, while the move handlers merge with
                // UpdateResult instead.
                _result = result;
                ShowResult();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void buttonMoveOrder_Click(object sender, EventArgs e)
        {
            if (_result == null || comboBoxOrder.SelectedItem == null || comboBoxCar.SelectedValue == null)
                return;

            // The order is found by its display name in the current result, because comboBoxOrder
            // holds plain name strings.
            var order = _result.GetOrderByName((string)comboBoxOrder.SelectedItem);
            var waitCursor = new WaitCursor();
            try
            {
                // The move request is built from the loaded request together with the current
                // result. The uint cast relies on comboBoxCar's ValueMember being the Key of the
                // bound pairs.
                var result = PostDelivery(_request.MoveOrderToCar((uint)comboBoxCar.SelectedValue, order.OrderId, _result));
                if (result != null)
                    _result.UpdateResult(result);
                // ShowResult runs even when the server returned nothing, which simply redraws the
                // unchanged result.
                ShowResult();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Переносит выбранную точку маршрута машины на одну позицию раньше
        /// </summary>
        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            var index = listBoxRoutePoints.SelectedIndex;
            // Index 0 has no earlier point to swap with, and -1 means nothing is selected.
            if (_result == null || comboBoxRouteCar.SelectedValue == null || index < 1)
                return;

            var carId = (uint)comboBoxRouteCar.SelectedValue;
            // The list box is filled from the same RoutePoints list, so index refers to the same
            // point in both.
            var points = RoutePoints(carId);
            var point = points[index];
            var previous = points[index - 1];
            // Only two adjacent order points can swap. For example, with [point without order, A,
            // B], selecting B at index 2 moves it before A, while selecting A at index 1 returns
            // here.
            if (point.OrderId == null || previous.OrderId == null)
                return;

            // A Type of 1 is passed as the loading flag, both for the moved point and for the
            // point it moves ahead of.
            var isLoading = point.Type == 1;
            var waitCursor = new WaitCursor();
            try
            {
                var request = _request.MoveOrderInsideCar(carId, point.OrderId.Value, isLoading, previous.OrderId.Value, previous.Type == 1, _result);
                var result = PostDelivery(request);
                if (result == null)
                    return;
                _result.UpdateResult(result);
                ShowResult();
                // ShowResult refills the list and loses the selection, so the moved point is
                // selected again at its new index.
                listBoxRoutePoints.SelectedIndex = _result.GetOrderIndex(point.OrderId.Value, isLoading);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void comboBoxRouteCar_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowRoutePoints();
        }

        /// <summary>
        /// Точки маршрута машины в том же счете, что и DeliveryResult.GetOrderIndex
        /// </summary>
        List<DeliveryResultPoint> RoutePoints(uint carId)
        {
            // Type 10 points are left out so that the indices match the list box and
            // GetOrderIndex. Single throws if the car is absent from the result.
            return _result.Cars.Single(c => c.CarId == carId).Route.Where(point => point.Type != 10).ToList();
        }

        /// <summary>
        /// Показывает итоги по машинам, результаты по заказам и маршруты на карте
        /// </summary>
        void ShowResult()
        {
            // The anonymous property names become the column headers. Length in metres becomes
            // kilometres (12345 gives 12.345), and time in seconds is shown as h:mm (5400 gives
            // "1:30").
            dataGridViewCars.DataSource = _result.Cars.OrderBy(car => car.CarId).Select(car => new
            {
                Машина = _carNames[car.CarId],
                Заказов = car.TotalOrdersCount,
                Км = car.TotalRouteLength / 1000.0,
                Время = TimeSpan.FromSeconds(car.TotalRouteTime).ToString(@"h\:mm"),
                Начало = car.RouteStartTime,
                Конец = car.RouteEndTime
            }).ToList();

            // Orders are sorted by display name. Car id 0 resolves because LoadData always adds it
            // to _carNames.
            dataGridViewOrders.DataSource = _result.Orders.OrderBy(order => _orderNames[order.OrderId]).Select(order => new
            {
                Заказ = _orderNames[order.OrderId],
                Машина = _carNames[order.CarId],
                Погрузка = order.LoadTime,
                Выдача = order.HandOverTime
            }).ToList();

            // Old routes are cleared first, so only the current result is drawn.
            _routesVisualManager.Clear();
            foreach (var car in _result.Cars.Where(car => car.Route.Count > 0))
            {
                var carName = _carNames[car.CarId];
                // The line runs through every route point, including those that get no stop
                // marker. The label shows the length with two decimals, so 12345 m gives 12.35 км.
                _routesVisualManager.AddSegment((int)car.CarId, car.Route.Select(point => ToLocation(point.Coordinates)),
                    string.Format("{0}: {1:f2} км, {2} - {3}", carName, car.TotalRouteLength / 1000.0, car.RouteStartTime, car.RouteEndTime));
                // Only points of Type 1 or 2 get a stop marker, with the car name above the
                // point's description.
                foreach (var point in car.Route.Where(point => point.Type == 1 || point.Type == 2))
                {
                    _routesVisualManager.AddStop((int)car.CarId, ToLocation(point.Coordinates), carName + "\n" + point.Description, point.Description);
                }
            }

            // This refreshes the list for the currently selected car, because the result behind it
            // has changed.
            ShowRoutePoints();
        }

        void ShowRoutePoints()
        {
            // The list is cleared before the checks, so it is left empty when there is no result
            // or no selected car.
            listBoxRoutePoints.Items.Clear();
            if (_result == null || comboBoxRouteCar.SelectedValue == null)
                return;

            foreach (var point in RoutePoints((uint)comboBoxRouteCar.SelectedValue))
            {
                // Points without an order show only the time and description. Order points show,
                // for example, "09:05 Order1, " followed by the description.
                var orderName = point.OrderId == null ? "" : _orderNames[point.OrderId.Value] + ", ";
                listBoxRoutePoints.Items.Add(point.ArrivalTime.ToString("HH:mm") + " " + orderName + point.Description);
            }
        }

        static MapControl.Location ToLocation(GeoPoint point)
        {
            // Copies the coordinates into the map's Location type, latitude first, reading
            // GeoPoint's Longtitude field.
            return new MapControl.Location(point.Latitude, point.Longtitude);
        }
    }
}
