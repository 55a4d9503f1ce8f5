using System;
using System.Linq;
using System.Text;

namespace PriroNia
{
    /// <summary>
    /// Вспомогательные методы для работы со строками
    /// </summary>
    static class StringExtensionMethods
    {
        /// <summary>
        /// Возвращает строку с заглавной первой буквой
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string ToUpperFirstLetter(this string source)
        {
            // Null and empty both return an empty string, never null.
            if (string.IsNullOrEmpty(source))
                return string.Empty;
            var letters = source.ToCharArray();
            letters[0] = char.ToUpper(letters[0]);
            return new string(letters);
        }
        /// <summary>
        /// Возвращает строку с заглавной последней буквой
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string ToUpperLastLetter(this string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;
            var letters = source.ToCharArray();
            var lastLetterIndex = source.Length - 1;
            letters[lastLetterIndex] = char.ToUpper(letters[lastLetterIndex]);
            return new string(letters);
        }

        /// <summary>
        /// Возвращает строку, в которой каждое слово, разделённое тире, начинается с заглавной буквы. Используется для значений Region, City, AO и т.п.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string ToCamelCase(this string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            //Разделим по тире на отдельные слова
            var parts = source.Split('-');

            // Each hyphen-separated word is lowered and then capitalised, so "NIZHNY-NOVGOROD"
            // becomes "Nizhny-Novgorod".
            for (int i = 0; i < parts.Count(); i++)
            {
                if (!parts[i].Contains('\''))//Пропустим все слова, содержащие одинарную кавычку
                {
                    //Каждое разделённое по тире слово отдельно форматируем как Title Case (первая буква прописная, остальные строчные)
                    parts[i] = parts[i].ToLower().ToUpperFirstLetter();
                }
            }

            //Склеим всё назад
            var res = string.Join("-", parts);

            //Если строка содержит точку не в конце, сделаем заглавным символ, следующий за первой точкой
            if (res.Contains(".") && !res.EndsWith("."))
            {
                // The check above ensures the first dot is never the last character, so two
                // characters can be taken.
                var indexOfDot = res.IndexOf(".", 0, StringComparison.InvariantCulture);
                var fromDot = res.Substring(indexOfDot, 2);
                var fromDotNew = fromDot.ToUpperLastLetter();
                // Replace changes every occurrence of this dot-and-letter pair, not just the
                // first.
                res = res.Replace(fromDot, fromDotNew);
            }

            //Удалим пробелы в конце строки
            return res.TrimEnd(' ');
        }

        /// <summary>
        /// Добавляет стринговую часть адреса, которая обычно должна разделяться запятыми. Т.о. избавляем от необходимости лишних проверок в коде при её добавлении
        /// </summary>
        /// <param name="stringBuilder">Source</param>
        /// <param name="addressPart">Стринговая часть адреса</param>
        public static void AppendAddressPart(this StringBuilder stringBuilder, string addressPart)
        {
            // Null or empty parts are skipped. Each part gets a leading ", ", so the builder
            // should already hold the first part: "Moscow" plus "Tverskaya" gives "Moscow,
            // Tverskaya".
            if (!string.IsNullOrEmpty(addressPart))
                stringBuilder.Append(", " + addressPart);
        }
    }
}
