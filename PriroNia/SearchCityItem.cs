using System;
using System.Linq;
using System.Text;

namespace PriroNia
{
    /// <summary>
    /// Элемент выпадающего списка найденного НП
    /// </summary>
    public class SearchCityItem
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
        /// Широта адреса в точке соответствия в WGS84
        /// </summary>
        public double Lat { get; set; }
        /// <summary>
        /// Долгота адреса в точке соответствия в WGS84
        /// </summary>
        public double Lon { get; set; }

        #region Кэширование результатов конкатенаций строк, для повышения производительности автокомплита

        /// <summary>
        /// Отображаемый в списке автокомплита адрес
        /// </summary>
        public string AutocompliteText { get; set; }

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
        public SearchCityItem()
        {
        }

        /// <summary>
        /// Конструктор для создания на основе найденного города
        /// </summary>
        /// <param name="city"></param>
        public SearchCityItem(FoundCity city)
        {
            Country = city.Country.ToCamelCase();
            Province = city.Province.ToCamelCase();
            AO = city.Ao.ToCamelCase();
            Region = city.Region.ToCamelCase();
            Settlement = city.City.ToCamelCase();
            // The found city has no coordinates to copy. Lat and Lon stay 0 until the caller sets
            // them.
            Lat = 0;
            Lon = 0;
            // The display text and query are computed once, here. If any property changes later,
            // call PreCalculateStrings again.
            PreCalculateStrings();
        }

        /// <summary>
        /// Загарантируем, что полностью найденные адреса с нормально отформатированными строками (первые буквы заглавные и т.д.), чтобы эти строки не создавались повторно и не добавляли проблем в автокомплите
        /// </summary>
        public void PreCalculateStrings()
        {
            var builder = new StringBuilder(Settlement);
            // For Moscow and Saint Petersburg the province equals the city, so it is not repeated.
            // The comparison is ordinal and case-sensitive, and a null Province or Settlement
            // throws.
            if (!(Province.Equals("Москва") && Settlement.Equals("Москва")) && !(Province.Equals("Санкт-Петербург") && Settlement.Equals("Санкт-Петербург")))
            {
                builder.AppendAddressPart(Province);
            }
            builder.AppendAddressPart(Country);
            AutocompliteText = builder.ToString();

            // The city query keeps a fixed slot for each part, even when empty. For example,
            // "Тверь", an empty Region and AO, "Тверская Область" and "Россия" give
            // "Тверь,,,Тверская Область,Россия,".
            builder = new StringBuilder(Settlement);
            builder.Append("," + Region);
            builder.Append("," + AO);
            builder.Append("," + Province);
            builder.Append("," + Country + ",");
            SearchQuery = builder.ToString();
        }

        public override string ToString()
        {
            // This is null if PreCalculateStrings never ran.
            return AutocompliteText;
        }
    }
}
