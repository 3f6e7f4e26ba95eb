/*
 * Runs each reading, writing, procedure, schema-building and adapter call end to end against the
 * shared database from AdapterData. The tests check the ResultSet each call returns (Succes,
 * Object, Exception, ObjectCount). Every test builds its own SqlConnection from the cached string.
 * Reads rely on CaItem's five fixed rows. Writes go into CaNote under a tag of their own (write,
 * proc, schema, adapter), so tests never count each other's rows. The one test that touches the
 * process-wide Default context restores it before it ends.
 */
using Backend.Tests.Fixture;
using Connect.Adapter;
using Connect.Adapter.Extensions.DataColumnExtension;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.InMemory.DataSet;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using static DordeTec.Lorvomex.Helper;

namespace Backend.Tests.ConnectAdapter
{
    /// <summary>
    /// Each job of Connect.Adapter and of 004's context repository, run from its entry as a caller
    /// runs it, against the stand-in.
    /// </summary>
    [Collection("SqlServer")]
    public class AdapterJobTests
    {
        readonly SqlServerFixture fixture;
        /// <summary>
        /// Same string for every test in the collection, since AdapterData caches it.
        /// </summary>
        readonly string cs;

        public AdapterJobTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = AdapterData.Database(fixture);
        }

        /// <summary>
        /// One equality filter on Name; the readers add it to the given SELECT as a WHERE condition
        /// with a bound NVarChar parameter.
        /// </summary>
        static List<AdvFilter> ByName(string name) =>
            new List<AdvFilter> { new AdvFilter { ColumnName = "Name", Value = name, DataTypeTsql = SqlDbType.NVarChar } };

        [Fact]
        public void NamedContextsHandOutTheirConnection()
        {
            var connection = new SqlConnection(cs);
            // Register keeps the very instance given, so Get by the same name hands back that
            // SqlConnection (Assert.Same).
            ContextRepository.Register("CaJob", connection);
            var context = ContextRepository.Get("CaJob");
            Assert.Same(connection, context.SqlConnection);
            Assert.Equal(1, new GetData(context.SqlConnection).GetTable(ByName("alpha"), "select Id, Name from dbo.CaItem").ObjectCount);

            // Default answers every Get without a name and is shared process-wide, so its current
            // entry is saved and put back below.
            var before = GlobalSettings.ConnectionRepository.Get("Default");
            ContextRepository.Register("Default", connection);
            Assert.Same(connection, ContextRepository.Get().SqlConnection);
            // A saved entry without a connection means no Default existed before, so it is removed
            // rather than re-registered.
            if (before.SqlConnection != null) GlobalSettings.ConnectionRepository.Register(before); else ContextRepository.Remove("Default");

            ContextRepository.Remove("CaJob");
            // After Remove, Get still returns an object, flagged IsNull, instead of throwing.
            Assert.True(ContextRepository.Get("CaJob").IsNull);
        }

        [Fact]
        public void GetDataReadsAScalar()
        {
            var data = new GetData(new SqlConnection(cs));

            // The scalar comes back as object, so Convert.ToDecimal is needed; only gamma matches,
            // with Qty 3.00.
            var single = data.GetSingle(ByName("gamma"), "select Qty from dbo.CaItem");
            Assert.True(single.Succes);
            Assert.Equal(3.00m, Convert.ToDecimal(single.Object));
        }

