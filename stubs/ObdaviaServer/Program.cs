// Заглушка сервера Obdavia: простая замена настоящего сервера (маршрутизация, геокодер, планировщик доставки, тайлы),
// чтобы клиенты PriroNia и DeliveryDemo работали на этой машине. Настоящих расчетов по дорожному графу здесь нет.
using System.Text;
using BigGustave;
using Newtonsoft.Json;
using ObdaviaServer;
using PriroNia;
using Delivery = DrameRen;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
// Клиенты читают ответы поиска адреса и города в кодировке windows-1251
var searchEncoding = Encoding.GetEncoding("windows-1251");

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    // Порт из ObdaviaUrl в App.config обоих клиентов; --urls его переопределяет
    builder.WebHost.UseUrls("http://localhost:5055");
}
var app = builder.Build();

var data = ObdaviaData.Load(Path.Combine(AppContext.BaseDirectory, "ObdaviaData.txt"));
var blankTile = PngBuilder.FromBgra32Pixels(Enumerable.Repeat((byte)0xF2, 256 * 256 * 4).ToArray(), 256, 256, false).Save();
var lastSessionId = 0;

app.MapGet("/api/new_session", () => Interlocked.Increment(ref lastSessionId).ToString());

app.MapGet("/api/road_variants", () => Results.Text(JsonConvert.SerializeObject(data.RoadVariants), "application/json"));

app.MapGet("/api/tile/{z}/{x}/{y}", (int z, int x, int y) => Results.Bytes(blankTile, "image/png"));

app.MapPost("/api/route.obdavia", async (HttpRequest request) =>
{
    var routeRequest = await ReadBody<RouteRequest>(request);
    return string.IsNullOrEmpty(routeRequest.AccessKey)
        ? Results.Text("")
        : Results.Text(JsonConvert.SerializeObject(Planner.Route(routeRequest.RouteData)), "application/json");
});

app.MapPost("/api/address.obdavia", async (HttpRequest request) =>
{
    var addressRequest = await ReadBody<AddressRequest>(request);
    return string.IsNullOrEmpty(addressRequest.AccessKey)
        ? Results.Text("")
        : Results.Text(JsonConvert.SerializeObject(data.FindAddresses(addressRequest.AddressData)), "application/json", searchEncoding);
});

app.MapPost("/api/city.obdavia", async (HttpRequest request) =>
{
    var cityRequest = await ReadBody<CityRequest>(request);
    return string.IsNullOrEmpty(cityRequest.AccessKey)
        ? Results.Text("")
        : Results.Text(JsonConvert.SerializeObject(data.FindCities(cityRequest.CityData)), "application/json", searchEncoding);
});

app.MapPost("/api/delivery.obdavia", async (HttpRequest request) =>
{
    var deliveryRequest = await ReadBody<Delivery.DeliveryRequest>(request);
    return string.IsNullOrEmpty(deliveryRequest.AccessKey)
        ? Results.Text("")
        : Results.Text(JsonConvert.SerializeObject(Planner.Deliver(deliveryRequest.DeliveryData)), "application/json");
});

app.Run();

static async Task<T> ReadBody<T>(HttpRequest request)
{
    using var reader = new StreamReader(request.Body, Encoding.UTF8);
    return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
}
