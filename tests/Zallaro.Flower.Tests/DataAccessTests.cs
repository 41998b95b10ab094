/*
 * These tests cover the UtilityShell converters, which turn null, DBNull or text into nullable
 * values, Guid.Empty or an exception, and TableFieldsHelper, which reads a cell by table index,
 * row index and column name. A default argument is returned wherever the table, row, column or
 * value is missing. Without a default, a missing value gives null for text and throws for int.
 */
using System;
using System.Data;
using Xunit;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.UtilityShell;

namespace Zallaro.Flower.Tests
{
    public class DataAccessTests
    {
        [Fact]
        public void NullableConvertersTurnMissingValuesIntoNull()
        {
            // A null reference, DBNull and an empty string each give null rather than 0 or a parse
            // error.
            Assert.Null(((object)null).ToNullableInt32());
            Assert.Null(DBNull.Value.ToNullableDateTime());
            Assert.Null("".ToNullableDecimal());
            Assert.Equal(12.5m, "12.5".ToNullableDecimal());
            // 3.5 becomes 4, so the value is rounded rather than truncated.
            Assert.Equal(4, 3.5.ToNullableInt32());

            DateTime stamp = new DateTime(2026, 3, 5, 8, 30, 0, DateTimeKind.Local);
            // A Local time comes back marked Utc with the same Ticks. The kind is relabelled, not
            // converted, so no hours are shifted.
            DateTime? utc = stamp.ToNullableDateTime();
            Assert.Equal(DateTimeKind.Utc, utc.Value.Kind);
            Assert.Equal(stamp.Ticks, utc.Value.Ticks);

            Guid id = Guid.NewGuid();
            Assert.Equal(id, id.ToString().ToNullableGuid());
            // Text that is not a guid gives Guid.Empty, not null.
            Assert.Equal(Guid.Empty, "not a guid".ToNullableGuid());
            Assert.Equal(Guid.Empty, DBNull.Value.ToGuid());
            // Unlike ToGuid, ToDecimal has no empty fallback: DBNull throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => DBNull.Value.ToDecimal());
        }

        [Fact]
        public void TableFieldsHelperGivesDefaultsForMissingAndNullFields()
        {
            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add();
            table.Columns.Add("NAME");
            table.Columns.Add("LEVEL", typeof(int));
            table.Rows.Add("Ann", 3);
            table.Rows.Add(DBNull.Value, DBNull.Value);
            DataTableCollection tables = ds.Tables;

            Assert.Equal("Ann", TableFieldsHelper.GetStringValue(tables, 0, 0, "NAME"));
            // The second row's NAME is DBNull. With no default passed, that gives null.
            Assert.Null(TableFieldsHelper.GetStringValue(tables, 0, 1, "NAME"));
            // Row 5 does not exist, table 1 does not exist, and neither does column MISSING. Each
            // such case returns the given default instead of throwing.
            Assert.Equal("-", TableFieldsHelper.GetStringValue(tables, 0, 5, "NAME", "-"));
            Assert.Equal("-", TableFieldsHelper.GetStringValue(tables, 1, 0, "NAME", "-"));
            Assert.Equal("-", TableFieldsHelper.GetStringValue(tables, 0, 0, "MISSING", "-"));
            Assert.Equal("-", TableFieldsHelper.GetStringValue(DBNull.Value, "-"));

            Assert.Equal(3, TableFieldsHelper.GetIntValue(tables, 0, 0, "LEVEL"));
            // A DBNull LEVEL gives the default -1. Without a default, the next line expects
            // ArgumentNullException.
            Assert.Equal(-1, TableFieldsHelper.GetIntValue(tables, 0, 1, "LEVEL", -1));
            Assert.Throws<ArgumentNullException>(() => TableFieldsHelper.GetIntValue(tables, 0, 1, "LEVEL"));
            // The int column is read and widened to float, giving 3.
            Assert.Equal(3f, TableFieldsHelper.GetFloatValue(tables, 0, 0, "LEVEL"));
        }
    }
}
