/*
 * Tests MyReader over a one-row DataTable reader: lookups by column name and by position, the
 * fallback values for a column that does not exist or holds DBNull, and reading a number stored as
 * text.
 */
using System;
using System.Data;
using DeliveryDemo;
using Xunit;

namespace Obdavia.Tests
{
    public class MyReaderTests
    {
        static MyReader ReadFirstRow()
        {
            var table = new DataTable("Cars");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("MaxOrders", typeof(int));
            table.Columns.Add("Fuel", typeof(string));
            table.Columns.Add("SpeedCoefficient", typeof(double));
            // Fuel is text with a decimal comma and SpeedCoefficient is DBNull; the parsing and
            // default tests rely on these two cells.
            table.Rows.Add("Газель 1", 12, "12,5", DBNull.Value);

            var reader = new MyReader(table.CreateDataReader());
            Assert.True(reader.Read());
            return reader;
        }

        [Fact]
        public void ReadsColumnsByNameAndByIndex()
        {
            var reader = ReadFirstRow();

            Assert.Equal("Газель 1", reader.GetString("Name"));
            Assert.Equal("Газель 1", reader.GetString(0));
            Assert.Equal(12, reader.GetInt32("MaxOrders"));
        }

        [Fact]
        public void MissingColumnAndDbNull_GiveDefaults()
        {
            var reader = ReadFirstRow();

            // A missing column gives ordinal -1, and each getter then falls back: "" for text, the
            // passed default for numbers, and false for dates.
            Assert.Equal(-1, reader.GetOrdinal("Permit"));
            Assert.Equal("", reader.GetString("Permit"));
            Assert.Equal(7, reader.GetInt32("Permit", 7));
            Assert.Equal(1, reader.GetDouble("Permit", 1));
            Assert.False(reader.GetDateTime("Permit", out _));
            // DBNull in an existing column also yields the passed default.
            Assert.Equal(1, reader.GetDouble("SpeedCoefficient", 1));
        }

        [Fact]
        public void GetDouble_ParsesTextWithDecimalComma()
        {
            Assert.Equal(12.5, ReadFirstRow().GetDouble("Fuel"));
        }
    }
}
