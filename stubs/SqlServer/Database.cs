// The stand-in for SQL Server (a plain stand-in: SQL Server and the ERP database cannot run here).
// One in-memory SQLite database per SQL Server database name, created on first use and kept while the program
// runs. Each is a shared-cache memory database held open by its own connection; a three-part name of another
// database attaches that one to the connection under its name. All work runs under Program.Gate, one at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    class Proc
    {
        public string Name, Body;
        public List<(string Name, SqlType Type, List<Tok> Default)> Params = new List<(string, SqlType, List<Tok>)>();
    }

    class Database
    {
        public static readonly Dictionary<string, Database> All = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
        static int nextId = 5;
        static readonly Dictionary<string, Dictionary<string, SqlType>> columnCache = new Dictionary<string, Dictionary<string, SqlType>>();
        static readonly string[] SystemNames = { "master", "tempdb", "model", "msdb" };

        public readonly string Name;
        public readonly int Id;
        public readonly DateTime Created = DateTime.Now;
        public readonly SqliteConnection Conn;
        public readonly Dictionary<string, Proc> Procs = new Dictionary<string, Proc>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, SqlType> IdentityTypes = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);   // "schema.table.column"
        readonly Dictionary<string, string> attached = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);       // database -> alias

        string Uri => $"file:mssql_db{Id}?mode=memory&cache=shared";

        /// <summary>The database of that name, created (with the scripts' template objects) on first use.</summary>
        public static Database Get(string name)
        {
            if (string.IsNullOrEmpty(name)) name = "master";
            if (All.TryGetValue(name, out var d)) return d;
            d = new Database(name);
            All[name] = d;
            foreach (var text in Executor.Template) Executor.Run(new Session { Db = d.Name }, text, new Vars(), NullSink.Instance);
            return d;
        }

        Database(string name)
        {
            Name = name;
            int sys = Array.FindIndex(SystemNames, x => x.Equals(name, StringComparison.OrdinalIgnoreCase));
            Id = sys >= 0 ? sys + 1 : nextId++;
            Conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Uri }.ToString());
            Conn.Open();
            Conn.CreateCollation("CI", (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
            Conn.CreateFunction("newid", () => Guid.NewGuid().ToString("D").ToUpperInvariant());
            Conn.CreateFunction("getdate", () => Values.Date(DateTime.Now));
            Conn.CreateFunction("getutcdate", () => Values.Date(DateTime.UtcNow));
            Conn.CreateFunction<object, string, object>("mssql_cast", (v, t) => Values.Cast(v, SqlType.FromDecl(t)) ?? DBNull.Value, true);
            Conn.CreateFunction<object, object>("mssql_len", v => v == null || v is DBNull ? DBNull.Value
                : (object)(long)(v is byte[] b ? b.Length : Convert.ToString(v, CultureInfo.InvariantCulture).TrimEnd(' ').Length), true);
            Exec("CREATE TABLE \"sys.extended_properties\" (class tinyint NOT NULL DEFAULT 0, class_desc nvarchar_60 COLLATE CI DEFAULT 'DATABASE', " +
                 "major_id int NOT NULL DEFAULT 0, minor_id int NOT NULL DEFAULT 0, name nvarchar_128 NOT NULL COLLATE CI, value sqlvariant_text COLLATE CI)");
        }

        public void Exec(string sql) => Run(sql, Enumerable.Empty<KeyValuePair<string, object>>());

        /// <summary>Runs one SQLite statement; names, declared types and values of its result, if it has one.</summary>
        public (string[] Names, string[] Decls, List<object[]> Rows, int Affected) Run(string sql, IEnumerable<KeyValuePair<string, object>> prms)
        {
            if (Program.Trace) Console.Error.WriteLine($"  [{Name}] {sql}");
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (var p in prms) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                try
                {
                    using (var r = cmd.ExecuteReader())
                    {
                        int n = r.FieldCount;
                        if (n == 0) return (null, null, null, r.RecordsAffected);
                        var names = new string[n]; var decls = new string[n];
                        for (int i = 0; i < n; i++)
                        {
                            names[i] = r.GetName(i);
                            try { decls[i] = r.GetDataTypeName(i); } catch (InvalidOperationException) { }
                        }
                        var rows = new List<object[]>();
                        while (r.Read())
                        {
                            var row = new object[n];
                            for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                            rows.Add(row);
                        }
                        return (names, decls, rows, rows.Count);
                    }
                }
                catch (SqliteException e) { throw SqlError.From(e); }
            }
        }

        /// <summary>The alias under which another database is attached to this one's connection.</summary>
        public string Attach(string name)
        {
            var other = Get(name);
            if (other == this) return "main";
            if (!attached.TryGetValue(other.Name, out var alias))
            {
                alias = Lexer.Q(other.Name);
                Exec($"ATTACH DATABASE '{other.Uri}' AS {alias}");
                attached[other.Name] = alias;
            }
            return alias;
        }

        /// <summary>Column name -> SQL Server type of a table or view ("schema.table") in main, temp or an attached database.</summary>
        public Dictionary<string, SqlType> Columns(string alias, string table)
        {
            string key = Id + "|" + alias + "|" + table;
            if (columnCache.TryGetValue(key, out var cols)) return cols;
            cols = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
            var owner = alias == null ? this : All.Values.FirstOrDefault(d => attached.TryGetValue(d.Name, out var a) && a == alias);
            foreach (var row in Run($"PRAGMA {alias ?? "main"}.table_info({Lexer.Q(table)})", Enumerable.Empty<KeyValuePair<string, object>>()).Rows)
            {
                string col = (string)row[1], decl = row[2] as string;
                var ty = SqlType.FromDecl(decl);
                if (ty == null && decl == "INTEGER" && owner != null) owner.IdentityTypes.TryGetValue(table + "." + col, out ty);
                cols[col] = ty ?? (decl == "INTEGER" ? SqlType.Int : null);
            }
            return columnCache[key] = cols;
        }

        public static void SchemaChanged() => columnCache.Clear();

        /// <summary>Fills this connection's temp."sys.databases" with the databases held now.</summary>
        public void RefreshSysDatabases()
        {
            Exec("CREATE TEMP TABLE IF NOT EXISTS \"sys.databases\" (name nvarchar_128 COLLATE CI, database_id int, source_database_id int, owner_sid varbinary_85_blob, " +
                 "create_date datetime_text, compatibility_level tinyint, collation_name nvarchar_128 COLLATE CI, user_access tinyint, user_access_desc nvarchar_60, " +
                 "is_read_only bit, state tinyint, state_desc nvarchar_60, recovery_model tinyint, recovery_model_desc nvarchar_60)");
            Exec("DELETE FROM temp.\"sys.databases\"");
            var list = SystemNames.Where(x => !All.ContainsKey(x)).Select(x => (Name: x, Id: Array.IndexOf(SystemNames, x) + 1, Created: DateTime.Today))
                .Concat(All.Values.Select(d => (d.Name, d.Id, d.Created))).OrderBy(x => x.Id);
            foreach (var d in list)
                Run("INSERT INTO temp.\"sys.databases\" VALUES (@n, @id, NULL, X'01', @c, 150, 'SQL_Latin1_General_CP1_CI_AS', 0, 'MULTI_USER', 0, 0, 'ONLINE', 3, 'SIMPLE')",
                    new Dictionary<string, object> { ["@n"] = d.Name, ["@id"] = (long)d.Id, ["@c"] = Values.Date(d.Created) });
        }
    }
}