        [Fact]
        public void GetDataForMapsRowsToModels()
        {
            var reader = new GetDataFor<CaItem>(new SqlConnection(cs));

            // Columns are matched to CaItem's properties by name: alpha's Qty 1.50 and Active bit
            // 1 arrive as 1.50m and true.
            var listed = reader.Get(ByName("alpha"), "select Id, Name, Qty, Active from dbo.CaItem");
            Assert.True(listed.Succes);
            var alpha = Assert.Single(listed.Object);
            Assert.Equal(("alpha", 1.50m, true), (alpha.Name, alpha.Qty.Value, alpha.Active));

            // The overloads without SQL text build the SELECT from the model's attributes.
            var built = reader.Get(ByName("beta"), false);
            Assert.True(built.Succes, built.Message);
            // beta's Qty is NULL in the table, which maps to a null decimal?.
            Assert.Null(Assert.Single(built.Object).Qty);

            // select * brings Made, Code and Kind, which CaItem has no property for, and the
            // mapping still succeeds; GetFirst keeps the first row.
            Assert.Equal("delta", reader.GetFirst(ByName("delta"), "select * from dbo.CaItem").Object.Name);
            // With a primitive type argument the scalar itself is converted; count(*) over the
            // five seed rows gives 5.
            Assert.Equal(5, new GetDataFor<int>(new SqlConnection(cs)).GetSingle(new Parameters(), "select count(*) from dbo.CaItem").Object);
            // TableToObject maps a DataTable already read, so the count equals the five rows read
            // by GetTable.
            Assert.Equal(5, reader.TableToObject(new GetData(new SqlConnection(cs)).GetTable("select * from dbo.CaItem").Object).Count);

            var execute = new ExecuteData(new SqlConnection(cs));
            IParameters name = new Parameters();
            name.Add("@Name", SqlDbType.NVarChar, "epsilon");
            // Return runs the text as given with the caller's parameters and no filter list; only
            // epsilon, Qty 5.00, matches.
            Assert.Equal(5.00m, Assert.Single(execute.Return<CaItem>(name, "select * from dbo.CaItem where Name = @Name").Object).Qty);
            IParameters id = new Parameters();
            id.Add("@Name", SqlDbType.NVarChar, "gamma");
            Assert.Equal("gamma", execute.ReturnSingle<string>(id, "select Name from dbo.CaItem where Name = @Name").Object);
        }

        [Fact]
        public void WritersInsertUpdateAndDelete()
        {
            var connection = new SqlConnection(cs);
            IParameters insert = new Parameters();
            insert.Add("@Body", SqlDbType.NVarChar, "first");
            // The out ResultSet carries the value the insert produces, typed by its argument;
            // identity.Object then addresses this row in the update below.
            Assert.True(new InsertData(connection).Insert(insert, "insert into dbo.CaNote (Tag, Body) values ('write', @Body)", out ResultSet<int> identity));
            Assert.True(identity.Object > 0);

            IParameters body = new Parameters();
            body.Add("@Body", SqlDbType.NVarChar, "guid");
            // With an OUTPUT clause the returned value is the inserted Ref, read as Guid through
            // the out ResultSet's type argument.
            Assert.True(new InsertData(connection).Insert(body, "insert into dbo.CaNote (Tag, Body, Ref) output inserted.Ref values ('write', @Body, NEWID())", out ResultSet<Guid> returned));
            Assert.NotEqual(Guid.Empty, returned.Object);

            IParameters values = new Parameters();
            values.Add("@Body", SqlDbType.NVarChar, "second");
            IParameters by = new Parameters();
            by.Add("@Id", SqlDbType.Int, identity.Object);
            // This form binds the SET values and the WHERE values as two separate parameter sets.
            var updated = new UpdateDate(connection).Update(values, by, "update dbo.CaNote set Body = @Body where Id = @Id");
            Assert.Equal((true, true), (updated.Succes, updated.Object));

            IParameters more = new Parameters();
            more.Add("@Tag", SqlDbType.NVarChar, "write");
            // Adds a third write-tagged row, Body third, for the filter-list update below to find.
            Assert.True(new ExecuteData(connection).NoReturn(more, "insert into dbo.CaNote (Tag, Body) values (@Tag, 'third')").Succes);
            // The filter-list form changes only the row it matches.
            var renamed = new UpdateDate(connection).Update(
                new List<AdvFilter> { new AdvFilter { ColumnName = "Body", Value = "z", DataTypeTsql = SqlDbType.NVarChar } },
                new List<AdvFilter> { new AdvFilter { ColumnName = "Old", Value = "third", DataTypeTsql = SqlDbType.NVarChar } },
                "update dbo.CaNote set Body = @Body where Tag = N'write' and Body = @Old");
            Assert.Equal((true, true), (renamed.Succes, renamed.Object));
            // Three write rows exist now: guid, second (the updated first) and z (the renamed
            // third); sorting removes any reliance on row order.
            var bodies = new GetData(connection).GetTable(ByTag("write"), "select Body from dbo.CaNote").Object.Rows.Cast<DataRow>().Select(r => (string)r["Body"]).OrderBy(b => b);
            Assert.Equal(new[] { "guid", "second", "z" }, bodies.ToArray());

            IParameters bad = new Parameters();
            bad.Add("@Body", SqlDbType.NVarChar, "z");
            // Nope is not a CaNote column, so the server rejects the statement, and the error
            // comes back in the result with Succes false instead of being thrown.
            var failed = new UpdateDate(connection).Update(bad, "update dbo.CaNote set Nope = @Body");
            Assert.False(failed.Succes);
            Assert.NotNull(failed.Exception);

            IParameters tag = new Parameters();
            tag.Add("@Tag", SqlDbType.NVarChar, "write");
            // Deleting by tag removes every row this test wrote, which the zero count below
            // confirms.
            var deleted = new DeleteData(connection).Delete(tag, "delete from dbo.CaNote where Tag = @Tag");
            Assert.Equal((true, true), (deleted.Succes, deleted.Object));
            Assert.Equal(0, new GetData(connection).GetTable(ByTag("write"), "select Body from dbo.CaNote").ObjectCount);
        }

