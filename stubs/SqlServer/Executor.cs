// The stand-in for SQL Server (a plain stand-in: SQL Server and the ERP database cannot run here).
// Runs T-SQL batches: the statements SQL Server itself handles (USE, SET, DECLARE, EXEC, CREATE PROCEDURE, ...)
// here, every other statement translated and run by SQLite; result columns get their SQL Server types.
//
// Scripts: statements that run before any USE in a script are the template: they run in every database that
// exists and are replayed into each database created later (so a client's Initial Catalog=ERP, or any other
// name, finds the ERP tables), except a statement that names its object's database by a three-part name
// (CREATE TABLE [Lorvomex].[Products].[Products] ...), which runs once, there. Statements after `USE name`
// go into that database only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    class SqlError : Exception
    {
        public readonly int Number;
        public SqlError(string message, int number = 50000) : base(message) { Number = number; }

        public static SqlError From(SqliteException e)
        {
            var m = Regex.Match(e.Message, @"'(.*)'\.?$", RegexOptions.Singleline);
            string msg = m.Success ? m.Groups[1].Value : e.Message;
            if (msg.StartsWith("no such table: ")) return new SqlError($"Invalid object name '{msg.Substring(15)}'.", 208);
            if (msg.StartsWith("no such column: ")) return new SqlError($"Invalid column name '{msg.Substring(16).Split('.').Last()}'.", 207);
            if (msg.StartsWith("UNIQUE constraint failed")) return new SqlError("Violation of PRIMARY KEY or UNIQUE constraint: " + msg, 2627);
            if (msg.StartsWith("NOT NULL constraint failed: ")) return new SqlError($"Cannot insert the value NULL into column '{msg.Substring(28)}'; column does not allow nulls.", 515);
            if (msg.Contains("syntax error") || msg == "incomplete input") return new SqlError("Incorrect syntax: " + msg, 102);
            return new SqlError(msg);
        }
    }

    class Session
    {
        public string Db, LoginDb, App, DateFormat;
        public bool NoCount, FmtOnly;
        public void Reset() { Db = LoginDb; NoCount = false; FmtOnly = false; DateFormat = null; }
    }

    class Var { public SqlType Type; public object Value; }   // Value in its SQLite form
    class Vars : Dictionary<string, Var> { public Vars() : base(StringComparer.OrdinalIgnoreCase) { } }

    class Arg { public string Name; public SqlType Type; public object Value; }

    class Column { public string Name; public SqlType Type; }

    interface ISink
    {
        void Result(Column[] cols, List<object[]> rows);
        void Done(byte cmd, long count, bool hasCount);
        void Env(string newDb, string oldDb);
    }

    class NullSink : ISink
    {
        public static readonly NullSink Instance = new NullSink();
        public void Result(Column[] cols, List<object[]> rows) { }
        public void Done(byte cmd, long count, bool hasCount) { }
        public void Env(string newDb, string oldDb) { }
    }

    static class Executor
    {
        public static readonly List<string> Template = new List<string>();

        const byte CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

        /// <summary>Runs a batch; returns its RETURN status.</summary>
        public static int Run(Session s, string sql, Vars vars, ISink sink)
        {
            if (Program.Trace) Console.Error.WriteLine($"[{s.Db ?? "template"}] {sql}");
            foreach (var st in Lexer.Split(Lexer.Tokenize(sql)))
            {
                if (s.Db == null && !st[0].Is("USE"))
                {
                    var text = sql.Substring(st[0].Start, st[st.Count - 1].End - st[0].Start);
                    var own = NamedDatabase(st);
                    if (own != null) { Run(new Session { Db = own }, text, new Vars(), sink); continue; }
                    Template.Add(text);
                    foreach (var d in Database.All.Values.ToList()) Run(new Session { Db = d.Name }, text, new Vars(), NullSink.Instance);
                    continue;
                }
                int? ret = Statement(s, sql, st, vars, sink);
                if (ret != null) return ret.Value;
            }
            return 0;
        }

        /// <summary>The database a statement names its object in, by a three-part name ([db].[schema].[table]).</summary>
        static string NamedDatabase(List<Tok> t)
        {
            for (int i = 0; i < Math.Min(t.Count, 6); i++)
                if ((t[i].Kind == K.Name || t[i].Kind == K.Word) && i + 1 < t.Count && t[i + 1].Op("."))
                {
                    int k = i;
                    var parts = Lexer.Chain(t, ref k);
                    return parts.Count >= 3 && parts[parts.Count - 3] != "" ? parts[parts.Count - 3] : null;
                }
            return null;
        }

        static int? Statement(Session s, string sql, List<Tok> t, Vars vars, ISink sink)
        {
            var db = Database.Get(s.Db);
            int i;
            // Only dmy changes how dates are read here, and every other SET DATEFORMAT value reads
            // as month-first or year-first text without day-first. SQL Server also honours ymd,
            // ydm, myd and dym.
            Values.DayFirst = s.DateFormat == "dmy";
            switch (t[0].Kind == K.Word ? t[0].Text.ToUpperInvariant() : "")
            {
                case "USE":
                    i = 1;
                    var target = Database.Get(Lexer.Chain(t, ref i).Last());
                    var old = s.Db;
                    s.Db = target.Name;
                    sink.Env(target.Name, old ?? "master");
                    sink.Done(0, 0, false);
                    return null;
                case "SET":
                    Set(s, db, t, vars);
                    sink.Done(0, 0, false);
                    return null;
                case "DECLARE":
                    Declare(s, db, t, vars);
                    return null;
                // These are skipped in this stub, so ROLLBACK undoes nothing and PRINT sends no
                // message. SQL Server rolls back the open transaction and returns the PRINT text
                // as an informational message.
                case "BEGIN": case "END": case "COMMIT": case "ROLLBACK": case "PRINT":
                    return null;
                case "WAITFOR":   // WAITFOR DELAY 'hh:mm:ss'
                    // Only WAITFOR DELAY waits here; WAITFOR TIME returns at once, whereas SQL
                    // Server waits until that clock time.
                    if (t.Count > 2 && t[1].Is("DELAY")) System.Threading.Thread.Sleep(TimeSpan.Parse(t[2].Text));
                    sink.Done(0, 0, false);
                    return null;
                case "RETURN":
                    return t.Count > 1 ? (int)Convert.ToInt64(Values.Cast(Eval(s, db, t.Skip(1).ToList(), vars), SqlType.Int) ?? 0L) : 0;
                case "EXEC": case "EXECUTE":
                    Exec(s, db, t, vars, sink);
                    return null;
                case "CREATE": case "ALTER":
                    i = 1;
                    if (t[i].Is("OR")) i += 2;
                    if (t[i].IsAny("PROC", "PROCEDURE")) { CreateProc(db, sql, t, i + 1); sink.Done(0, 0, false); return null; }
                    // Schemas, indexes and statistics are accepted without being created, so a
                    // UNIQUE index enforces nothing here, unlike SQL Server.
                    if (t[i].IsAny("SCHEMA", "INDEX", "UNIQUE", "CLUSTERED", "NONCLUSTERED", "STATISTICS")) { sink.Done(0, 0, false); return null; }
                    if (t[i].Is("DATABASE")) { i++; Database.Get(Lexer.Chain(t, ref i).Last()); sink.Done(0, 0, false); return null; }
                    if (t[0].Is("CREATE") && t[1].Is("TABLE"))
                    {
                        var tr = new Translator(db, s, vars);
                        var create = tr.CreateTable(t, out var identity, out var identityType);
                        db.Run(create, Enumerable.Empty<KeyValuePair<string, object>>());
                        if (identity != null)
                        {
                            var (schema, table) = tr.Tables[0];
                            (schema == null ? db : Database.All.Values.First(d => Lexer.Q(d.Name) == schema)).IdentityTypes[table + "." + identity] = identityType;
                        }
                        Database.SchemaChanged();
                        sink.Done(0, 0, false);
                        return null;
                    }
                    break;
                case "DROP":
                    if (t[1].IsAny("PROC", "PROCEDURE")) { i = 2; db.Procs.Remove(ProcKey(Lexer.Chain(t, ref i))); sink.Done(0, 0, false); return null; }
                    // Dropping a schema, index, database or statistics does nothing in this stub;
                    // SQL Server removes the object.
                    if (t[1].IsAny("SCHEMA", "INDEX", "DATABASE", "STATISTICS")) { sink.Done(0, 0, false); return null; }
                    break;
                case "TRUNCATE":
                    t = new[] { new Tok(K.Word, "DELETE"), new Tok(K.Word, "FROM") }.Concat(t.Skip(2)).ToList();
                    break;
                case "SELECT":
                    if (t.Count > 2 && t[1].Kind == K.Var && t[2].Op("=")) { AssignSelect(s, db, t, vars, sink); return null; }
                    break;
                case "INSERT": case "UPDATE": case "DELETE":
                    break;
                default:
                    // Any other statement is refused with error 102, including IF, WHILE, MERGE
                    // and WITH queries, which SQL Server runs.
                    throw new SqlError($"Incorrect syntax near '{t[0].Text}' (a statement the stand-in does not take).", 102);
            }
            Query(s, db, t, vars, sink);
            return null;
        }

        static void Query(Session s, Database db, List<Tok> t, Vars vars, ISink sink)
        {
            bool select = t[0].Is("SELECT");
            if (s.FmtOnly && !select) { sink.Done(0, 0, false); return; }
            var tr = new Translator(db, s, vars);
            var (cols, rows, affected) = Execute(db, tr, tr.Translate(t), vars);
            byte cmd = select ? CmdSelect : t[0].Is("INSERT") ? CmdInsert : t[0].Is("UPDATE") ? CmdUpdate : t[0].Is("DELETE") ? CmdDelete : (byte)0;
            if (cmd == 0) Database.SchemaChanged();   // CREATE VIEW, DROP TABLE, ALTER TABLE ...
            if (cols != null)
            {
                sink.Result(cols, s.FmtOnly ? new List<object[]>() : rows);
                sink.Done(cmd, rows.Count, !s.NoCount);
            }
            else sink.Done(cmd, affected, cmd != 0 && !s.NoCount);
        }

        /// <summary>Runs translated SQL with the variables it names; the result typed for SQL Server.</summary>
        static (Column[] Cols, List<object[]> Rows, int Affected) Execute(Database db, Translator tr, string sql, Vars vars)
        {
            var prms = new Dictionary<string, object>();
            foreach (var p in tr.Params)
            {
                if (!vars.TryGetValue(p, out var v)) throw new SqlError($"Must declare the scalar variable \"{p}\".", 137);
                prms[p.ToLowerInvariant()] = v.Value;
            }
            if (tr.SysDatabases) db.RefreshSysDatabases();
            var (names, decls, raw, affected) = db.Run(sql, prms);
            if (names == null) return (null, null, affected);
            var cols = new Column[names.Length];
            var rows = raw.Select(r => new object[names.Length]).ToList();
            for (int i = 0; i < names.Length; i++)
            {
                var ty = SqlType.FromDecl(decls[i]);
                if (ty == null && tr.PosTypes != null && i < tr.PosTypes.Count) ty = tr.PosTypes[i];
                if (ty == null) tr.AliasTypes.TryGetValue(names[i], out ty);
                if (ty == null) ty = tr.ColumnType(names[i]);
                if (ty != null && ty.Name == "sqlvariant") ty = null;
                if (ty == null || !TryConvert(raw, rows, i, ty))
                {
                    ty = Values.Infer(raw.Select(r => r[i]));
                    TryConvert(raw, rows, i, ty);
                }
                if (ty.Name == "nvarchar" && ty.Len > 0 && rows.Any(r => r[i] is string x && x.Length > ty.Len)) ty = SqlType.NVarCharMax;
                if (ty.Name == "varbinary" && ty.Len > 0 && rows.Any(r => r[i] is byte[] x && x.Length > ty.Len)) ty = SqlType.VarBinaryMax;
                cols[i] = new Column { Name = names[i].StartsWith("__noname") ? "" : names[i], Type = ty };
            }
            return (cols, rows, affected);
        }

        static bool TryConvert(List<object[]> raw, List<object[]> rows, int i, SqlType ty)
        {
            try
            {
                for (int r = 0; r < raw.Count; r++) rows[r][i] = Values.ToNet(raw[r][i], ty);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return false; }
        }

        /// <summary>The value of a T-SQL expression, in its SQLite form.</summary>
        static object Eval(Session s, Database db, List<Tok> expr, Vars vars)
        {
            var tr = new Translator(db, s, vars);
            var sql = tr.Translate(new[] { new Tok(K.Word, "SELECT") }.Concat(expr).ToList());
            var prms = tr.Params.ToDictionary(p => p.ToLowerInvariant(), p => vars.TryGetValue(p, out var v) ? v.Value : throw new SqlError($"Must declare the scalar variable \"{p}\".", 137));
            if (tr.SysDatabases) db.RefreshSysDatabases();
            var rows = db.Run(sql, prms).Rows;
            return rows == null || rows.Count == 0 ? null : rows[0][0];
        }

        static void Set(Session s, Database db, List<Tok> t, Vars vars)
        {
            if (t.Count > 2 && t[1].Kind == K.Var)
            {
                if (!vars.TryGetValue(t[1].Text, out var v)) throw new SqlError($"Must declare the scalar variable \"{t[1].Text}\".", 137);
                if (!t[2].Op("=")) throw new SqlError($"Incorrect syntax near '{t[2].Text}'.", 102);
                v.Value = Values.Cast(Eval(s, db, t.Skip(3).ToList(), vars), v.Type);
                return;
            }
            bool on = t.Count > 2 && t[t.Count - 1].Is("ON");
            if (t.Count > 1 && t[1].Is("NOCOUNT")) s.NoCount = on;
            else if (t.Count > 1 && t[1].Is("FMTONLY")) s.FmtOnly = on;
            else if (t.Count > 2 && t[1].Is("DATEFORMAT")) s.DateFormat = t[2].Text.ToLowerInvariant();   // dmy reads d/m/y text
            // ANSI_*, QUOTED_IDENTIFIER, TEXTSIZE, TRANSACTION ISOLATION LEVEL ...: accepted, no effect
        }

        /// <summary>DECLARE @a type [= expr], ... (also the parameter list of sp_executesql).</summary>
        public static void Declare(Session s, Database db, List<Tok> t, Vars vars, int i = 1)
        {
            while (i < t.Count)
            {
                if (t[i].Kind != K.Var) throw new SqlError($"Incorrect syntax near '{t[i].Text}'.", 102);
                string name = t[i++].Text;
                if (i < t.Count && t[i].Is("AS")) i++;
                // DECLARE @t TABLE is refused here, while SQL Server supports table variables.
                if (i < t.Count && t[i].Is("TABLE")) throw new SqlError("Table variables are not supported by the stand-in.", 50000);
                int ts = i++;
                if (i < t.Count && t[i].Op("(")) i = Lexer.Match(t, i) + 1;
                var ty = Lexer.ParseType(t, ts, i);
                object value = null;
                if (i < t.Count && t[i].Op("="))
                {
                    int e = Lexer.Find(t, i + 1, t.Count, ",");
                    if (e < 0) e = t.Count;
                    value = Values.Cast(Eval(s, db, t.GetRange(i + 1, e - i - 1), vars), ty);
                    i = e;
                }
                while (i < t.Count && t[i].IsAny("OUTPUT", "OUT", "READONLY")) i++;
                vars[name] = new Var { Type = ty, Value = value };
                if (i < t.Count && t[i].Op(",")) i++;
            }
        }

        // SELECT @a = expr, @b = expr FROM ...: the last row's values go into the variables.
        static void AssignSelect(Session s, Database db, List<Tok> t, Vars vars, ISink sink)
        {
            var targets = new List<string>();
            var u = new List<Tok>(t);
            for (int i = 1, d = 0; i < u.Count; i++)
            {
                if (u[i].Op("(")) d++;
                else if (u[i].Op(")")) d--;
                else if (d == 0 && u[i].IsAny("FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION")) break;
                else if (d == 0 && u[i].Kind == K.Var && i + 1 < u.Count && u[i + 1].Op("=") && (u[i - 1].Is("SELECT") || u[i - 1].Op(",")))
                { targets.Add(u[i].Text); u.RemoveRange(i, 2); i--; }
            }
            var tr = new Translator(db, s, vars);
            var sql = tr.Translate(u);
            var prms = tr.Params.ToDictionary(p => p.ToLowerInvariant(), p => vars.TryGetValue(p, out var v) ? v.Value : throw new SqlError($"Must declare the scalar variable \"{p}\".", 137));
            var rows = db.Run(sql, prms).Rows;
            if (rows.Count > 0)
                for (int k = 0; k < targets.Count; k++)
                {
                    if (!vars.TryGetValue(targets[k], out var v)) throw new SqlError($"Must declare the scalar variable \"{targets[k]}\".", 137);
                    v.Value = Values.Cast(rows[rows.Count - 1][k], v.Type);
                }
            sink.Done(CmdSelect, rows.Count, !s.NoCount);
        }

        static string ProcKey(List<string> parts) =>
            ((parts.Count >= 2 && parts[parts.Count - 2] != "" ? parts[parts.Count - 2] : "dbo") + "." + parts[parts.Count - 1]).ToLowerInvariant();

        // CREATE PROCEDURE name @p type [= default] [OUTPUT], ... AS <statements>
        static void CreateProc(Database db, string sql, List<Tok> t, int i)
        {
            var parts = Lexer.Chain(t, ref i);
            var p = new Proc { Name = parts.Last() };
            bool paren = i < t.Count && t[i].Op("(");
            if (paren) i++;
            while (i < t.Count && t[i].Kind == K.Var)
            {
                string name = t[i++].Text;
                if (t[i].Is("AS")) i++;
                int ts = i++;
                if (i < t.Count && t[i].Op("(")) i = Lexer.Match(t, i) + 1;
                var ty = Lexer.ParseType(t, ts, i);
                List<Tok> dflt = null;
                if (i < t.Count && t[i].Op("="))
                {
                    int n = t[i + 1].Op("-") || t[i + 1].Op("+") ? 2 : 1;
                    dflt = t.GetRange(i + 1, n);
                    i += 1 + n;
                }
                while (i < t.Count && t[i].IsAny("OUTPUT", "OUT", "READONLY")) i++;
                p.Params.Add((name, ty, dflt));
                if (i < t.Count && t[i].Op(",")) i++;
            }
            if (paren && i < t.Count && t[i].Op(")")) i++;
            while (i < t.Count && !t[i].Is("AS")) i++;   // WITH RECOMPILE etc.
            if (i + 1 >= t.Count) throw new SqlError("Incorrect syntax near CREATE PROCEDURE: AS and a body were expected.", 102);
            p.Body = sql.Substring(t[i + 1].Start, t[t.Count - 1].End - t[i + 1].Start);
            db.Procs[ProcKey(parts)] = p;
        }

        // EXEC [@r =] name [@p =] value, ...   and   EXEC sp_executesql N'...', N'@a int', @a = 1
        static void Exec(Session s, Database db, List<Tok> t, Vars vars, ISink sink)
        {
            int i = 1;
            string ret = null;
            if (i + 1 < t.Count && t[i].Kind == K.Var && t[i + 1].Op("=")) { ret = t[i].Text; i += 2; }
            var name = Lexer.Chain(t, ref i);
            var args = new List<Arg>();
            while (i < t.Count)
            {
                int e = Lexer.Find(t, i, t.Count, ",");
                if (e < 0) e = t.Count;
                var a = new Arg();
                int k = i;
                if (e - k >= 3 && t[k].Kind == K.Var && t[k + 1].Op("=")) { a.Name = t[k].Text; k += 2; }
                int end = e;
                while (end > k && t[end - 1].IsAny("OUTPUT", "OUT")) end--;
                if (end - k == 1 && t[k].Is("DEFAULT")) { i = e + 1; continue; }
                if (end - k == 1 && t[k].Kind == K.Var && vars.TryGetValue(t[k].Text, out var v)) { a.Type = v.Type; a.Value = v.Value; }
                else { a.Value = Eval(s, db, t.GetRange(k, end - k), vars); a.Type = Values.TypeOf(a.Value); }
                args.Add(a);
                i = e + 1;
            }
            int status = Call(s, string.Join(".", name.Select(Lexer.Q)), args, sink);
            if (ret != null && vars.TryGetValue(ret, out var rv)) rv.Value = (long)status;
        }

        /// <summary>Runs a stored procedure (or sp_executesql) with its arguments; returns its RETURN status.</summary>
        public static int Call(Session s, string procName, List<Arg> args, ISink sink)
        {
            int i = 0;
            var parts = Lexer.Chain(Lexer.Tokenize(procName), ref i);
            if (parts.Last().Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                if (args.Count == 0 || !(args[0].Value is string stmt)) throw new SqlError("Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.", 214);
                var vars = new Vars();
                if (args.Count > 1 && args[1].Value is string decl && decl.Trim() != "")
                    Declare(s, Database.Get(s.Db), Lexer.Tokenize(decl), vars, 0);
                foreach (var a in args.Skip(2))
                {
                    if (a.Name == null) throw new SqlError("sp_executesql: parameters after the declaration must be named.", 8178);
                    var declared = vars.TryGetValue(a.Name, out var d) ? d.Type : null;
                    vars[a.Name] = new Var { Type = declared ?? a.Type, Value = declared != null ? Values.Cast(a.Value, declared) : a.Value };
                }
                return Run(s, stmt, vars, sink);
            }
            var db = Database.Get(s.Db);
            if (!db.Procs.TryGetValue(ProcKey(parts), out var p)) throw new SqlError($"Could not find stored procedure '{parts.Last()}'.", 2812);
            var pv = new Vars();
            var positional = args.Where(a => a.Name == null).ToList();
            foreach (var a in args.Where(a => a.Name != null))
                if (!p.Params.Any(x => x.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new SqlError($"Procedure or function {p.Name} has too many arguments specified or no parameter named {a.Name}.", 8144);
            for (int k = 0; k < p.Params.Count; k++)
            {
                var (name, type, dflt) = p.Params[k];
                var a = args.FirstOrDefault(x => x.Name != null && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? (k < positional.Count ? positional[k] : null);
                object value;
                if (a != null) value = Values.Cast(a.Value, type);
                else if (dflt != null) value = Values.Cast(Eval(s, db, dflt, new Vars()), type);
                else throw new SqlError($"Procedure or function '{p.Name}' expects parameter '{name}', which was not supplied.", 201);
                pv[name] = new Var { Type = type, Value = value };
            }
            return Run(s, p.Body, pv, sink);
        }
    }
}
