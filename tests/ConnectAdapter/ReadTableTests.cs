/*
 * Reads rows through GetData.GetTable from a fresh database, passing a SELECT without a WHERE and
 * one AdvFilter on Active. Only matching rows must come back, and each DataTable column must carry
 * the CLR type of its SQL column: int, nvarchar, decimal, datetime, uniqueidentifier and bit
 * become int, string, decimal, DateTime, Guid and bool.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Backend.Tests.ConnectAdapter
{
    [Collection("SqlServer")]
    public class ReadTableTests
    {
        readonly SqlServerFixture fixture;

        public ReadTableTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void GetTableReturnsTheFilteredRowsWithTheirTypes()
        {
            string cs = fixture.NewDatabase();
            fixture.Execute(cs, "create table dbo.Item (Id int, Code nvarchar(20), Price decimal(18,2), Added datetime, Ref uniqueidentifier, Active bit);" +
                " insert into dbo.Item values (1, N'A-1', 10.50, '2024-01-31', NEWID(), 1), (2, N'B-2', 3.25, '2024-02-01', NEWID(), 0), (3, N'A-3', 7, '2024-03-01', NEWID(), 1)");

            var filters = new List<AdvFilter> { new AdvFilter { ColumnName = "Active", Value = true, DataTypeTsql = SqlDbType.Bit } };
            // Of rows 1 to 3, only 1 and 3 have Active = 1, so ObjectCount is 2 and the second row
            // is Id 3.
            var result = new GetData(new SqlConnection(cs)).GetTable(filters, "select Id, Code, Price, Added, Ref, Active from dbo.Item");

            // On failure, the message shown is that of the exception GetTable reports.
            Assert.True(result.Succes, result.Exception?.Message);
            Assert.Equal(2, result.ObjectCount);
            DataTable table = result.Object;
            Assert.Equal(new object[] { 1, "A-1", 10.50m, new DateTime(2024, 1, 31) }, new[] { table.Rows[0]["Id"], table.Rows[0]["Code"], table.Rows[0]["Price"], table.Rows[0]["Added"] });
            Assert.Equal(typeof(Guid), table.Columns["Ref"].DataType);
            Assert.Equal(typeof(bool), table.Columns["Active"].DataType);
            Assert.Equal(3, table.Rows[1]["Id"]);
        }
    }
}
