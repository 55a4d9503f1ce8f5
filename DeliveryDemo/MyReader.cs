/*
 * Wraps an IDataReader so columns can be read by position or by name, with missing or null columns
 * giving defaults instead of exceptions. Each getter resolves its argument through ToIndex and
 * checks IsDBNull before reading from the wrapped reader, so an unknown column name behaves like a
 * null value.
 */
using System;
using System.Data;
using System.Globalization;

namespace DeliveryDemo
{
    internal class MyReader
    {
        private IDataReader _orig;

        public MyReader(IDataReader orig)
        {
            _orig = orig;
        }

        /// <summary>
        /// Strings are looked up as column names, and an unknown name gives -1. Any other value is
        /// converted to an int position, so a boxed index passed back in by another getter resolves
        /// to itself.
        /// </summary>
        private int ToIndex(Object ident)
        {
            return ident is string == false ? Convert.ToInt32(ident) : GetOrdinal(ident.ToString());
        }

        public bool Read()
        {
            return _orig.Read();
        }

        public bool IsDBNull(Object ident)
        {
            // A negative index comes only from an unknown column name, so it is reported as null
            // and callers fall back to their defaults.
            if (ToIndex(ident) < 0) return true;
            return _orig.IsDBNull(ToIndex(ident));
        }

        public string GetString(Object ident)
        {
            if (IsDBNull(ToIndex(ident))) return "";
            return _orig.GetString(ToIndex(ident));
        }

        public double GetDouble(Object ident)
        {
            return GetDouble(ident, 0);
        }

        public double GetDouble(Object ident, double defval)
        {
            if (IsDBNull(ToIndex(ident))) return defval;
            try
            {
                return _orig.GetDouble(ToIndex(ident));
            }
            catch (Exception)
            {
                // ignored
            }

            // Second attempt reads the raw value as text and swaps a comma decimal separator for a
            // dot, so "3,5" parses as 3.5 under the invariant culture.
            try
            {
                var obj = _orig.GetValue(ToIndex(ident));
                var val = obj.ToString();
                val = val.Replace(',', '.');
                return double.Parse(val, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // ignored
            }

            return 0;
        }

        public int GetInt32(Object ident,int defaultValue = 0)
        {
            return IsDBNull(ToIndex(ident)) ? defaultValue : _orig.GetInt32(ToIndex(ident));
        }

        public DateTime GetDateTime(Object ident)
        {
            DateTime res;
            return GetDateTime(ident, out res) ? res : new DateTime(0);
        }

        public bool GetDateTime(Object ident, out DateTime res)
        {
            if (IsDBNull(ToIndex(ident))) { res = new DateTime(0); return false; }
            res = _orig.GetDateTime(ToIndex(ident));
            return true;
        }

        /// <summary>
        /// Every exception becomes -1, which IsDBNull then treats as null.
        /// </summary>
        public int GetOrdinal(string name)
        {
            try {
                return _orig.GetOrdinal(name);
            } catch (IndexOutOfRangeException) {
                return -1;
            } catch (ArgumentException) {
                return -1;
            } catch (Exception) {
                return -1;
            }
        }
    }
}