        static List<AdvFilter> ByTag(string tag) =>
            new List<AdvFilter> { new AdvFilter { ColumnName = "Tag", Value = tag, DataTypeTsql = SqlDbType.NVarChar } };

        [Fact]
        public void StoredProceduresTakeParametersFromAProcedureCall()
        {
            // The procedures go into the shared database, which is built once per process, so each
            // CREATE runs only once against it.
            fixture.Execute(cs, "CREATE PROCEDURE dbo.CaItemsFrom @Active bit, @MinId int AS SELECT Id, Name, Qty, Active FROM dbo.CaItem WHERE Active = @Active AND Id >= @MinId ORDER BY Id");
            fixture.Execute(cs, "CREATE PROCEDURE dbo.CaNoteAdd @Tag nvarchar(20) AS INSERT INTO dbo.CaNote (Tag, Body) VALUES (@Tag, N'procedure')");
            // The filters are listed MinId first, but SequentialId puts Active (1) before MinId
            // (2), as the parameter text below confirms.
            var call = new ProcedureCall("dbo.CaItemsFrom", new List<AdvFilter>
            {
                new AdvFilter { ColumnName = "MinId", Value = 2, DataTypeTsql = SqlDbType.Int, SequentialId = 2 },
                new AdvFilter { ColumnName = "Active", Value = true, DataTypeTsql = SqlDbType.Bit, SequentialId = 1 },
            });
            var execute = new ExecuteData(new SqlConnection(cs));

            // Active = 1 and Id >= 2 leaves gamma (Id 3) and epsilon (Id 5), in the procedure's Id
            // order.
            var items = execute.ProcedureReturn<CaItem>(call.Filter.GetProcedure_Parameter(), call.ProcedureName);
            Assert.True(items.Succes);
            Assert.Equal(new[] { "gamma", "epsilon" }, items.Object.Select(i => i.Name).ToArray());
            // The single form keeps the first row, gamma; the DataTable form keeps both rows.
            Assert.Equal("gamma", execute.ProcedureReturnSingle<CaItem>(call.Filter.GetProcedure_Parameter(), call.ProcedureName).Object.Name);
            Assert.Equal(2, execute.ProcedureReturnDataTable(call.Filter.GetProcedure_Parameter(), call.ProcedureName).Object.Rows.Count);
            // The parameter list as text, in call order, for an EXEC.
            Assert.Equal("@Active, @MinId", call.Filter.GetProcedure_AdvFilter().Trim());

            var add = new ProcedureCall("dbo.CaNoteAdd", new List<AdvFilter> { new AdvFilter { ColumnName = "Tag", Value = "proc", DataTypeTsql = SqlDbType.NVarChar } });
            // The procedure inserts Body 'procedure' under tag proc; one such row is then counted.
            Assert.True(execute.ProcedureNoReturn(add.Filter.GetProcedure_Parameter(), add.ProcedureName).Succes);
            Assert.Equal(1, new GetData(new SqlConnection(cs)).GetTable(ByTag("proc"), "select Body from dbo.CaNote").ObjectCount);
        }

