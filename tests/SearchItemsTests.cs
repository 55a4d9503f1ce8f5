/*
 * Tests how geocoder search results are formatted for display and for a repeat query: case
 * conversion of upper-case address parts, joining of non-empty parts, and how an address or city
 * result builds its display text and its comma-separated search query. The fixtures use upper-case
 * names, so every expected string also shows the case conversion.
 */
using System.Text;
using PriroNia;
using Xunit;

namespace Obdavia.Tests
{
    public class SearchItemsTests
    {
        /// <summary>
        /// Each word split by a hyphen or dot gets a capital first letter and the rest in lower
        /// case, trailing spaces are trimmed, and null or empty input becomes "". The piece
        /// "д'АРТАНЬЯН" after the hyphen is kept unchanged.
        /// </summary>
        [Theory]
        [InlineData("САНКТ-ПЕТЕРБУРГ", "Санкт-Петербург")]
        [InlineData("ЗАПАД-д'АРТАНЬЯН", "Запад-д'АРТАНЬЯН")]
        [InlineData("им.ленина", "Им.Ленина")]
        [InlineData("москва  ", "Москва")]
        [InlineData("", "")]
        [InlineData(null, "")]
        public void ToCamelCase_FormatsAddressParts(string source, string expected)
        {
            Assert.Equal(expected, source.ToCamelCase());
        }

        [Fact]
        public void AppendAddressPart_SkipsEmptyParts()
        {
            // Empty and null parts add nothing; each other part is added after a comma and a
            // space.
            var building = new StringBuilder("Невский");
            building.AppendAddressPart("");
            building.AppendAddressPart(null);
            building.AppendAddressPart("проспект");

            Assert.Equal("Невский, проспект", building.ToString());
        }

        static FoundAddress NevskyAddress(string city, string province)
        {
            return new FoundAddress
            {
                StreetName = "НЕВСКИЙ", StreetType = "ПРОСПЕКТ", Toponim = "", City = city, Region = "",
                Ao = "ЦЕНТРАЛЬНЫЙ", Province = province, Country = "РОССИЯ", House = "28"
            };
        }

        [Fact]
        public void SearchAddressItem_WithHouse_BuildsTextAndStructuredQueries()
        {
            var item = new SearchAddressItem(NevskyAddress("САНКТ-ПЕТЕРБУРГ", "САНКТ-ПЕТЕРБУРГ"), true);

            Assert.Equal("Невский, проспект", item.AutocompliteTextWithoutHouse);
            Assert.Equal("Невский, проспект, 28", item.ToString());
            // The province equals the city here, so the settlement text shows the name once.
            Assert.Equal("Санкт-Петербург, Россия", item.AddressSettlementText);
            // The query lists street name, street type, Toponim, city, Region, Ao, province and
            // country, each followed by a comma, with empty fields left blank. The house is
            // appended after the final comma.
            Assert.Equal("Невский,проспект,,Санкт-Петербург,,Центральный,Санкт-Петербург,Россия,", item.SearchQuery);
            Assert.Equal(item.SearchQuery + "28", item.SearchQueryWithHouse);
            // MainWindow.SearchAddress разбирает запрос как структурный только при 9 частях
            Assert.Equal(9, item.SearchQueryWithHouse.Split(',').Length);
        }

        [Fact]
        public void SearchAddressItem_WithoutHouse_DropsHouseFromQuery()
        {
            // With the flag false the house is dropped even though the address has one. The
            // province differs from the city here, so it is shown.
            var item = new SearchAddressItem(NevskyAddress("ГАТЧИНА", "ЛЕНИНГРАДСКАЯ ОБЛ"), false);

            Assert.Equal("", item.House);
            Assert.Equal(item.SearchQuery, item.SearchQueryWithHouse);
            Assert.Equal("Гатчина, Ленинградская обл, Россия", item.AddressSettlementText);
        }

        /// <summary>
        /// The display text drops the province when it equals the city, as for Moscow and St
        /// Petersburg here. The query always keeps the city, Region, Ao, province and country
        /// fields.
        /// </summary>
        [Theory]
        [InlineData("МОСКВА", "МОСКВА", "Москва, Россия", "Москва,,,Москва,Россия,")]
        [InlineData("САНКТ-ПЕТЕРБУРГ", "САНКТ-ПЕТЕРБУРГ", "Санкт-Петербург, Россия", "Санкт-Петербург,,,Санкт-Петербург,Россия,")]
        [InlineData("ВЫБОРГ", "ЛЕНИНГРАДСКАЯ ОБЛ", "Выборг, Ленинградская обл, Россия", "Выборг,,,Ленинградская обл,Россия,")]
        public void SearchCityItem_KeepsProvinceExceptForCapitals(string city, string province, string text, string query)
        {
            var item = new SearchCityItem(new FoundCity { City = city, Region = "", Ao = "", Province = province, Country = "РОССИЯ" });

            Assert.Equal(text, item.ToString());
            Assert.Equal(query, item.SearchQuery);
        }
    }
}
