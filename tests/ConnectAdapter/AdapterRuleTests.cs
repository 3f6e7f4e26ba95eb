/*
 * Checks the text and parameters the adapter builds and how results come back, against the same
 * shared database. It covers ordering and page slicing, parameter numbering inside grouped
 * filters, and property mapping with renamed and forced-type columns. It also covers failures
 * returned as results, the process-wide GlobalSettings, and the connection and DataTable helpers.
 * Reads use only CaItem's five fixed rows, so expected names and counts are written out. Static
 * settings changed by one test are reset in a finally block so later tests run with defaults.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.ObjectPropertisAttributes;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.ConnectAdapter
{
    /// <summary>
    /// The rules the adapter's jobs rest on: ORDER BY and paging text, parameter numbering, the
    /// row-to-model conversions, failure results, the process-wide settings and the connection and
    /// DataTable helpers.
    /// </summary>
    [Collection("SqlServer")]
    public class AdapterRuleTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;

        public AdapterRuleTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = AdapterData.Database(fixture);
        }

        /// <summary>
        /// Next is the joiner written after this filter, so it decides whether the following filter
        /// is joined with and or or.
        /// </summary>
        static AdvFilter Name(string name, string next = " and ") =>
            new AdvFilter { ColumnName = "Name", Value = name, DataTypeTsql = SqlDbType.NVarChar, Next = next };

        [Fact]
        public void OrderByAndPagesHoldTheRightRowsPageOneFirst()
        {
            // Active descending first, then Id ascending by default: alpha 1, gamma 3, epsilon 5
            // (active), then beta 2, delta 4.
            var orderBy = new List<AdvFilterOrderBy>
            {
                new AdvFilterOrderBy { ColumnName = "Active", Direction = DirectionSort.Descending, OrderOf = 1 },
                new AdvFilterOrderBy { ColumnName = "Id", OrderOf = 2 },
            };
            // An empty filter list adds no WHERE; only the order list shapes the query.
            var ordered = new GetData(new SqlConnection(cs)).GetTable(new List<AdvFilter>(), "select Id, Name, Active from dbo.CaItem", false, orderBy);
            Assert.True(ordered.Succes, ordered.Message);
            Assert.Equal(new[] { "alpha", "gamma", "epsilon", "beta", "delta" }, ordered.Object.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());

            var reader = new GetDataFor<CaItem>(new SqlConnection(cs));
            // CurrrentPage counts from 1, so page 1 holds rows 1 and 2 of the ordered set.
            RowIndexPage<List<CaItem>> Read(int page) =>
                reader.GetPage(new List<AdvFilter>(), "select Id, Name, Active from dbo.CaItem", new RowIndexSetting { PageSize = 2, CurrrentPage = page }, false, orderBy).Object;
            string[] Page(int page) => Read(page).Page.Select(i => i.Name).ToArray();
            Assert.Equal(new[] { "alpha", "gamma" }, Page(1));
            Assert.Equal(new[] { "epsilon", "beta" }, Page(2));
            Assert.Equal(new[] { "delta" }, Page(3));
            // 5 rows in pages of 2: the partly filled last page counts.
            Assert.Equal(3L, Read(3).TotalPages);

            // The placeholder forms, on given text and on the model's SELECT, page in the same order.
            var querys = new List<AdvFilterQuerys> { new AdvFilterQuerys() };
            string[] Names(ResultSet<DataTable> table) => table.Object.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray();
            var data = new GetData(new SqlConnection(cs));
            Assert.Equal(new[] { "epsilon", "beta" }, Names(data.GetTable(querys, "select Id, Name, Active from dbo.CaItem [%@Query%]", orderBy, new RowIndexSetting { PageSize = 2, CurrrentPage = 2 })));
            // A CaItem instance makes the SELECT come from the model's table attributes instead of
            // text.
            Assert.Equal(new[] { "epsilon", "beta" }, Names(data.GetTable(querys, new CaItem(), orderBy, new RowIndexSetting { PageSize = 2, CurrrentPage = 2 })));

            // The model-built SELECT pages too, and an unset page size is one row a page.
            var first = reader.GetPageDictionary(new List<AdvFilter> { new AdvFilter { ColumnName = "Active", Value = false, DataTypeTsql = SqlDbType.Bit } }, false,
                new RowIndexSetting { RowIndexBy = "[Id] Desc" });
            Assert.True(first.Succes, first.Message);
            Assert.Equal((1L, 1L, 2L), (first.Object.PageIndex, first.Object.PageSize, first.Object.TotalRows));
            Assert.Equal("delta", Assert.Single(first.Object.Page).Value.Name);
        }

        [Fact]
        public void IterationNumbersPairTextAndParametersAroundGroupsAndParameterValues()
        {
            // Numbers count only filters that write text, so @MinQty keeps its own name and the
            // rest are 1, 2, 3. The two GroupId 1 filters share one bracket, joined by the first
            // one's or.
            var filters = new List<AdvFilter>
            {
                new AdvFilter { ColumnName = "Name", ColumnNameSchema = "t", Value = "alpha", DataTypeTsql = SqlDbType.NVarChar, GroupId = 1, Next = " or " },
                new AdvFilter { ColumnNameParameter = "@MinQty", Value = 2m, DataTypeTsql = SqlDbType.Decimal, IsParameterValue = true },
                new AdvFilter { ColumnName = "Name", ColumnNameSchema = "t", Value = "gamma", DataTypeTsql = SqlDbType.NVarChar, GroupId = 1 },
                new AdvFilter { ColumnName = "Active", ColumnNameSchema = "t", Value = true, DataTypeTsql = SqlDbType.Bit },
            };
            // The parameter-value filter is bound but stays out of the text.
            Assert.Equal("Where ( t.[Name] = @Name1 or t.[Name] = @Name2 ) and t.[Active] = @Active3", string.Join(" ", filters.GetWhere_AdvFilter(true).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
            // Parameters keep list order, @MinQty included, so each name in the text has its bound
            // value.
            Assert.Equal(new[] { "@Name1", "@MinQty", "@Name2", "@Active3" }, filters.GetWhere_AdvFilterASParameter(true).Get().Select(p => p.ParameterName).ToArray());
            IParameters added = new Parameters();
            added.Add(filters, true);
            Assert.Equal(new[] { "@Name1", "@MinQty", "@Name2", "@Active3" }, added.Get().Select(p => p.ParameterName).ToArray());

            // @MinQty appears only in the join, so it is bound though the WHERE never names it;
            // alpha's Qty 1.50 is below 2, leaving gamma.
            var rows = new GetData(new SqlConnection(cs)).GetTable(filters, "select t.Id, t.Name from dbo.CaItem t inner join dbo.CaItem m on m.Id = t.Id and m.Qty >= @MinQty", true);
            Assert.True(rows.Succes, rows.Message);
            Assert.Equal("gamma", Assert.Single(rows.Object.Rows.Cast<DataRow>()).Field<string>("Name"));
        }

        /// <summary>
        /// SqlNameColumn maps Title and Key to other columns, SqlForcDataType makes Key a long,
        /// code and ACTIVE differ from their columns only in case, and Kind reads a smallint into
        /// an enum.
        /// </summary>
        public class CaMapped
        {
            [SqlNameColumn("Name")]
            public string Title { get; set; }
            [SqlNameColumn("Id")]
            [SqlForcDataType(typeof(long))]
            public object Key { get; set; }
            public decimal? Qty { get; set; }
            public DateTime Made { get; set; }
            public Guid? code { get; set; }
            public bool ACTIVE { get; set; }
            public CaKind Kind { get; set; }
            /// <summary>
            /// The initial value shows a property with no matching column is left as it was.
            /// </summary>
            public string NoColumn { get; set; } = "untouched";
        }

        [Fact]
        public void MappConvertsNullsTypesAndNames()
        {
            // Name is alpha or beta, ordered by Id, so alpha is at index 0.
            var rows = new GetDataFor<CaMapped>(new SqlConnection(cs)).Get(new List<AdvFilter> { Name("alpha", " or "), Name("beta") }, "select * from dbo.CaItem", true,
                new List<AdvFilterOrderBy> { new AdvFilterOrderBy { ColumnName = "Id" } });
            Assert.True(rows.Succes, rows.Message);
            var alpha = rows.Object[0];
            var beta = rows.Object[1];

            Assert.Equal(("alpha", 1L, 1.50m, new DateTime(2024, 1, 2, 10, 0, 0)), (alpha.Title, (long)alpha.Key, alpha.Qty.Value, alpha.Made));
            // Key is typed object, so IsType checks that the forced long was stored instead of the
            // int column's type.
            Assert.IsType<long>(alpha.Key);
            Assert.Equal((new Guid("b4b8932d-e1dc-4150-9604-6da76f492970"), true, CaKind.Large, "untouched"), (alpha.code.Value, alpha.ACTIVE, alpha.Kind, alpha.NoColumn));
            // NULL columns give each property's default: null for nullable types, default
            // DateTime, false, and CaKind.None for the null Kind.
            Assert.Equal(("beta", (decimal?)null, default(DateTime), (Guid?)null, false, CaKind.None), (beta.Title, beta.Qty, beta.Made, beta.code, beta.ACTIVE, beta.Kind));
        }

        [Fact]
        public void AFailingQueryComesBackAsAFailedResult()
        {
            var connection = new SqlConnection(cs);
            // A missing table fails the read, yet the result still holds an empty DataTable rather
            // than null.
            var table = new GetData(connection).GetTable(new List<AdvFilter> { Name("alpha") }, "select * from dbo.CaMissing");
            Assert.False(table.Succes);
            Assert.NotNull(table.Exception);
            Assert.Equal(0, table.Object.Rows.Count);

            var single = new GetData(connection).GetSingle("select Nope from dbo.CaItem");
            Assert.False(single.Succes);
            Assert.NotNull(single.Exception);
            // A failed read gives its connection back: with a pool of one the next read still gets it.
            var poolOfOne = new SqlConnection(cs + ";Pooling=true;Max Pool Size=1;Connect Timeout=2");
            Assert.False(new GetData(poolOfOne).GetSingle("select Nope from dbo.CaItem").Succes);
            Assert.True(new GetData(poolOfOne).GetSingle("select count(*) from dbo.CaItem").Succes);

            // A failed mapped read returns an empty list, not null.
            var mapped = new GetDataFor<CaItem>(connection).Get(new Parameters(), "select * from dbo.CaMissing");
            Assert.False(mapped.Succes);
            Assert.Empty(mapped.Object);

            var written = new ExecuteData(connection).NoReturn("insert into dbo.CaMissing (Id) values (1)");
            Assert.False(written.Succes);
            Assert.NotNull(written.Exception);

            var procedure = new ExecuteData(connection).ProcedureReturn<CaItem>(new Parameters(), "dbo.CaMissing");
            Assert.False(procedure.Succes);
            Assert.Empty(procedure.Object);
        }

        [Fact]
        public void GlobalSettingsReachTheCommand()
        {
            // The current global connection is saved so the finally block can put it back.
            var before = GlobalSettings.Connection.Get.AsSqlConnection();
            try
            {
                // APP_NAME() reads back the name given to Set, showing the parameterless GetData
                // uses the global connection.
                GlobalSettings.Connection.Set(cs, "CaSettings");
                Assert.Equal("CaSettings", new GetData().GetSingle("select APP_NAME()").Object);

                // With Use on, the global connection wins even over the connection passed in.
                GlobalSettings.Connection.Use = true;
                Assert.Equal("CaSettings", new GetData(new SqlConnection(cs)).GetSingle("select APP_NAME()").Object);

                // dmy makes the server read the first number as the day, so 13 is the day and 02
                // the month.
                GlobalSettings.DateFormat.DateFormate = "dmy";
                GlobalSettings.DateFormat.Use = true;
                Assert.Equal(new DateTime(2024, 2, 13), new GetData().GetSingle("select CAST('13/02/2024' as datetime)").Object);

                // A one-second timeout lets a zero delay finish but fails a two-second wait.
                GlobalSettings.TimeOut.QueryTimeOut = 1;
                GlobalSettings.TimeOut.UseTimeOut = true;
                Assert.True(new ExecuteData().NoReturn("WAITFOR DELAY '00:00:00'").Succes);
                Assert.False(new ExecuteData().NoReturn("WAITFOR DELAY '00:00:02'").Succes);
            }
            finally
            {
                // The Use flags are cleared first so no later test runs with these settings.
                GlobalSettings.Connection.Use = GlobalSettings.DateFormat.Use = GlobalSettings.TimeOut.UseTimeOut = false;
                // A null saved connection means none was set before, so the setting is cleared
                // instead.
                if (before != null) GlobalSettings.Connection.Set(before); else GlobalSettings.Connection.Clear();
            }
        }

        [Fact]
        public void ConnectionHelpersOpenOnceAndSeeTheServersPort()
        {
            var extension = new ConnectionExtension();
            IConnectionExtension helpers = extension.GetInterface();
            var connection = new SqlConnection(cs);

            // The port is the text after the comma in DataSource, so the connection string must
            // name the server as host,port.
            Assert.True(helpers.CheckOpenedPort(int.Parse(connection.DataSource.Split(',')[1])));
            Assert.True(helpers.TryOpenConnection(connection, out _));
            // An open connection is not opened again; a closed port gives the error.
            Assert.False(helpers.TryOpenConnection(connection, out _));
            // Nothing listens on port 1, so the open fails and the out error holds the
            // SqlException.
            Assert.False(helpers.TryOpenConnection(new SqlConnection("Server=127.0.0.1,1;User ID=sa;Password=x;Connect Timeout=2"), out var error));
            Assert.IsType<SqlException>(error);
            Assert.True(extension.ValidateConnectionString(cs));
            Assert.False(extension.ValidateConnectionString("Server=x;Bogus=1"));
        }

        [Fact]
        public void DataTableHelpersChangeTheGivenColumnSwitchTheConnectionAndCopyTypedRows()
        {
            var column = new System.Data.DataColumn("Old", typeof(int));
            // Compile changes type, name and MaxLength of the given column in place.
            column.Compile(typeof(string), "Code", 5);
            Assert.Equal(("Code", typeof(string), 5), (column.ColumnName, column.DataType, column.MaxLength));

            var other = new SqlConnection(cs);
            // SwithDataBase points the command at the given connection in place of the unreachable
            // one it was built with.
            var command = new SqlCommand("select count(*) from dbo.CaItem", new SqlConnection("Server=127.0.0.1,1")).SwithDataBase(other);
            using (other)
            {
                other.Open();
                Assert.Equal(5, (int)command.ExecuteScalar());
            }

            var source = new DataTable();
            source.Columns.Add("Name", typeof(string));
            source.Columns.Add("Price", typeof(decimal));
            source.Columns.Add("Qty", typeof(double));
            source.Columns.Add("Rate", typeof(float));
            source.Rows.Add("a", 10.5m, 2.5d, 1.5f);
            // wider has an extra int column; narrower drops Rate, the column at index 3.
            var wider = source.Clone();
            wider.Columns.Add("Extra", typeof(int));
            var narrower = source.Clone();
            narrower.Columns.RemoveAt(3);

            // Decimal, double and float values keep their exact values and types through the copy.
            Assert.Equal(new object[] { "a", 10.5m, 2.5d, 1.5f }, eDataTableExtension.CopyRows(source, source.Clone()).Rows[0].ItemArray);
            // A target column with no source gets DBNull; a source column the target lacks is
            // skipped.
            Assert.Equal(new object[] { "a", 10.5m, 2.5d, 1.5f, DBNull.Value }, eDataTableExtension.CopyRows(source, wider).Rows[0].ItemArray);
            Assert.Equal(new object[] { "a", 10.5m, 2.5d }, eDataTableExtension.CopyRows(source, narrower).Rows[0].ItemArray);
            // Nulls in the typed columns are copied as nulls.
            source.Rows.Add("b", DBNull.Value, DBNull.Value, DBNull.Value);
            Assert.Equal(new object[] { "b", DBNull.Value, DBNull.Value, DBNull.Value }, eDataTableExtension.CopyRows(source, source.Clone()).Rows[1].ItemArray);
            Assert.Equal(new object[] { "b", DBNull.Value, DBNull.Value }, eDataTableExtension.CopyRows(source, narrower.Clone()).Rows[1].ItemArray);
        }
    }
}
