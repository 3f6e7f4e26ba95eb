using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Backend.Tests.Fixture
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port with the ERP script and the
    /// project's schema script, and stops it when the tests are done.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        static int databases;
        readonly Process server;

        public int Port { get; }
        public string Root { get; }

        public SqlServerFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "Backend.sln"))) Root = Path.GetDirectoryName(Root.TrimEnd('/', '\\'));

            string dll = Path.Combine(Root, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServer.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + dll + "\" 0 \"" + Path.Combine(Root, "stubs", "SqlServer", "erp.sql") + "\" \"" + Path.Combine(Root, "sql", "schema.sql") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
            };
            server = Process.Start(start);
            Port = int.Parse(server.StandardOutput.ReadLine().Trim());
        }

        /// <summary>
        /// A connection string to the named database; a new name gets a fresh database with the
        /// scripts' tables, so each test class can keep its rows to itself.
        /// </summary>
        public string ConnectionString(string database = "ERP")
        {
            return "Server=127.0.0.1," + Port + ";Database=" + database + ";User ID=sa;Password=stand-in;Encrypt=false;Pooling=false";
        }

        public string NewDatabase()
        {
            return ConnectionString("ERP" + Interlocked.Increment(ref databases));
        }

        /// <summary>
        /// Runs a batch of the test's own setup SQL.
        /// </summary>
        public void Execute(string connectionString, string sql, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
            server.Dispose();
        }
    }

    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerFixture> { }
}
