/*
 * Pins down the WHERE text that GetWhere_AdvFilter builds from an AdvFilter list and the
 * SqlParameter list that GetWhere_AdvFilterASParameter builds from the same list, so the two stay
 * in step. A plain filter becomes a bracketed column compared with a parameter named after it, and
 * filters are joined by "and". A filter with HasCustomOnValue has its value written into the text
 * instead, and no parameter is made for it.
 */
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.SQL.Helper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace Backend.Tests.ConnectAdapter
{
    /// <summary>
    /// The WHERE text and the parameters that every reader builds from an AdvFilter list.
    /// </summary>
    public class FilterTextTests
    {
        /// <summary>
        /// Collapses every run of whitespace to one space, so the assertions hold however the
        /// builder spaces or breaks its text; a null separator array makes Split break on any
        /// whitespace.
        /// </summary>
        static string Flat(string text) => string.Join(" ", text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries));

        [Fact]
        public void PlainFiltersGiveOneConditionEachJoinedByAnd()
        {
            var filters = new List<AdvFilter>
            {
                new AdvFilter { ColumnName = "Id", Value = 5, DataTypeTsql = SqlDbType.Int },
                new AdvFilter { ColumnName = "Name", Value = "x", DataTypeTsql = SqlDbType.NVarChar },
            };

            // Neither filter sets Expression, yet the expected text compares with "=".
            Assert.Equal("Where [Id] = @Id and [Name] = @Name", Flat(filters.GetWhere_AdvFilter()));

            var parameters = filters.GetWhere_AdvFilterASParameter().Get();
            Assert.Equal(new[] { "@Id", "@Name" }, parameters.Select(p => p.ParameterName).ToArray());
            Assert.Equal(SqlDbType.Int, parameters[0].SqlDbType);
            Assert.Equal(5, parameters[0].Value);
            Assert.Equal("x", parameters[1].Value);
        }

        [Fact]
        public void CustomValuesAreWrittenIntoTheTextAndNotBound()
        {
            var filters = new List<AdvFilter>
            {
                new AdvFilter { ColumnName = "Name", Value = "O'Neil", HasCustomOnValue = true, Expression = " like " },
                new AdvFilter { ColumnName = "DateTo", Value = " null", HasCustomOnValue = true, HasNullCustomOnValue = true, Expression = " is " },
            };

            // The quote in O'Neil is expected doubled inside single quotes, and the leading space
            // of " null" disappears under Flat.
            Assert.Equal("Where [Name] like 'O''Neil' and [DateTo] is null", Flat(filters.GetWhere_AdvFilter()));
            // Custom values produce no parameter, so nothing is bound for either filter.
            Assert.Equal(0, filters.GetWhere_AdvFilterASParameter().Count());
        }
    }
}
