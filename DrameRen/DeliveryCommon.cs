/*
 * Defines the Newtonsoft.Json shapes of a delivery routing request and of its result, plus helpers
 * for re-planning after a route is edited by hand. DeliveryRequest carries parameters, cars,
 * orders and zones, while DeliveryResult carries per-car routes and per-order car assignments.
 * MoveOrderInsideCar and MoveOrderToCar read the current result and build a smaller
 * "preDistributed" request that holds only the affected cars, with orders pinned through
 * AttachedCarId and route indices. UpdateResult merges a partial answer back by id. Request
 * objects and the result are changed in place along the way, and several ids are string hash codes
 * of names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace DrameRen
{
    public class GeoPoint
    {
        [JsonProperty("lat")] public double Latitude;
        [JsonProperty("lon")] public double Longtitude;
    }

    public class DeliveryParameters
    {
        [JsonProperty("optimizationMode")] public string OptimizationMode;
        [JsonProperty("distributionMethod")] public string DistributionMethod;
        [JsonProperty("multiTripTimeInterval")] public uint MultiTripTimeInterval;
        [JsonProperty("countPathFromGarage")] public bool CountPathFromGarage;
        [JsonProperty("countPathToGarage")] public bool CountPathToGarage;
        [JsonProperty("allowGarageInMultiTrip")] public bool AllowGarageInMultiTrip;
        [JsonProperty("visitEachPointOnlyOnce")] public bool VisitEachPointOnlyOnce;
        [JsonProperty("allowMultiTripRoutes")] public bool AllowMultiTripRoutes;
        [JsonProperty("useStackUnloading")] public bool UseStackUnloading;
        [JsonProperty("isGroupDelivery")] public bool IsGroupDelivery;
        [JsonProperty("includeAdditionsInRoute")] public bool IncludeAdditionsInRoute;
        [JsonProperty("additionalDistanceInPoint")] public int AdditionalDistanceInPoint;
        [JsonProperty("additionalTimeInPoint")] public int AdditionalTimeInPoint;
        [JsonProperty("multiDayRoutes")] public bool MultiDayRoutes;
        [JsonProperty("useTollRoads")] public bool UseTollRoads;
    }

    public class DeliveryCar
    {
        [JsonProperty("id")] public uint Id;
        [JsonProperty("initialPosition")] public GeoPoint InitialPosition;
        [JsonProperty("maxWeight")] public uint MaxWeight;
        [JsonProperty("maxVolume")] public uint MaxVolume;
        [JsonProperty("maxVolume2")] public uint MaxVolume2;
        [JsonProperty("maxCost")] public uint MaxCost;
        [JsonProperty("selfWeight")] public uint SelfWeight;
        [JsonProperty("maxRouteLength")] public uint MaxRouteLength;
        [JsonProperty("maxRouteTime")] public uint MaxRouteTime;
        [JsonProperty("fuelConsumptionPerKm")] public double FuelConsumptionPerKm;
        [JsonProperty("maxOrdersCount")] public uint MaxOrdersCount;
        /// <summary>
        /// Keeps the value 1 when the JSON omits the field.
        /// </summary>
        [JsonProperty("speedCoefficient")] public double SpeedCoefficient = 1;
        [JsonProperty("workStartTime")] public string WorkStartTime = "";
        [JsonProperty("workFinishTime")] public string WorkFinishTime = "";
        [JsonProperty("lunchStartTime")] public string LunchStartTime = "";
        [JsonProperty("lunchFinishTime")] public string LunchFinishTime = "";
        [JsonProperty("permit")] public string Permit = "";
        [JsonProperty("allowedLoadZones")] public List<uint> AllowedLoadZones = new List<uint>();
        [JsonProperty("allowedUnloadZones")] public List<uint> AllowedUnloadZones = new List<uint>();
        [JsonProperty("carType")] public uint CarType;
        [JsonProperty("cargoType")] public uint CargoType;
        [JsonProperty("width")] public uint Width;
        [JsonProperty("height")] public uint Height;
        [JsonProperty("workTime")] public string WorkTime = "";
        /// <summary>
        /// An integer defaulting to -1, unlike the bool flag of the same name in
        /// DeliveryParameters.
        /// </summary>
        [JsonProperty("useTollRoads")] public int UseTollRoads = -1;

        /// <summary>
        /// Splits a semicolon-separated list and drops empty entries, so "A;;B" adds two ids. Each
        /// name is stored as its string hash code cast to uint; the names themselves are not kept,
        /// and a repeated name adds a repeated id.
        /// </summary>
        public void FillZoneListFromString(string zoneList,bool isLoadZones)
        {
            string[] zones = zoneList.Split(';');
            foreach (string zoneName in zones.Where(zoneName => !String.IsNullOrEmpty(zoneName)))
            {
                if (isLoadZones)
                {
                    AllowedLoadZones.Add((uint)zoneName.GetHashCode());
                }
                else
                {
                    AllowedUnloadZones.Add((uint)zoneName.GetHashCode());
                }
            }
        }
    }

    public class DeliveryOrder
    {
        [JsonProperty("id")] public uint Id;
        [JsonProperty("loadPosition")] public GeoPoint LoadPosition;
        [JsonProperty("handOverPosition")] public GeoPoint HandOverPosition;
        [JsonProperty("priority")] public uint Priority;
        [JsonProperty("weight")] public uint Weight;
        [JsonProperty("volume")] public uint Volume;
        [JsonProperty("carVolumeUsage")] public uint CarVolumeUsage;
        [JsonProperty("cost")] public uint Cost;
        [JsonProperty("loadStartTime")] public string LoadStartTime = "";
        [JsonProperty("loadFinishTime")] public string LoadFinishTime = "";
        [JsonProperty("handOverStartTime")] public string HandOverStartTime = "";
        [JsonProperty("handOverFinishTime")] public string HandOverFinishTime = "";
        [JsonProperty("loadDuration")] public uint LoadDuration;
        [JsonProperty("handOverDuration")] public uint HandOverDuration;
        [JsonProperty("loadTime")] public string LoadTime = "";
        [JsonProperty("handOverTime")] public string HandOverTime = "";
        [JsonProperty("maxTransportationTime")] public uint MaxTransportationTime;
        [JsonProperty("attachedCarId")] public uint AttachedCarId;
        [JsonProperty("carTypes")] public List<uint> CarTypes = new List<uint>();
        /// <summary>
        /// -1 marks a point with no fixed position in the route. MoveOrderInsideCar assigns
        /// positions starting at 1, and MoveOrderToCar resets them to -1.
        /// </summary>
        [JsonProperty("loadPointIndexInRoute")] public int LoadPointIndexInRoute = -1;
        [JsonProperty("handOverPointIndexInRoute")] public int HandOverPointIndexInRoute = -1;

        /// <summary>
        /// Uses the same hashing as DeliveryCar.FillZoneListFromString, so equal names on orders
        /// and cars map to equal ids.
        /// </summary>
        public void FillCarTypesFromString(string carTypes)
        {
            string[] cars = carTypes.Split(';');
            foreach (string carType in cars.Where(carType => !String.IsNullOrEmpty(carType)))
            {
                CarTypes.Add((uint)carType.GetHashCode());
            }
        }

        public void SetPointIndex(int index, bool isLoading)
        {
            if (isLoading)
            {
                LoadPointIndexInRoute = index;
            }
            else
            {
                HandOverPointIndexInRoute = index;
            }
        }
    }

    public class DeliveryZone
    {
        [JsonProperty("id")] public uint Id;
        [JsonProperty("metrics")] public string Metrics;
    }

    public class DeliveryRequestData
    {
        [JsonProperty("parameters")] public DeliveryParameters Parameters = new DeliveryParameters();
        [JsonProperty("cars")] public List<DeliveryCar> Cars = new List<DeliveryCar>();
        [JsonProperty("orders")] public List<DeliveryOrder> Orders = new List<DeliveryOrder>();
        [JsonProperty("zones")] public List<DeliveryZone> Zones = new List<DeliveryZone>();
    }

    public class DeliveryRequest
    {
        [JsonProperty("sessionId")] public uint SessionId;
        [JsonProperty("accessKey")] public string AccessKey;
        /// <summary>
        /// Initialized so that a new request already has empty lists, which the Move methods add to
        /// directly.
        /// </summary>
        [JsonProperty("deliveryData")] public DeliveryRequestData DeliveryData = new DeliveryRequestData();

        /// <summary>
        /// Builds a request for one car only. It keeps that car's current orders but renumbers
        /// their load (type 1) and hand-over (type 2) points from 1, so the moved point sits just
        /// before the chosen next point. Parameters and the orders are the same instances as in
        /// this request, so the DistributionMethod and AttachedCarId assignments below change them
        /// here too.
        /// </summary>
        public DeliveryRequest MoveOrderInsideCar(uint carId, uint jobId, bool isLoadingPoint,uint nextJobId,bool isNextLoading, DeliveryResult deliveryResult)
        {
            DeliveryRequest resultRequest = new DeliveryRequest
                {
                    AccessKey = AccessKey,
                    SessionId = SessionId,
                    DeliveryData = { Parameters = DeliveryData.Parameters }
                };
            resultRequest.DeliveryData.Parameters.DistributionMethod = "preDistributed";
            DeliveryCar deliveryCar = DeliveryData.Cars.Single(c => c.Id == carId);
            resultRequest.DeliveryData.Cars.Add(deliveryCar);
            foreach (uint orderId in deliveryResult.GetAllOrdersByCarId(carId))
            {
                DeliveryOrder deliveryOrder = DeliveryData.Orders.Single(o => o.Id == orderId);
                deliveryOrder.AttachedCarId = carId;
                resultRequest.DeliveryData.Orders.Add(deliveryOrder);
            }
            int index = 1;
            List<DeliveryResultPoint> deliveryPoints = deliveryResult.Cars.Single(c => c.CarId == carId).Route;
            // Worked example: for route L5, H5, L7, H7, moving L7 before H5 gives L5=1, L7=2,
            // H5=3, H7=4. The original L7 entry is skipped because it matches jobId with the right
            // kind.
            foreach (DeliveryResultPoint point in deliveryPoints.Where(p=>p.Type == 1 || p.Type ==2))
            {
                bool isRightIndex = (isLoadingPoint && point.Type == 1) || (!isLoadingPoint && point.Type == 2);

                // Points other than the moved one keep their relative order. If nextJobId never
                // matches, the moved point gets no new index from this loop.
                if (point.OrderId != jobId || !isRightIndex)
                {
                    isRightIndex = (isNextLoading && point.Type == 1) || (!isNextLoading && point.Type == 2);
                    if (point.OrderId == nextJobId && isRightIndex)
                    {
                        resultRequest.SetOrderPointIndex(jobId, index,isLoadingPoint);
                        index++;
                    }
                    // Route points without an order id get no index and do not advance the
                    // counter.
                    if (point.OrderId != null)
                    {
                        resultRequest.SetOrderPointIndex(point.OrderId.Value, index, point.Type == 1);
                        index++;
                    }
                }
            }
            return resultRequest;
        }

        /// <summary>
        /// Moves order jobId to car carId, where 0 means unassigned. The returned request holds the
        /// old car (if any) and the new car, each with its orders pinned but with positions reset
        /// to -1, so both routes are sequenced anew. The result is changed at once: both cars'
        /// routes are cleared, and the moved order's car and times are blanked.
        /// </summary>
        public DeliveryRequest MoveOrderToCar(uint carId, uint jobId, DeliveryResult deliveryResult)
        {
            DeliveryRequest resultRequest = new DeliveryRequest
                {
                    AccessKey = AccessKey,
                    SessionId = SessionId,
                    DeliveryData = { Parameters = DeliveryData.Parameters }
                };
            resultRequest.DeliveryData.Parameters.DistributionMethod = "preDistributed";
            DeliveryOrderResult calculatedOrder = deliveryResult.Orders.Single(o => o.OrderId == jobId);
            // CarId 0 means the order is currently unassigned, so there is no old car to re-plan.
            if (calculatedOrder.CarId != 0)
            {
                DeliveryCar deliveryCar = DeliveryData.Cars.Single(c => c.Id == calculatedOrder.CarId);
                resultRequest.DeliveryData.Cars.Add(deliveryCar);
                foreach (uint orderId in deliveryResult.GetAllOrdersByCarId(calculatedOrder.CarId))
                {
                    // The moved order is left out of its old car's order list.
                    if (orderId != jobId)
                    {
                        DeliveryOrder deliveryOrder = DeliveryData.Orders.Single(o => o.Id == orderId);
                        deliveryOrder.AttachedCarId = calculatedOrder.CarId;
                        deliveryOrder.LoadPointIndexInRoute = -1;
                        deliveryOrder.HandOverPointIndexInRoute = -1;
                        resultRequest.DeliveryData.Orders.Add(deliveryOrder);
                    }
                }
                // The old car's route and totals are emptied in the result, and the order is
                // marked unassigned there, before any new plan exists.
                deliveryResult.ClearCarResult(calculatedOrder.CarId);
                calculatedOrder.CarId = 0;
                calculatedOrder.LoadTime = "";
                calculatedOrder.HandOverTime = "";
            }
            if (carId != 0)
            {
                DeliveryCar deliveryCar = DeliveryData.Cars.Single(c => c.Id == carId);
                resultRequest.DeliveryData.Cars.Add(deliveryCar);
                // Read before the moved order is added, so the target car's existing orders come
                // first and jobId is appended last.
                foreach (uint orderId in deliveryResult.GetAllOrdersByCarId(carId))
                {
                    DeliveryOrder deliveryOrder = DeliveryData.Orders.Single(o => o.Id == orderId);
                    deliveryOrder.AttachedCarId = carId;
                    deliveryOrder.LoadPointIndexInRoute = -1;
                    deliveryOrder.HandOverPointIndexInRoute = -1;
                    resultRequest.DeliveryData.Orders.Add(deliveryOrder);
                }
                DeliveryOrder order = DeliveryData.Orders.Single(o => o.Id == jobId);
                order.AttachedCarId = carId;
                order.LoadPointIndexInRoute = -1;
                order.HandOverPointIndexInRoute = -1;
                resultRequest.DeliveryData.Orders.Add(order);
                deliveryResult.ClearCarResult(carId);
            }
            return resultRequest;
        }

        /// <summary>
        /// Single throws unless exactly one order has this id, so the order must already be in
        /// DeliveryData.Orders.
        /// </summary>
        public void SetOrderPointIndex(uint orderId, int index, bool isLoading)
        {
            DeliveryOrder order = DeliveryData.Orders.Single(o => o.Id == orderId);
            order.SetPointIndex(index, isLoading);
        }
    }

    public class DeliveryResultPoint
    {
        [JsonProperty("coordinates")] public GeoPoint Coordinates;
        [JsonProperty("description")] public string Description;
        [JsonProperty("arrivalTime")] public DateTime ArrivalTime;
        /// <summary>
        /// Types 1 and 2 are handled in this file as an order's load and hand-over points, and type
        /// 10 is skipped when route positions are counted.
        /// </summary>
        [JsonProperty("type")] public uint Type;
        /// <summary>
        /// Null for route points that belong to no order.
        /// </summary>
        [JsonProperty("orderId")] public uint? OrderId;
        [JsonProperty("volumeUsed")] public uint? VolumeUsed;
        [JsonProperty("errorMessage")] public string ErrorMessage;
    }

    public class DeliveryOrderResult
    {
        [JsonProperty("orderId")] public uint OrderId;
        [JsonProperty("carId")] public uint CarId;
        [JsonProperty("loadTime")] public string LoadTime;
        [JsonProperty("handOverTime")] public string HandOverTime;
    }

    public class DeliveryCarResult
    {
        [JsonProperty("carId")] public uint CarId;
        [JsonProperty("totalRouteLength")] public uint TotalRouteLength;
        [JsonProperty("totalRouteTime")] public uint TotalRouteTime;
        [JsonProperty("totalOrdersCount")] public uint TotalOrdersCount;
        [JsonProperty("routeStartTime")] public string RouteStartTime;
        [JsonProperty("routeEndTime")] public string RouteEndTime;
        [JsonProperty("errorPointsCount")] public uint ErrorPointsCount;
        [JsonProperty("route")] public List<DeliveryResultPoint> Route;
    }

    public class DeliveryResult
    {
        [JsonProperty("cars")] public List<DeliveryCarResult> Cars;
        [JsonProperty("orders")] public List<DeliveryOrderResult> Orders;

        /// <summary>
        /// Compares each id, cast to int, with the name's string hash code, matching the way ids
        /// are built from names. Returns null when nothing matches.
        /// </summary>
        public DeliveryOrderResult GetOrderByName(string name)
        {
            return Orders.FirstOrDefault(order => (int)order.OrderId == name.GetHashCode());
        }

        public List<uint> GetAllOrdersByCarId(uint carId)
        {
            return Orders.Where(o => o.CarId == carId).Select(o=>o.OrderId).ToList();
        }

        /// <summary>
        /// Returns the zero-based position of the order's load or hand-over point among the car's
        /// route points, ignoring type 10 points. For route [type 10, L3, H3] with isLoading false,
        /// the result is 1. If the point is missing, the last position counted is returned, or -1
        /// for an empty route. Throws if the order or its car is not found exactly once.
        /// </summary>
        public int GetOrderIndex(uint orderId, bool isLoading)
        {
            int index = -1;
            DeliveryCarResult car = Cars.Single(c => c.CarId == Orders.Single(o => o.OrderId == orderId).CarId);
            foreach (DeliveryResultPoint point in car.Route.Where(point => point.Type != 10))
            {
                index++;
                if (point.OrderId == orderId && point.Type == 1 && isLoading) return index;
                if (point.OrderId == orderId && point.Type == 2 && !isLoading) return index;
            }
            return index;
        }

        /// <summary>
        /// Replaces entries by id with those in newData and appends them at the end, so list order
        /// changes. Cars and orders absent from newData are left as they were.
        /// </summary>
        public void UpdateResult(DeliveryResult newData)
        {
            foreach (DeliveryCarResult car in newData.Cars)
            {
                Cars.RemoveAll(c=>c.CarId==car.CarId);
                Cars.Add(car);
            }
            foreach (DeliveryOrderResult order in newData.Orders)
            {
                Orders.RemoveAll(o => o.OrderId == order.OrderId);
                Orders.Add(order);
            }
        }

        /// <summary>
        /// Resets the car's totals, times and route in place. The entry stays in Cars, so later
        /// lookups by this id still find it.
        /// </summary>
        public void ClearCarResult(uint carId)
        {
            DeliveryCarResult car = Cars.Single(c => c.CarId == carId);
            car.TotalOrdersCount = 0;
            car.TotalRouteLength = 0;
            car.TotalRouteTime = 0;
            car.Route.Clear();
            car.ErrorPointsCount = 0;
            car.RouteEndTime = "";
            car.RouteStartTime = "";
        }
    }

    public class RoadVariants
    {
        [JsonProperty("width")] public List<uint> AvailableWidth;
        [JsonProperty("height")] public List<uint> AvailableHeight;
        [JsonProperty("weight")] public List<uint> AvailableWeight;
        [JsonProperty("priority")] public List<uint> AvailablePriority;
        [JsonProperty("cargo")] public List<double> AvailableCargo;
        [JsonProperty("permit")] public List<string> AvailablePermit;
    }
}