        [Fact]
        public void DataTableSchemaBuildsStatementsThatRun()
        {
            // With Prefix dbo the generated statements address dbo.CaNote, and SetSqlType gives
            // each column the SQL type its parameters are bound with.
            var table = new DataTable("CaNote") { Prefix = "dbo" };
            var id = table.Columns.Add("Id", typeof(int));
            id.AutoIncrement = true;
            id.SetSqlType(SqlDbType.Int);
            table.Columns.Add("Tag", typeof(string)).SetSqlType(SqlDbType.NVarChar);
            table.Columns.Add("Body", typeof(string)).SetSqlType(SqlDbType.NVarChar);
            // The primary key decides the WHERE of the ByPrimaryKey statements below.
            table.PrimaryKey = new[] { id };
            var data = new GetData(new SqlConnection(cs));
            var execute = new ExecuteData(new SqlConnection(cs));
            // Binds the values to the last v.Length columns: Values("schema", "one") starts at
            // index 1 + 0 = 3 - 2 (Tag, then Body), and three values start at index 0 (Id).
            IParameters Values(params object[] v)
            {
                IParameters p = new Parameters();
                for (int i = 0; i < v.Length; i++) p.Add(table.Columns[i + 3 - v.Length], v[i]);
                return p;
            }

            // GetInsert(1) yields a statement whose scalar is the new identity, read with
            // GetSingle; GetInsert(0) below inserts without reading it back.
            var newId = Convert.ToInt32(data.GetSingle(Values("schema", "one"), table.GetInsert(1)).Object);
            Assert.True(execute.NoReturn(Values("schema", "two"), table.GetInsert(0)).Succes);
            Assert.True(execute.NoReturn(Values(newId, "schema", "uno"), table.GetUpdateByPrimaryKey()).Succes);
            Assert.Equal("uno", data.GetTable(Values(newId, "schema", "uno"), table.GetHeaderByPrimaryKey()).Object.Rows[0]["Body"]);
            // GetHeaderQueryTOP(1) limits the read to one row whatever the table holds.
            Assert.Equal(1, data.GetTable(table.GetHeaderQueryTOP(1)).ObjectCount);
            // The nested form wraps the SELECT so the tag filter applies to it; two schema rows
            // exist at this point.
            Assert.Equal(2, data.GetTable(ByTag("schema"), table.GetHeaderAsNeastedQuery()).ObjectCount);
            // Only the listed columns are selected, in list order, so the result has Body then
            // Tag; its parameters come from the same filter list.
            var nested = table.GetWhere_AsNested(new List<DataColumn> { table.Columns["Body"], table.Columns["Tag"] }, ByTag("schema"), new List<AdvFilter>());
            Assert.Equal(new[] { "Body", "Tag" }, data.GetTable(ByTag("schema").GetWhere_AdvFilterASParameter(), nested).Object.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.True(execute.NoReturn(Values(newId, "schema", "uno"), table.GetDeleteByPrimaryKey()).Succes);
            // After the key delete only the row from GetInsert(0) is left.
            Assert.Equal(new[] { "two" }, data.GetTable(ByTag("schema"), table.GetHeaderAsNeastedQuery()).Object.Rows.Cast<DataRow>().Select(r => r["Body"]).ToArray());
        }

        [Fact]
        public void TheAdapterReportsEveryResultOfItsRuns()
        {
            // The Adapter keeps the outcome of its runs on itself, read back through Succes and
            // the CommandResult members.
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();

            // Each result set of a batch comes back, with its column types.
            adapter.SQL_GetFrom(new SqlCommand("select Name from dbo.CaItem where Id = 1; select Id, Qty from dbo.CaItem where Id = 3; select count(*) N from dbo.CaItem", new SqlConnection(cs)));
            // One flag per result set of the three-statement batch.
            Assert.Equal(new[] { true, true, true }, adapter.Succes);
            // First cell of each result: alpha, the Id 3 and the count 5.
            Assert.Equal(new object[] { "alpha", 3, 5 }, adapter.CommandResult_TableArray().Select(t => t.Rows[0][0]).ToArray());
            // Each column records its type under the SqlDbType extended property; for Qty the
            // stored value is the CLR type decimal.
            Assert.Equal(typeof(decimal), adapter.CommandResult_Table(1).Columns["Qty"].ExtendedProperties["SqlDbType"]);

            // The connection-string form keeps nulls and typed values, and says what it read.
            var read = adapter.SQL_GetFrom(new SqlCommand("select Id, Made, Kind from dbo.CaItem where Id <= 2 order by Id"), cs, out bool succes, out _, out bool isNull, out int count);
            Assert.Equal((true, false, 2), (succes, isNull, count));
            // Rows are flattened in order: alpha's Id 1, Made and Kind 2 (smallint, so short),
            // then beta's Id 2 with two DBNull values.
            Assert.Equal(new object[] { 1, new DateTime(2024, 1, 2, 10, 0, 0), (short)2, 2, DBNull.Value, DBNull.Value }, read.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray).ToArray());

            // The forms that fill the caller's table say so too.
            adapter.SQL_GetFrom(new SqlCommand("select Name from dbo.CaItem"), new DataTable(), new SqlConnection(cs), out succes, out _, out isNull, out count);
            Assert.Equal((true, false, 5), (succes, isNull, count));
            adapter.SQL_GetFrom(new SqlCommand("select Name from dbo.CaItem"), new DataTable(), cs, out succes, out _, out isNull, out count);
            Assert.Equal((true, false, 5), (succes, isNull, count));

            // A write that returns its identity still counts its rows.
            adapter.SetReturnIdent = true;
            adapter.SQL_Noreturn(new SqlCommand("insert into dbo.CaNote (Tag, Body) values (N'adapter', N'x')", new SqlConnection(cs)));
            Assert.Equal((true, 1), (adapter.CommandResult_Succes(), adapter.CommandResult_RowsCount()));
            adapter.SetReturnIdent = false;

            // A command handed over as an ICommand runs as a SqlCommand does.
            ICommand Count()
            {
                // Command wraps an inner command reached through Get(), on which text and
                // connection are set.
                var text = new Command();
                text.Get().CommandText = "select count(*) from dbo.CaNote where Tag = N'adapter'";
                text.Get().Connection = new SqlConnection(cs);
                return text;
            }
            // The loaded command is run by the next parameterless SQL_ call; the one
            // adapter-tagged row gives a count of 1.
            adapter.Command_SetICommand(Count());
            adapter.SQL_GetSingel();
            Assert.Equal(1, adapter.CommandResult_Single());
            adapter.Command_SetICommand(Count());
            adapter.SQL_GetFrom();
            Assert.Equal(1, adapter.CommandResult_Table().Rows[0][0]);
        }

        [Fact]
        public void DataRepositoryKeepsADataSetInEachMode()
        {
            var set = new DataSet("Store");
            set.Tables.Add("Row").Columns.Add("Name");
            set.Tables[0].Rows.Add("kept");

            // The DataSet is handed over by value, by ref and through the OperationDataset setter,
            // and each reads back as XML holding the row.
            Assert.Contains("<Name>kept</Name>", new DataRepository(set).OperationDatasetXML());
            Assert.Contains("<Name>kept</Name>", new DataRepository(ref set).OperationDatasetXML());
            // A second DataRepository made afterwards sees the set assigned here, so
            // OperationDataset is shared between instances.
            new DataRepository().OperationDataset = set;
            Assert.Contains("<Name>kept</Name>", new DataRepository().OperationDatasetXML());
        }
    }
}
