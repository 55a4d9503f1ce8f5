// Заглушка сервера Obdavia: вместо расчета по дорожному графу - прямые отрезки между точками
// и одна постоянная скорость; вместо оптимизации доставки - раздача заказов машинам по очереди.
using System.Globalization;
using PriroNia;
using Delivery = DrameRen;

namespace ObdaviaServer
{
    public static class Planner
    {
        /// <summary>
        /// Постоянная скорость движения, м/с (30 км/ч)
        /// </summary>
        const double Speed = 30 / 3.6;

        const double EarthRadius = 6371000;

        /// <summary>
        /// Расстояние по большому кругу, м
        /// </summary>
        static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double ToRadians(double degrees) => degrees * Math.PI / 180;
            var dLat = ToRadians(lat2 - lat1);
            var dLon = ToRadians(lon2 - lon1);
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(ToRadians(lat1)) * Math.Cos(ToRadians(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        static double Distance(GeoPoint a, GeoPoint b)
        {
            return Distance(a.Latitude, a.Longtitude, b.Latitude, b.Longtitude);
        }

        static double Distance(Delivery.GeoPoint a, Delivery.GeoPoint b)
        {
            return Distance(a.Latitude, a.Longtitude, b.Latitude, b.Longtitude);
        }

        public static RouteResponse Route(RouteRequestData request)
        {
            var order = Enumerable.Range(0, request.Points.Count).ToList();
            if (request.Parameters.OptimizePointOrder && order.Count > 3)
            {
                // Первая и последняя точки на месте, промежуточные - по ближайшему соседу
                var middle = order.GetRange(1, order.Count - 2);
                order = new List<int> { 0 };
                while (middle.Count > 0)
                {
                    var from = request.Points[order.Last()];
                    var nearest = middle.OrderBy(i => Distance(from, request.Points[i])).First();
                    middle.Remove(nearest);
                    order.Add(nearest);
                }
                order.Add(request.Points.Count - 1);
            }

            var response = new RouteResponse { Points = new List<RouteResponsePoint>() };
            for (var i = 0; i < order.Count; i++)
            {
                var point = request.Points[order[i]];
                var length = i + 1 < order.Count ? Distance(point, request.Points[order[i + 1]]) : 0;
                response.Points.Add(new RouteResponsePoint
                {
                    Name = "",
                    Lat = point.Latitude,
                    Lon = point.Longtitude,
                    Speed = (uint)Math.Round(Speed * 3.6),
                    OriginalIndex = order[i],
                    LengthToNextPoint = (uint)Math.Round(length),
                    TimeToNextPoint = (uint)Math.Round(length / Speed)
                });
            }
            response.TotalLength = (uint)response.Points.Sum(p => p.LengthToNextPoint);
            response.TotalTime = (uint)response.Points.Sum(p => p.TimeToNextPoint);
            return response;
        }

        public static Delivery.DeliveryResult Deliver(Delivery.DeliveryRequestData request)
        {
            var preDistributed = request.Parameters.DistributionMethod == "preDistributed";
            var carOrders = request.Cars.ToDictionary(c => c.Id, c => new List<Delivery.DeliveryOrder>());
            var orderCars = new Dictionary<uint, uint>();
            var turn = 0;
            foreach (var order in request.Orders)
            {
                uint carId = 0;
                if (carOrders.ContainsKey(order.AttachedCarId))
                    carId = order.AttachedCarId;
                else if (!preDistributed && request.Cars.Count > 0)
                    carId = request.Cars[turn++ % request.Cars.Count].Id;
                if (carId != 0)
                    carOrders[carId].Add(order);
                orderCars[order.Id] = carId;
            }

            var cars = request.Cars.Select(car => PlanCar(car, carOrders[car.Id])).ToList();
            var stops = cars.SelectMany(car => car.Route).Where(point => point.OrderId != null).ToList();
            string ArrivalTime(uint orderId, uint type) =>
                stops.Where(point => point.OrderId == orderId && point.Type == type)
                    .Select(point => point.ArrivalTime.ToString("HH:mm")).FirstOrDefault() ?? "";
            return new Delivery.DeliveryResult
            {
                Cars = cars,
                Orders = request.Orders.Select(order => new Delivery.DeliveryOrderResult
                {
                    OrderId = order.Id,
                    CarId = orderCars[order.Id],
                    LoadTime = ArrivalTime(order.Id, 1),
                    HandOverTime = ArrivalTime(order.Id, 2)
                }).ToList()
            };
        }

        /// <summary>
        /// Маршрут машины: начальная точка, затем погрузки и выдачи заказов в заданном порядке (иначе погрузка перед выдачей)
        /// </summary>
        static Delivery.DeliveryCarResult PlanCar(Delivery.DeliveryCar car, List<Delivery.DeliveryOrder> orders)
        {
            var carResult = new Delivery.DeliveryCarResult
            {
                CarId = car.Id, RouteStartTime = "", RouteEndTime = "", Route = new List<Delivery.DeliveryResultPoint>()
            };
            if (orders.Count == 0)
                return carResult;

            var stops = orders
                .SelectMany(o => new[] { (Order: o, IsLoading: true, Index: o.LoadPointIndexInRoute), (Order: o, IsLoading: false, Index: o.HandOverPointIndexInRoute) })
                .OrderBy(stop => stop.Index >= 0 ? stop.Index : int.MaxValue)
                .ToList();

            TimeSpan.TryParse(car.WorkStartTime, CultureInfo.InvariantCulture, out var workStart);
            var start = DateTime.Today + workStart;
            var time = start;
            var position = car.InitialPosition;
            double length = 0;
            carResult.Route.Add(new Delivery.DeliveryResultPoint
            {
                Coordinates = position, ArrivalTime = time, Type = 0, Description = "Начало маршрута"
            });
            foreach (var stop in stops)
            {
                var target = stop.IsLoading ? stop.Order.LoadPosition : stop.Order.HandOverPosition;
                var metres = Distance(position, target);
                length += metres;
                time = time.AddSeconds(Math.Round(metres / Speed));
                carResult.Route.Add(new Delivery.DeliveryResultPoint
                {
                    Coordinates = target,
                    ArrivalTime = time,
                    Type = stop.IsLoading ? 1u : 2u,
                    OrderId = stop.Order.Id,
                    Description = string.Format("Заказ {0}: {1} в {2:HH:mm}", stop.Order.Id, stop.IsLoading ? "погрузка" : "выдача", time)
                });
                time = time.AddMinutes(stop.IsLoading ? stop.Order.LoadDuration : stop.Order.HandOverDuration);
                position = target;
            }

            carResult.TotalRouteLength = (uint)Math.Round(length);
            carResult.TotalRouteTime = (uint)Math.Round((time - start).TotalSeconds);
            carResult.TotalOrdersCount = (uint)orders.Count;
            carResult.RouteStartTime = start.ToString("HH:mm");
            carResult.RouteEndTime = time.ToString("HH:mm");
            return carResult;
        }
    }
}
