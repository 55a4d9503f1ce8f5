// Заглушка сервера Obdavia: справочные данные из ObdaviaData.txt и поиск по ним адресов и городов
// вместо настоящего геокодера.
using System.Globalization;
using Newtonsoft.Json;
using PriroNia;

namespace ObdaviaServer
{
    public class ObdaviaData
    {
        class Place<T>
        {
            public T Found;
            public double Lat;
            public double Lon;
        }

        public RoadVariants RoadVariants = new RoadVariants();
        readonly List<Place<FoundCity>> _cities = new List<Place<FoundCity>>();
        readonly List<Place<FoundAddress>> _addresses = new List<Place<FoundAddress>>();

        public static ObdaviaData Load(string path)
        {
            var data = new ObdaviaData();
            foreach (var line in File.ReadAllLines(path).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var f = line.Split('|');
                switch (f[0])
                {
                    case "road":
                        var values = f[2].Split(';', StringSplitOptions.RemoveEmptyEntries);
                        var numbers = f[1] == "permit" ? null : values.Select(uint.Parse).ToList();
                        switch (f[1])
                        {
                            case "width": data.RoadVariants.AvailableWidth = numbers; break;
                            case "height": data.RoadVariants.AvailableHeight = numbers; break;
                            case "weight": data.RoadVariants.AvailableWeight = numbers; break;
                            case "priority": data.RoadVariants.AvailablePriority = numbers; break;
                            case "cargo": data.RoadVariants.AvailableCargo = numbers; break;
                            case "permit": data.RoadVariants.AvailablePermit = values.ToList(); break;
                        }
                        break;
                    case "city":
                        data._cities.Add(new Place<FoundCity>
                        {
                            Found = new FoundCity { City = f[1], Region = f[2], Ao = f[3], Province = f[4], Country = f[5] },
                            Lat = Coordinate(f[6]),
                            Lon = Coordinate(f[7])
                        });
                        break;
                    case "address":
                        data._addresses.Add(new Place<FoundAddress>
                        {
                            Found = new FoundAddress
                            {
                                StreetName = f[1], StreetType = f[2], Toponim = f[3], City = f[4], Region = f[5],
                                Ao = f[6], Province = f[7], Country = f[8], House = f[9]
                            },
                            Lat = Coordinate(f[10]),
                            Lon = Coordinate(f[11])
                        });
                        break;
                }
            }
            return data;
        }

        static double Coordinate(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Совпадение без учета регистра; пустое значение запроса подходит ко всему, значение с '*' в конце - префикс
        /// </summary>
        static bool Matches(string requested, string value)
        {
            if (string.IsNullOrEmpty(requested))
                return true;
            return requested.EndsWith("*")
                ? value.StartsWith(requested.TrimEnd('*'), StringComparison.OrdinalIgnoreCase)
                : value.Equals(requested, StringComparison.OrdinalIgnoreCase);
        }

        public AddressResponse FindAddresses(AddressRequestData request)
        {
            var matches = _addresses.Where(a =>
                Matches(request.StreetName, a.Found.StreetName) && Matches(request.StreetType, a.Found.StreetType) &&
                Matches(request.Toponim, a.Found.Toponim) && Matches(request.City, a.Found.City) &&
                Matches(request.Region, a.Found.Region) && Matches(request.Ao, a.Found.Ao) &&
                Matches(request.Province, a.Found.Province) && Matches(request.Country, a.Found.Country) &&
                Matches(request.House, a.Found.House)).ToList();
            if (request.StreetName.EndsWith("*"))
            {
                // При вводе улицы - по одной записи на улицу, без дома
                matches = matches
                    .Select(a => new Place<FoundAddress> { Found = WithoutHouse(a.Found), Lat = a.Lat, Lon = a.Lon })
                    .GroupBy(a => JsonConvert.SerializeObject(a.Found))
                    .Select(street => street.First()).ToList();
            }
            return new AddressResponse
            {
                FirstLat = matches.Select(a => a.Lat).FirstOrDefault(),
                FirstLon = matches.Select(a => a.Lon).FirstOrDefault(),
                FoundAddresses = matches.Select(a => a.Found).ToList()
            };
        }

        static FoundAddress WithoutHouse(FoundAddress a)
        {
            return new FoundAddress
            {
                StreetName = a.StreetName, StreetType = a.StreetType, Toponim = a.Toponim, City = a.City,
                Region = a.Region, Ao = a.Ao, Province = a.Province, Country = a.Country, House = ""
            };
        }

        public CityResponse FindCities(CityRequestData request)
        {
            var matches = _cities.Where(c =>
                Matches(request.City, c.Found.City) && Matches(request.Region, c.Found.Region) &&
                Matches(request.Ao, c.Found.Ao) && Matches(request.Province, c.Found.Province) &&
                Matches(request.Country, c.Found.Country)).ToList();
            return new CityResponse
            {
                FirstLat = matches.Select(c => c.Lat).FirstOrDefault(),
                FirstLon = matches.Select(c => c.Lon).FirstOrDefault(),
                FoundCities = matches.Select(c => c.Found).ToList()
            };
        }
    }
}
