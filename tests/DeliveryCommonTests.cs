/*
 * Tests the helpers that turn a planned delivery result into a new request when an order is moved
 * between cars or its stops are reordered inside one car. They also cover lookups and merges on
 * the result, and the parsing of semicolon-separated name lists. Each test builds a fresh request
 * (three cars, four orders, session 5) and a fresh result (car 1 with orders 10 and 11, car 2 with
 * order 12, car 3 empty, order 13 unassigned). The move helpers change the result in place, so
 * fresh fixtures keep one test from affecting another, and every expected value below is traced
 * from these two fixtures.
 */
using System.Collections.Generic;
using System.Linq;
using DrameRen;
using Xunit;

namespace Obdavia.Tests
{
    public class DeliveryCommonTests
    {
        const uint Car1 = 1, Car2 = 2, Car3 = 3;
        const uint Order10 = 10, Order11 = 11, Order12 = 12, Order13 = 13;

        /// <summary>
        /// Builds a route point with the given type code and order. In the fixtures, type 0 opens
        /// each non-empty route, 1 marks a loading and 2 a handover, which is how the isLoading
        /// true and false cases below line up. One point of type 10 must be skipped when counting.
        /// </summary>
        static DeliveryResultPoint Point(uint type, uint? orderId)
        {
            return new DeliveryResultPoint { Type = type, OrderId = orderId, Coordinates = new GeoPoint() };
        }

        /// <summary>
        /// Every order starts with route indices 7 and 8, and the method starts as "auto". Expected
        /// values of -1, 1 to 4 or "preDistributed" can therefore only come from the helper under
        /// test rewriting them.
        /// </summary>
        static DeliveryRequest Request()
        {
            var request = new DeliveryRequest { SessionId = 5, AccessKey = "key" };
            request.DeliveryData.Parameters.DistributionMethod = "auto";
            foreach (var carId in new[] { Car1, Car2, Car3 })
                request.DeliveryData.Cars.Add(new DeliveryCar { Id = carId });
            foreach (var orderId in new[] { Order10, Order11, Order12, Order13 })
                request.DeliveryData.Orders.Add(new DeliveryOrder { Id = orderId, LoadPointIndexInRoute = 7, HandOverPointIndexInRoute = 8 });
            return request;
        }

        // Машина 1 везет заказы 10 и 11, машина 2 - заказ 12, машина 3 пуста, заказ 13 не распределен
        static DeliveryResult Result()
        {
            return new DeliveryResult
            {
                Cars = new List<DeliveryCarResult>
                {
                    new DeliveryCarResult
                    {
                        // Car 1's route holds a type 10 point between the two loadings, so list
                        // positions and route indices differ from that point on. The length of
                        // 1000 is set so that clearing it is visible.
                        CarId = Car1, TotalOrdersCount = 2, TotalRouteLength = 1000, RouteStartTime = "09:00",
                        Route = new List<DeliveryResultPoint>
                        {
                            Point(0, null), Point(1, Order10), Point(10, null), Point(1, Order11), Point(2, Order10), Point(2, Order11)
                        }
                    },
                    new DeliveryCarResult
                    {
                        CarId = Car2, TotalOrdersCount = 1,
                        Route = new List<DeliveryResultPoint> { Point(0, null), Point(1, Order12), Point(2, Order12) }
                    },
                    new DeliveryCarResult { CarId = Car3, Route = new List<DeliveryResultPoint>() }
                },
                Orders = new List<DeliveryOrderResult>
                {
                    new DeliveryOrderResult { OrderId = Order10, CarId = Car1, LoadTime = "09:10", HandOverTime = "09:40" },
                    new DeliveryOrderResult { OrderId = Order11, CarId = Car1, LoadTime = "09:20", HandOverTime = "09:50" },
                    new DeliveryOrderResult { OrderId = Order12, CarId = Car2, LoadTime = "09:15", HandOverTime = "09:45" },
                    new DeliveryOrderResult { OrderId = Order13, CarId = 0, LoadTime = "", HandOverTime = "" }
                }
            };
        }

        /// <summary>
        /// Single throws when the id is missing or repeated, so each use also checks that the order
        /// appears exactly once in the request.
        /// </summary>
        static DeliveryOrder Order(DeliveryRequest request, uint id)
        {
            return request.DeliveryData.Orders.Single(o => o.Id == id);
        }

