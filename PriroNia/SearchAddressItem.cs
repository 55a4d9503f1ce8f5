using System;
using System.Linq;
using System.Text;

namespace PriroNia
{
    /// <summary>
    /// Элемент выпадающего списка найденного адреса
    /// </summary>
    public class SearchAddressItem
    {
        /// <summary>
        /// Страна
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Регион (для России)
        /// </summary>
        public string Province { get; set; }

        /// <summary>
        /// Административная округа/район внутри города
        /// </summary>
        public string AO { get; set; }

        /// <summary>
        /// Район области
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// Город
        /// </summary>
        public string Settlement { get; set; }
        /// <summary>
        /// Топоним (например, "тер ДНТ" или "мкр-н")
        /// </summary>
        public string Toponim { get; set; }
        /// <summary>
        /// Название улицы
        /// </summary>
        public string StreetName { get; set; }
        /// <summary>
        /// Тип улицы
        /// </summary>
        public string StreetType { get; set; }
        /// <summary>
        /// Номер дома
        /// </summary>
        public string House { get; set; }
        /// <summary>
        /// Широта адреса в точке соответствия в WGS84
        /// </summary>
        public double Lat { get; set; }
        /// <summary>
        /// Долгота адреса в точке соответствия в WGS84
        /// </summary>
        public double Lon { get; set; }

        #region Кэширование результатов конкатенаций и разных округлений строк, для повышения производительности автокомплита

        /// <summary>
        /// Отображаемый в списке автокомплита адрес
        /// </summary>
        public string AutocompliteText { get; set; }
        /// <summary>
        /// Отображаемый в списке автокомплита адрес без дома
        /// </summary>
        public string AutocompliteTextWithoutHouse { get; set; }

        /// <summary>
        /// Адрес только с населенным пунктом и вышестоящей иерархией
        /// </summary>
        public string AddressSettlementText { get; set; }

        /// <summary>
        /// Строка-запрос для окончательного поиска
        /// </summary>
        public string SearchQuery { get; set; }
        /// <summary>
        /// Строка-запрос для окончательного поиска с домом
        /// </summary>
        public string SearchQueryWithHouse { get; set; }
        #endregion

        /// <summary>
        /// Инициализация экземпляра
        /// </summary>
        public SearchAddressItem()
        {
        }
        /// <summary>
        /// Конструктор для создания на основе найденного адреса
        /// </summary>
        /// <param name="address"></param>
        /// <param name="appendHouse"></param>
        public SearchAddressItem(FoundAddress address, bool appendHouse)
        {
            Country = address.Country.ToCamelCase();
            Province = address.Province.ToCamelCase();
            AO = address.Ao.ToCamelCase();
            Region = address.Region.ToCamelCase();
            Settlement = address.City.ToCamelCase();
            Toponim = address.Toponim.ToCamelCase();
            StreetName = address.StreetName.ToCamelCase();
            // StreetType is only lower-cased, not passed through ToCamelCase. A null StreetType
            // throws here.
            StreetType = address.StreetType.ToLowerInvariant();
            // Without appendHouse, House is the empty string, so the strings that include the
            // house are built with an empty house.
            House = appendHouse ? address.House : "";
            // The found address has no coordinates to copy. Lat and Lon stay 0 until the caller
            // sets them.
            Lat = 0;
            Lon = 0;
            // The cached strings are computed once, here. If any property changes later, call
            // PreCalculateStrings again, or the cached strings keep the old text.
            PreCalculateStrings();
        }

        /// <summary>
        /// Загарантируем, что полностью найденные адреса с нормально отформатированными строками (первые буквы заглавные и т.д.), чтобы эти строки не создавались повторно и не добавляли проблем в автокомплите
        /// </summary>
        public void PreCalculateStrings()
        {
            // Both display texts share one builder. The text without the house is taken before the
            // house is appended.
            var builder = new StringBuilder(StreetName);
            builder.AppendAddressPart(StreetType);
            builder.AppendAddressPart(Toponim);
            AutocompliteTextWithoutHouse = builder.ToString();
            builder.Append(", " + House);
            AutocompliteText = builder.ToString();


            builder = new StringBuilder(Settlement);
            // For Moscow and Saint Petersburg the province is the city itself, so it is left out
            // to avoid showing the name twice. Equals compares ordinally and case-sensitively, and
            // it throws if Province or Settlement is null.
            if (!(Province.Equals("Москва") && Settlement.Equals("Москва")) && !(Province.Equals("Санкт-Петербург") && Settlement.Equals("Санкт-Петербург")))
            {
                builder.AppendAddressPart(Province);
            }
            builder.AppendAddressPart(Country);
            AddressSettlementText = builder.ToString();

            // Every part keeps a fixed comma-separated slot, even when empty. For example,
            // "Ленина", "ул", an empty Toponim, "Тверь", an empty Region and AO, "Тверская
            // Область" and "Россия" give "Ленина,ул,,Тверь,,,Тверская Область,Россия,".
            builder = new StringBuilder(StreetName);
            builder.Append("," + StreetType);
            builder.Append("," + Toponim);
            builder.Append("," + Settlement);
            builder.Append("," + Region);
            builder.Append("," + AO);
            builder.Append("," + Province);
            builder.Append("," + Country + ",");
            SearchQuery = builder.ToString();
            // The house goes after the trailing comma, so the example becomes "...,Россия,5".
            builder.Append(House);
            SearchQueryWithHouse = builder.ToString();
        }

        public override string ToString()
        {
            // This is null until PreCalculateStrings has run, for example after the parameterless
            // constructor.
            return AutocompliteText;
        }
    }
}
