/*
 * Builds the shared test database once and hands its connection string to every test class that
 * asks. CaKind and CaItem describe those rows to the adapter's mappers. Database creates a fresh
 * database through the fixture, makes the CaItem and CaNote tables and seeds CaItem's five rows.
 * It then caches the string in a static field, so later calls skip all three steps and every
 * caller sees the same data.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.ObjectPropertisAttributes;
using System;

namespace Backend.Tests.ConnectAdapter
{
    /// <summary>
    /// One database for the Connect.Adapter tests: CaItem holds five rows that no test changes,
    /// CaNote takes the rows the writing tests put in (each test under its own Tag).
    /// </summary>
    static class AdapterData
    {
        static string connectionString;

        public static string Database(SqlServerFixture fixture)
        {
            // A cached string means the tables and seed rows already exist, and creating them
            // again would fail.
            if (connectionString != null) return connectionString;
            string cs = fixture.NewDatabase();
            fixture.Execute(cs, @"CREATE TABLE dbo.CaItem (Id int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(50) NOT NULL, Qty decimal(18,2) NULL,
                Made datetime NULL, Code uniqueidentifier NULL, Active bit NOT NULL, Kind smallint NULL);
                CREATE TABLE dbo.CaNote (Id int IDENTITY(1,1) PRIMARY KEY, Tag nvarchar(20) NOT NULL, Body nvarchar(50) NULL, Ref uniqueidentifier NULL);");
            fixture.Execute(cs, @"INSERT INTO dbo.CaItem (Name, Qty, Made, Code, Active, Kind) VALUES
                (N'alpha', 1.50, '2024-01-02T10:00:00', 'B4B8932D-E1DC-4150-9604-6DA76F492970', 1, 2),
                (N'beta', NULL, NULL, NULL, 0, NULL),
                (N'gamma', 3.00, '2024-03-04T00:00:00', NULL, 1, 1),
                (N'delta', 4.00, NULL, NULL, 0, 1),
                (N'epsilon', 5.00, NULL, NULL, 1, 2)");
            // The cache is set only after both batches ran, so a throwing Execute leaves it null
            // and the next call starts over with a new database.
            return connectionString = cs;
        }
    }

    public enum CaKind { None = 0, Small = 1, Large = 2 }

    [SqlNameTableSchema("dbo")]
    [SqlNameTable("CaItem")]
    public class CaItem
    {
        [IsPrimaryKey(true)]
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal? Qty { get; set; }
        public bool Active { get; set; }
    }
}