        [Fact]
        public void MoveOrderToCar_AssignedOrderToAnotherCar()
        {
            var result = Result();
            // Order 10 moves from car 1 to car 2. The new request must carry only the two cars
            // involved, switch to pre-distributed mode and pin every order to its car, and the
            // passed result is cleared for both cars.
            var moved = Request().MoveOrderToCar(Car2, Order10, result);

            Assert.Equal(5u, moved.SessionId);
            Assert.Equal("key", moved.AccessKey);
            Assert.Equal("preDistributed", moved.DeliveryData.Parameters.DistributionMethod);
            Assert.Equal(new[] { Car1, Car2 }, moved.DeliveryData.Cars.Select(c => c.Id));
            // The order list is car 1's remaining order 11, then car 2's order 12, then the moved
            // order 10 at the end.
            Assert.Equal(new[] { Order11, Order12, Order10 }, moved.DeliveryData.Orders.Select(o => o.Id));
            Assert.Equal(Car1, Order(moved, Order11).AttachedCarId);
            Assert.Equal(Car2, Order(moved, Order12).AttachedCarId);
            Assert.Equal(Car2, Order(moved, Order10).AttachedCarId);
            // All route indices are reset to -1, so neither car keeps a fixed stop order after the
            // move.
            Assert.All(moved.DeliveryData.Orders, o => Assert.Equal(-1, o.LoadPointIndexInRoute));
            Assert.All(moved.DeliveryData.Orders, o => Assert.Equal(-1, o.HandOverPointIndexInRoute));

            // The result object itself is changed: both affected cars lose their routes and
            // totals, and order 10 loses its car and times.
            Assert.Empty(result.Cars.Single(c => c.CarId == Car1).Route);
            Assert.Equal(0u, result.Cars.Single(c => c.CarId == Car1).TotalRouteLength);
            Assert.Empty(result.Cars.Single(c => c.CarId == Car2).Route);
            var order = result.Orders.Single(o => o.OrderId == Order10);
            Assert.Equal(0u, order.CarId);
            Assert.Equal("", order.LoadTime);
        }

        [Fact]
        public void MoveOrderToCar_ZeroTakesOrderOffItsCar()
        {
            var result = Result();
            // Car 0 stands for no car. Order 11 leaves the request entirely, leaving only car 1
            // with its other order, 10.
            var moved = Request().MoveOrderToCar(0, Order11, result);

            Assert.Equal(new[] { Car1 }, moved.DeliveryData.Cars.Select(c => c.Id));
            Assert.Equal(new[] { Order10 }, moved.DeliveryData.Orders.Select(o => o.Id));
            Assert.Equal(0u, result.Orders.Single(o => o.OrderId == Order11).CarId);
            Assert.Empty(result.Cars.Single(c => c.CarId == Car1).Route);
            // Car 2 is not involved, so its three-point route in the result stays as it was.
            Assert.Equal(3, result.Cars.Single(c => c.CarId == Car2).Route.Count);
        }

        [Fact]
        public void MoveOrderToCar_UnassignedOrderToEmptyCar()
        {
            var result = Result();
            // Order 13 had car 0 in the result, so only the target car 3 appears, with the order
            // attached to it.
            var moved = Request().MoveOrderToCar(Car3, Order13, result);

            Assert.Equal(new[] { Car3 }, moved.DeliveryData.Cars.Select(c => c.Id));
            Assert.Equal(new[] { Order13 }, moved.DeliveryData.Orders.Select(o => o.Id));
            Assert.Equal(Car3, Order(moved, Order13).AttachedCarId);
        }

        [Fact]
        public void MoveOrderInsideCar_PlacesPointBeforeChosenAndRenumbers()
        {
            var result = Result();
            // Передачу заказа 11 ставим перед передачей заказа 10
            var moved = Request().MoveOrderInsideCar(Car1, Order11, false, Order10, false, result);

            Assert.Equal("preDistributed", moved.DeliveryData.Parameters.DistributionMethod);
            Assert.Equal(new[] { Car1 }, moved.DeliveryData.Cars.Select(c => c.Id));
            // Only the reordered car and its orders are sent, all pinned to car 1.
            Assert.Equal(new[] { Order10, Order11 }, moved.DeliveryData.Orders.Select(o => o.Id));
            Assert.All(moved.DeliveryData.Orders, o => Assert.Equal(Car1, o.AttachedCarId));
            // Car 1's stops, leaving out the start and the type 10 point, are load 10, load 11,
            // hand 10, hand 11. Putting hand 11 before hand 10 gives load 10, load 11, hand 11,
            // hand 10, numbered 1 to 4 from the first stop after the start.
            Assert.Equal(1, Order(moved, Order10).LoadPointIndexInRoute);
            Assert.Equal(2, Order(moved, Order11).LoadPointIndexInRoute);
            Assert.Equal(3, Order(moved, Order11).HandOverPointIndexInRoute);
            Assert.Equal(4, Order(moved, Order10).HandOverPointIndexInRoute);
        }

