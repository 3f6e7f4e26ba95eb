// The stand-in for SQL Server: a plain stand-in, because SQL Server and the ERP database cannot run here.
// SqlClient connects to it over TCP as to SQL Server (TDS 7.4, no encryption: Encrypt=false); it hands the
// T-SQL on to in-memory SQLite databases, one per SQL Server database name.
//
// Start it by hand (after `dotnet build stubs/SqlServer/SqlServer.csproj`), from the repository root:
//   dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll PORT stubs/SqlServer/erp.sql sql/schema.sql
// or: dotnet run --project stubs/SqlServer -- PORT stubs/SqlServer/erp.sql sql/schema.sql
// PORT 0 takes any free port. It runs the scripts in order, then prints the port it listens on (127.0.0.1)
// as its first line of output, and serves until it is killed. A failing script ends it with exit code 1
// before that line. Connect with e.g. "Server=127.0.0.1,PORT;Database=ERP;User ID=sa;Password=x;Encrypt=false".
// Set STANDIN_TRACE=1 to see every batch and its SQLite translation on standard error.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        public static readonly object Gate = new object();
        public static readonly bool Trace = Environment.GetEnvironmentVariable("STANDIN_TRACE") == "1";

        static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServer PORT [SCRIPT.sql ...]   (PORT 0 = any free port)");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            lock (Gate)
            {
                Database.Get("master");
                foreach (var path in args.Skip(1))
                    if (!RunScript(path)) return 1;
            }
            Console.WriteLine(((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(new TdsConnection(client).Serve) { IsBackground = true }.Start();
            }
        }

        /// <summary>Runs a T-SQL script: batches separated by GO lines; before any USE, statements go to the template.</summary>
        static bool RunScript(string path)
        {
            var session = new Session();
            var batches = Regex.Split(File.ReadAllText(path), @"^[ \t]*GO[ \t]*(?:--[^\n]*)?\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            foreach (var batch in batches.Where(b => b.Trim() != ""))
            {
                try { Executor.Run(session, batch, new Vars(), NullSink.Instance); }
                catch (SqlError e)
                {
                    Console.Error.WriteLine($"{path}: {e.Message}\n--- in the batch:\n{batch.Trim()}");
                    return false;
                }
            }
            return true;
        }
    }
}