        [Fact]
        public void MoveOrderInsideCar_LoadPointToTheFront()
        {
            // With isLoading true on both sides, load 11 goes before load 10, so the order load
            // 11, load 10, hand 10, hand 11 is numbered 1 to 4.
            var moved = Request().MoveOrderInsideCar(Car1, Order11, true, Order10, true, Result());

            Assert.Equal(1, Order(moved, Order11).LoadPointIndexInRoute);
            Assert.Equal(2, Order(moved, Order10).LoadPointIndexInRoute);
            Assert.Equal(3, Order(moved, Order10).HandOverPointIndexInRoute);
            Assert.Equal(4, Order(moved, Order11).HandOverPointIndexInRoute);
        }

        /// <summary>
        /// Car 1's list is start, load 10, type 10, load 11, hand 10, hand 11. With the type 10
        /// point skipped, load 11 sits at position 3 but gets index 2, and hand 11 gets 4. In car
        /// 2's list hand 12 is 2, with nothing to skip.
        /// </summary>
        [Theory]
        [InlineData(Order10, true, 1)]
        [InlineData(Order11, true, 2)]
        [InlineData(Order11, false, 4)]
        [InlineData(Order12, false, 2)]
        public void GetOrderIndex_SkipsType10Points(uint orderId, bool isLoading, int expected)
        {
            Assert.Equal(expected, Result().GetOrderIndex(orderId, isLoading));
        }

        [Fact]
        public void UpdateResult_ReplacesCarsAndOrdersById()
        {
            var result = Result();
            // Only car 3 and order 13 are passed in. Entries with matching ids are replaced and
            // all others stay.
            result.UpdateResult(new DeliveryResult
            {
                Cars = new List<DeliveryCarResult> { new DeliveryCarResult { CarId = Car3, TotalOrdersCount = 1, Route = new List<DeliveryResultPoint>() } },
                Orders = new List<DeliveryOrderResult> { new DeliveryOrderResult { OrderId = Order13, CarId = Car3, LoadTime = "10:00" } }
            });

            // The counts stay at 3 and 4, so replacement adds no duplicates, and the by-car lookup
            // already sees order 13's new car.
            Assert.Equal(3, result.Cars.Count);
            Assert.Equal(1u, result.Cars.Single(c => c.CarId == Car3).TotalOrdersCount);
            Assert.Equal(4, result.Orders.Count);
            Assert.Equal(Car3, result.Orders.Single(o => o.OrderId == Order13).CarId);
            Assert.Equal(new[] { Order13 }, result.GetAllOrdersByCarId(Car3));
        }

        [Fact]
        public void GetOrderByName_FindsOrderByNameHash()
        {
            var result = Result();
            // The id is the name's hash taken in this process. String hash codes are not
            // guaranteed to match between processes, so the id is computed here rather than
            // written as a number.
            result.Orders.Add(new DeliveryOrderResult { OrderId = (uint)"Заказ 1".GetHashCode(), CarId = Car2 });

            Assert.Equal(Car2, result.GetOrderByName("Заказ 1").CarId);
            Assert.Null(result.GetOrderByName("Заказ 2"));
        }

        [Fact]
        public void FillFromString_SkipsEmptyNames()
        {
            var car = new DeliveryCar();
            // True fills the load-zone list with the hash of each name. Empty pieces between or
            // after semicolons are dropped, so "Центр;;Север;" gives two entries.
            car.FillZoneListFromString("Центр;;Север;", true);
            car.FillZoneListFromString("", false);
            var order = new DeliveryOrder();
            order.FillCarTypesFromString(";Газель;");

            Assert.Equal(new[] { (uint)"Центр".GetHashCode(), (uint)"Север".GetHashCode() }, car.AllowedLoadZones);
            Assert.Empty(car.AllowedUnloadZones);
            // A leading and a trailing semicolon still leave only one car type.
            Assert.Equal(new[] { (uint)"Газель".GetHashCode() }, order.CarTypes);
        }
    }
}
