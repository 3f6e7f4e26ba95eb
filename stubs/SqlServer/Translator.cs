// The stand-in for SQL Server (a plain stand-in: SQL Server and the ERP database cannot run here).
// T-SQL to SQLite: a tokenizer, a statement splitter and a rewrite of the tokens that need it (no full SQL parser).
//
// Names: [schema].[table] is the SQLite table "schema.table" (dbo when no schema is written); a three-part name
// [db].[schema].[table] of another database is that database attached under its own name. A table in FROM/JOIN
// without an alias gets its own name as alias, so that table.column keeps working.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns one T-SQL batch into SQLite text: Lexer cuts it into tokens and Split groups the
    /// tokens into statements. Translator.Translate then copies a statement's tokens and runs fixed
    /// passes over them in order before Render joins them. Where it can, a pass stores the SQLite
    /// text in Out instead of replacing the token, so later passes still see the T-SQL word.
    /// ResolveNames must run before the passes that read the Col and Qual it sets. CreateTable
    /// builds a SQLite CREATE TABLE from the same tokens.
    /// </summary>
    enum K { Word, Name, Str, Num, Var, Op, Blob }   // Name: [bracketed] or "quoted" identifier

    class Tok
    {
        public K Kind; public string Text; public int Start, End;
        public string Out;          // the SQLite text, where it differs from the T-SQL token
        public string Col, Qual;    // a column reference: its column name and qualifier
        public Tok(K kind, string text, int start = 0, int end = 0) { Kind = kind; Text = text; Start = start; End = end; }
        public Tok Copy() => (Tok)MemberwiseClone();
        public bool Is(string w) => Kind == K.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
        public bool IsAny(params string[] w) => Kind == K.Word && w.Any(x => string.Equals(Text, x, StringComparison.OrdinalIgnoreCase));
        public bool Op(string o) => Kind == K.Op && Text == o;
        public bool Ident => Kind == K.Name || Kind == K.Word && !Lexer.Reserved.Contains(Text);
        public override string ToString() => Text;
    }

    static class Lexer
    {
        public static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","FROM","WHERE","GROUP","ORDER","BY","HAVING","UNION","ALL","EXCEPT","INTERSECT","JOIN","INNER","LEFT","RIGHT",
            "FULL","OUTER","CROSS","APPLY","ON","AS","AND","OR","NOT","IN","IS","NULL","LIKE","BETWEEN","EXISTS","CASE","WHEN",
            "THEN","ELSE","END","INSERT","INTO","VALUES","UPDATE","SET","DELETE","OUTPUT","OPTION","FOR","WITH","TOP","PERCENT",
            "DISTINCT","CREATE","DROP","ALTER","TABLE","VIEW","DECLARE","EXEC","EXECUTE","USE","BEGIN","COMMIT","ROLLBACK",
            "RETURN","PRINT","ASC","DESC","DEFAULT","OVER","PARTITION","COLLATE","ESCAPE","PIVOT","UNPIVOT","PRIMARY","KEY",
            "CONSTRAINT","REFERENCES","FOREIGN","CHECK","UNIQUE","IDENTITY","IF","WHILE","TRUNCATE","MERGE","TABLESAMPLE" };

        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","INSERT","UPDATE","DELETE","DECLARE","SET","USE","CREATE","DROP","ALTER","EXEC","EXECUTE","TRUNCATE",
            "BEGIN","END","COMMIT","ROLLBACK","PRINT","RETURN","MERGE" };

        static readonly string[] Ops2 = { "<=", ">=", "<>", "!=", "!<", "!>", "||", "+=", "-=", "*=", "/=" };

        public static List<Tok> Tokenize(string s)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    do
                    {
                        if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; }
                        else i++;
                    } while (i < n && depth > 0);
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; r.Add(new Tok(K.Str, Quoted(s, ref i, '\''), st, i)); continue; }
                if (c == '\'') { r.Add(new Tok(K.Str, Quoted(s, ref i, '\''), st, i)); continue; }
                if (c == '[') { r.Add(new Tok(K.Name, Quoted(s, ref i, ']'), st, i)); continue; }
                if (c == '"') { r.Add(new Tok(K.Name, Quoted(s, ref i, '"'), st, i)); continue; }
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    i += 2;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    var hex = s.Substring(st + 2, i - st - 2);
                    r.Add(new Tok(K.Blob, hex.Length % 2 == 1 ? "0" + hex : hex, st, i));
                    continue;
                }
                if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))
                {
                    while (i < n && char.IsDigit(s[i])) i++;
                    if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                    if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || (s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2])))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    r.Add(new Tok(K.Num, s.Substring(st, i - st), st, i));
                    continue;
                }
                if (c == '@' || c == '_' || c == '#' || char.IsLetter(c))
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++;
                    r.Add(new Tok(c == '@' ? K.Var : K.Word, s.Substring(st, i - st), st, i));
                    continue;
                }
                if (i + 1 < n && Ops2.Contains(s.Substring(i, 2))) { i += 2; r.Add(new Tok(K.Op, s.Substring(st, 2), st, i)); continue; }
                i++;
                r.Add(new Tok(K.Op, c.ToString(), st, i));
            }
            return r;
        }

        static string Quoted(string s, ref int i, char close)
        {
            var sb = new StringBuilder();
            i++;
            while (true)
            {
                if (i >= s.Length) throw new SqlError(close == '\'' ? "Unclosed quotation mark after the character string." : "Unclosed identifier.", 105);
                if (s[i] == close)
                {
                    if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                    i++;
                    return sb.ToString();
                }
                sb.Append(s[i++]);
            }
        }

        /// <summary>Splits a batch into statements: at ';' and where a statement keyword starts a new one.</summary>
        public static List<List<Tok>> Split(List<Tok> toks)
        {
            var res = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0, cases = 0;
            bool whole = false;   // CREATE PROCEDURE / VIEW: the rest of the batch
            foreach (var t in toks)
            {
                if (!whole && depth == 0)
                {
                    if (t.Op(";")) { Flush(); continue; }
                    if (t.Kind == K.Word && Starters.Contains(t.Text) && cur.Count > 0 && !Continues(cur, t, cases)) Flush();
                }
                cur.Add(t);
                if (t.Op("(")) depth++;
                else if (t.Op(")")) depth--;
                else if (t.Is("CASE")) cases++;
                else if (t.Is("END") && cases > 0) cases--;
                if (cur[0].IsAny("CREATE", "ALTER") && t.IsAny("PROC", "PROCEDURE", "VIEW", "FUNCTION", "TRIGGER") && cur.Count <= 4) whole = true;
            }
            Flush();
            return res;

            void Flush()
            {
                if (cur.Count > 0) res.Add(cur);
                cur = new List<Tok>(); depth = 0; cases = 0; whole = false;
            }
        }

        static bool Continues(List<Tok> cur, Tok t, int cases)
        {
            var first = cur[0]; var prev = cur[cur.Count - 1];
            if (t.Is("END") && cases > 0) return true;
            if (t.Is("SELECT") && prev.IsAny("UNION", "ALL", "EXCEPT", "INTERSECT")) return true;
            if (prev.Is("ON") || prev.Is("FOR")) return true;
            if (t.Is("SELECT") && first.Is("INSERT") && !cur.Any(x => x.Is("VALUES") || x.Is("SELECT"))) return true;
            if (t.Is("SET") && first.Is("UPDATE") && !cur.Skip(1).Any(x => x.Is("SET"))) return true;
            return false;
        }

        public static int Match(List<Tok> t, int open)
        {
            int d = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Op("(")) d++;
                else if (t[i].Op(")") && --d == 0) return i;
            }
            throw new SqlError("Incorrect syntax near '('.", 102);
        }

        /// <summary>Index of the first word or operator w at the starting depth within [from, to), or -1.</summary>
        public static int Find(List<Tok> t, int from, int to, string w)
        {
            int d = 0;
            for (int i = from; i < to; i++)
            {
                if (d == 0 && (t[i].Op(w) || t[i].Is(w))) return i;
                if (t[i].Op("(")) d++;
                else if (t[i].Op(")")) d--;
            }
            return -1;
        }

        /// <summary>Reads name parts separated by dots (db..table gives an empty part) from index i.</summary>
        public static List<string> Chain(List<Tok> t, ref int i)
        {
            if (i >= t.Count || !(t[i].Kind == K.Name || t[i].Kind == K.Word)) throw new SqlError("Incorrect syntax: a name was expected.", 102);
            var parts = new List<string> { t[i++].Text };
            while (i < t.Count && t[i].Op("."))
            {
                if (i + 1 < t.Count && t[i + 1].Op(".")) { parts.Add(""); i++; continue; }
                if (i + 1 < t.Count && (t[i + 1].Kind == K.Name || t[i + 1].Kind == K.Word || t[i + 1].Op("*"))) { parts.Add(t[i + 1].Text); i += 2; }
                else break;
            }
            return parts;
        }

        public static SqlType ParseType(List<Tok> t, int a, int b)
        {
            if (a >= b) throw new SqlError("Incorrect syntax: a type was expected.", 102);
            var args = t.Skip(a + 1).Take(b - a - 1).Where(x => x.Kind == K.Num || x.Kind == K.Word).Select(x => x.Text).ToList();
            return SqlType.Parse(t[a].Text, args);
        }

        public static string Q(string name) => "`" + name.Replace("`", "``") + "`";   // never read as a string, as "name" may be
    }

    class Translator
    {
        readonly Database db; readonly Session s; readonly Vars vars;
        public readonly List<(string Schema, string Table)> Tables = new List<(string, string)>();
        public readonly Dictionary<string, SqlType> AliasTypes = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
        public List<SqlType> PosTypes;   // the types of the result SELECT's items, when it has no *
        public readonly HashSet<string> Params = new HashSet<string>(StringComparer.OrdinalIgnoreCase);   // as written; bound lower-cased
        public bool SysDatabases;

        public Translator(Database db, Session s, Vars vars) { this.db = db; this.s = s; this.vars = vars; }

        public string Translate(List<Tok> src)
        {
            var t = src.Select(x => x.Copy()).ToList();
            RemoveHints(t);
            Reject(t);
            ResolveNames(t);
            AnalyzeSelects(t);
            RewriteFunctions(t);
            RewriteTop(t);
            RewriteOutput(t);
            RewritePlus(t);
            return Render(t);
        }

        static Tok W(string w) => new Tok(K.Word, w);

        // (nolock), WITH (NOLOCK ...), OPTION (...)
        static void RemoveHints(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                int open;
                // Lock, index and query hints are removed with nothing in their place, so they
                // have no effect here, unlike SQL Server.
                if (t[i].Is("WITH") && i + 2 < t.Count && t[i + 1].Op("(") && t[i + 2].IsAny("NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK", "NOWAIT", "XLOCK", "INDEX", "FORCESEEK")) open = i + 1;
                else if (t[i].Op("(") && i + 1 < t.Count && t[i + 1].IsAny("NOLOCK", "READUNCOMMITTED")) open = i;
                else if (t[i].Is("OPTION") && i + 1 < t.Count && t[i + 1].Op("(")) open = i + 1;
                else continue;
                t.RemoveRange(i, Lexer.Match(t, open) - i + 1);
                i--;
            }
        }

        // What SQL Server rejects and SQLite would take: IS followed by anything but [NOT] NULL, an empty IN list,
        // ORDER BY in a derived table or subquery without TOP.
        static void Reject(List<Tok> t)
        {
            for (int i = 0; i + 1 < t.Count; i++)
            {
                if (t[i].Is("IS"))
                {
                    int k = t[i + 1].Is("NOT") ? i + 2 : i + 1;
                    if (k >= t.Count || !t[k].Is("NULL")) throw new SqlError($"Incorrect syntax near '{(k < t.Count ? t[k].Text : "IS")}'.", 102);
                }
                if (t[i].Is("IN") && t[i + 1].Op("(") && i + 2 < t.Count && t[i + 2].Op(")")) throw new SqlError("Incorrect syntax near ')'.", 102);
                if (t[i].Op("(") && t[i + 1].Is("SELECT"))
                {
                    int a = i + 2 < t.Count && t[i + 2].IsAny("DISTINCT", "ALL") ? i + 3 : i + 2;
                    // Only TOP exempts a subquery's ORDER BY here, so OFFSET ... FETCH or FOR XML
                    // in a derived table is rejected, though SQL Server accepts both.
                    if (Lexer.Find(t, i + 1, Lexer.Match(t, i), "ORDER") >= 0 && !(a < t.Count && t[a].Is("TOP")))
                        throw new SqlError("The ORDER BY clause is invalid in views, inline functions, derived tables, subqueries, and common table expressions, unless TOP, OFFSET or FOR XML is also specified.", 1033);
                }
            }
        }

        /// <summary>The SQLite reference of a table named by parts (table / schema.table / db.schema.table).</summary>
        public string TableRef(List<string> parts, out string exposed)
        {
            int n = parts.Count;
            string dbName = n >= 3 ? parts[n - 3] : null, schema = n >= 2 ? parts[n - 2] : "dbo", name = parts[n - 1];
            if (schema == "") schema = "dbo";
            exposed = name;
            if (schema.Equals("sys", StringComparison.OrdinalIgnoreCase) && name.Equals("databases", StringComparison.OrdinalIgnoreCase))
            {
                SysDatabases = true;
                Tables.Add(("temp", "sys.databases"));
                return "temp.\"sys.databases\"";
            }
            string prefix = null;
            if (!string.IsNullOrEmpty(dbName) && !dbName.Equals(s.Db, StringComparison.OrdinalIgnoreCase)) prefix = db.Attach(dbName);
            Tables.Add((prefix, schema + "." + name));
            return (prefix == null ? "" : prefix + ".") + Lexer.Q(schema + "." + name);
        }

        void ResolveNames(List<Tok> t)
        {
            string pos = null;   // the keyword that makes the next name a table
            var fromAt = new bool[t.Count + 2];
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                var x = t[i];
                if (x.Op("(")) { depth++; fromAt[depth] = false; pos = null; continue; }
                if (x.Op(")")) { if (depth > 0) depth--; pos = null; continue; }
                if (x.Op(",")) { if (fromAt[depth]) pos = "FROM"; continue; }
                if (x.Kind == K.Word)
                {
                    switch (x.Text.ToUpperInvariant())
                    {
                        case "FROM": fromAt[depth] = true; pos = i > 0 && t[i - 1].Is("DELETE") ? "DELETE" : "FROM"; continue;
                        case "JOIN": pos = "FROM"; continue;
                        case "INTO": case "UPDATE": case "TABLE": case "VIEW": pos = x.Text.ToUpperInvariant(); continue;
                        case "IF": case "EXISTS": if (pos == "TABLE" || pos == "VIEW") continue; break;
                        case "WHERE": case "GROUP": case "ORDER": case "HAVING": case "UNION": case "EXCEPT": case "INTERSECT":
                        case "SET": case "VALUES": case "OUTPUT": case "SELECT": case "ON": fromAt[depth] = false; break;
                    }
                }
                if (!x.Ident) { pos = null; continue; }
                int k = i;
                var parts = Lexer.Chain(t, ref k);
                if (pos != null && parts[parts.Count - 1] != "*")
                {
                    string sql = TableRef(parts, out string exposed);
                    bool aliased = k < t.Count && (t[k].Is("AS") || t[k].Ident);
                    if (pos == "FROM" && !aliased) sql += " AS " + Lexer.Q(exposed);
                    t.RemoveRange(i, k - i);
                    t.Insert(i, new Tok(K.Name, exposed, x.Start) { Out = sql });
                }
                else if (parts.Count > 1)
                {
                    string col = parts[parts.Count - 1], qual = parts[parts.Count - 2];
                    t.RemoveRange(i, k - i);
                    t.Insert(i, new Tok(K.Name, col, x.Start) { Out = Lexer.Q(qual) + "." + (col == "*" ? "*" : Lexer.Q(col)), Col = col == "*" ? null : col, Qual = qual });
                }
                else if (!(k < t.Count && t[k].Op("("))) x.Col = x.Text;
                pos = null;
            }
        }

        static bool ValueEnd(Tok x) => x.Kind != K.Op && x.Kind != K.Word || x.Op(")") || x.Ident || x.IsAny("END", "NULL");

        // Result column names and types of every SELECT; `alias = expr` becomes `expr AS alias`;
        // unnamed expressions of the result SELECT get no name, as in SQL Server.
        void AnalyzeSelects(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!t[i].Is("SELECT")) continue;
                bool outer = i == 0;
                int a = i + 1;
                if (a < t.Count && t[a].IsAny("DISTINCT", "ALL")) a++;
                if (a < t.Count && t[a].Is("TOP"))
                {
                    a++;
                    a = a < t.Count && t[a].Op("(") ? Lexer.Match(t, a) + 1 : a + 1;
                    if (a < t.Count && t[a].Is("PERCENT")) a++;
                    if (a + 1 < t.Count && t[a].Is("WITH") && t[a + 1].Is("TIES")) a += 2;
                }
                var items = new List<(int, int)>();
                int st = a, d = 0, e = a;
                for (; e < t.Count; e++)
                {
                    if (t[e].Op("(")) d++;
                    else if (t[e].Op(")")) { if (d == 0) break; d--; }
                    else if (d == 0 && t[e].IsAny("FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "INTO", "OPTION", "FOR")) break;
                    else if (d == 0 && t[e].Op(",")) { items.Add((st, e)); st = e + 1; }
                }
                items.Add((st, e));
                var types = new SqlType[items.Count];
                bool star = false;
                for (int n = items.Count - 1; n >= 0; n--)
                {
                    var (p, q) = items[n];
                    if (q <= p) continue;
                    if (q - p >= 3 && t[p].Ident && t[p].Qual == null && t[p + 1].Op("="))
                    {
                        var al = t[p];
                        t.RemoveRange(p, 2); q -= 2;
                        t.Insert(q, W("AS")); t.Insert(q + 1, new Tok(K.Name, al.Text));
                        q += 2;
                    }
                    string alias = null; int end = q;
                    if (q - p >= 2 && t[q - 1].Ident && t[q - 1].Qual == null && (t[q - 2].Is("AS") || ValueEnd(t[q - 2])))
                    { alias = t[q - 1].Text; end = t[q - 2].Is("AS") ? q - 2 : q - 1; }
                    if (end - p == 1 && (t[p].Op("*") || t[p].Out != null && t[p].Out.EndsWith(".*"))) { star = true; continue; }
                    var type = TypeOf(t, p, end);
                    if (alias != null) { if (type != null) AliasTypes[alias] = type; }
                    else if (outer && !(end - p == 1 && t[p].Col != null)) { t.Insert(q, W("AS")); t.Insert(q + 1, new Tok(K.Name, "__noname")); }
                    types[n] = type;
                }
                if (outer) PosTypes = star ? null : types.ToList();
            }
        }

        SqlType TypeOf(List<Tok> t, int p, int e)
        {
            var x = t[p];
            if (e - p == 1)
            {
                if (x.Kind == K.Var && x.Text.StartsWith("@@")) return x.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? SqlType.Identity : SqlType.Int;
                if (x.Kind == K.Var) return vars.TryGetValue(x.Text, out var v) ? v.Type : null;
                if (x.Kind == K.Str) return SqlType.NVarChar;
                if (x.Kind == K.Num && x.Text.Contains('.') && !x.Text.Contains('e') && !x.Text.Contains('E')) return new SqlType("decimal", 0, 38, x.Text.Length - x.Text.IndexOf('.') - 1);
                return null;
            }
            if (x.Kind != K.Word || !t[p + 1].Op("(")) return null;
            int close = Lexer.Match(t, p + 1);
            bool whole = close == e - 1;
            switch (x.Text.ToUpperInvariant())
            {
                case "ROW_NUMBER": case "RANK": case "DENSE_RANK": case "NTILE": case "COUNT_BIG": return SqlType.BigInt;
                case "COUNT": return SqlType.Int;
                case "SCOPE_IDENTITY": case "IDENT_CURRENT": return SqlType.Identity;
                case "NEWID": return SqlType.Guid;
                case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": return SqlType.DateTime;
                case "LEN": case "DATALENGTH": case "CHARINDEX": return SqlType.Int;
                case "CAST": case "TRY_CAST":
                    if (!whole) return null;
                    int asI = Lexer.Find(t, p + 2, close, "AS");
                    return asI < 0 ? null : Lexer.ParseType(t, asI + 1, close);
                case "CONVERT": case "TRY_CONVERT":
                    if (!whole) return null;
                    int c1 = Lexer.Find(t, p + 2, close, ",");
                    return c1 < 0 ? null : Lexer.ParseType(t, p + 2, c1);
                case "SUM": case "AVG": case "MIN": case "MAX": case "ISNULL": case "COALESCE": case "ABS": case "ROUND":
                    if (!whole || t[p + 2].Col == null || !(t[p + 3].Op(")") || t[p + 3].Op(","))) return null;
                    var ct = ColumnType(t[p + 2].Col);
                    if (ct != null && ct.Name == "decimal" && (x.Is("SUM") || x.Is("AVG"))) return new SqlType("decimal", 0, 38, ct.Scale);
                    return ct;
            }
            return null;
        }

        /// <summary>The declared type of a column of one of the statement's tables, by name.</summary>
        public SqlType ColumnType(string col)
        {
            foreach (var (schema, table) in Tables)
                if (db.Columns(schema, table).TryGetValue(col, out var ty)) return ty;
            return null;
        }

        void RewriteFunctions(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                var x = t[i];
                if (x.Kind == K.Var && x.Text.StartsWith("@@"))
                {
                    switch (x.Text.ToUpperInvariant())
                    {
                        // @@IDENTITY and SCOPE_IDENTITY give the same value here. SQLite's
                        // last_insert_rowid forgets a trigger's insert once the trigger ends and
                        // also counts inserts into tables without an IDENTITY column, whereas SQL
                        // Server's @@IDENTITY includes trigger inserts and neither function is
                        // changed by tables without one.
                        case "@@IDENTITY": x.Out = "last_insert_rowid()"; break;
                        // changes() counts only rows written by the last INSERT, UPDATE or DELETE,
                        // so after a SELECT @@ROWCOUNT keeps the earlier count, where SQL Server
                        // gives the rows that SELECT returned.
                        case "@@ROWCOUNT": x.Out = "changes()"; break;
                        // These always read 0 whatever transactions are open or errors occurred,
                        // unlike SQL Server.
                        case "@@TRANCOUNT": case "@@ERROR": case "@@NESTLEVEL": x.Out = "0"; break;
                        case "@@SPID": x.Out = "51"; break;
                        case "@@VERSION": x.Out = "'Microsoft SQL Server (stand-in over SQLite)'"; break;
                        case "@@SERVERNAME": x.Out = "'stand-in'"; break;
                        // Only the global variables listed here exist; others that SQL Server
                        // defines, such as @@LANGUAGE or @@FETCH_STATUS, raise error 137 here.
                        default: throw new SqlError($"Must declare the scalar variable \"{x.Text}\".", 137);
                    }
                    continue;
                }
                if (x.Is("CURRENT_TIMESTAMP")) { x.Out = "getdate()"; continue; }
                if (x.Kind != K.Word || i + 1 >= t.Count || !t[i + 1].Op("(")) continue;
                switch (x.Text.ToUpperInvariant())
                {
                    case "ISNULL": x.Out = "ifnull"; break;
                    case "LEN": x.Out = "mssql_len"; break;
                    // SYSDATETIME maps to the same function as GETDATE and is typed datetime,
                    // where SQL Server returns a datetime2 with finer precision.
                    case "GETDATE": case "SYSDATETIME": x.Out = "getdate"; break;
                    case "GETUTCDATE": case "SYSUTCDATETIME": x.Out = "getutcdate"; break;
                    case "SCOPE_IDENTITY": x.Out = "last_insert_rowid"; break;
                    case "COUNT_BIG": x.Out = "count"; break;
                    // SQLite's length counts characters for text, so DATALENGTH of an nvarchar
                    // value gives half of SQL Server's byte count.
                    case "DATALENGTH": x.Out = "length"; break;
                    case "SUBSTRING": x.Out = "substr"; break;
                    case "NEWID": x.Out = "newid"; break;
                    case "DB_NAME":
                        if (t[i + 2].Op(")")) { t.RemoveRange(i + 1, 2); x.Kind = K.Str; x.Text = s.Db; x.Out = null; }
                        break;
                    case "APP_NAME":
                        if (t[i + 2].Op(")")) { t.RemoveRange(i + 1, 2); x.Kind = K.Str; x.Text = s.App; x.Out = null; }
                        break;
                    case "CAST": case "TRY_CAST":
                        {
                            int close = Lexer.Match(t, i + 1), asI = Lexer.Find(t, i + 2, close, "AS");
                            if (asI < 0) throw new SqlError("Incorrect syntax near 'CAST'.", 102);
                            var ty = Lexer.ParseType(t, asI + 1, close);
                            t.RemoveRange(asI, close - asI);
                            t.Insert(asI, new Tok(K.Op, ","));
                            t.Insert(asI + 1, new Tok(K.Str, ty.Decl));
                            x.Out = "mssql_cast";
                            break;
                        }
                    case "CONVERT": case "TRY_CONVERT":
                        {
                            int close = Lexer.Match(t, i + 1), c1 = Lexer.Find(t, i + 2, close, ",");
                            if (c1 < 0) throw new SqlError("Incorrect syntax near 'CONVERT'.", 102);
                            var ty = Lexer.ParseType(t, i + 2, c1);
                            int c2 = Lexer.Find(t, c1 + 1, close, ",");
                            // The style argument of CONVERT is dropped, so a style that SQL Server
                            // uses to format or parse dates and numbers has no effect here.
                            if (c2 >= 0) t.RemoveRange(c2, close - c2);
                            t.RemoveRange(i + 2, c1 - i - 1);
                            close = Lexer.Match(t, i + 1);
                            t.Insert(close, new Tok(K.Op, ","));
                            t.Insert(close + 1, new Tok(K.Str, ty.Decl));
                            x.Out = "mssql_cast";
                            break;
                        }
                }
            }
        }

        // TOP n / TOP (n) -> LIMIT at the end of that SELECT; TOP 100 PERCENT -> nothing.
        static void RewriteTop(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!t[i].Is("SELECT")) continue;
                int a = i + 1;
                if (a < t.Count && t[a].IsAny("DISTINCT", "ALL")) a++;
                if (a + 1 >= t.Count || !t[a].Is("TOP")) continue;
                List<Tok> lim; int b;
                if (t[a + 1].Op("(")) { int c = Lexer.Match(t, a + 1); lim = t.GetRange(a + 2, c - a - 2); b = c + 1; }
                else { lim = new List<Tok> { t[a + 1] }; b = a + 2; }
                // Any TOP ... PERCENT is dropped, not only 100 PERCENT, so the whole result comes
                // back where SQL Server returns that share of the rows. WITH TIES is dropped too,
                // so tied rows past the limit are left out.
                bool percent = b < t.Count && t[b].Is("PERCENT");
                if (percent) b++;
                if (b + 1 < t.Count && t[b].Is("WITH") && t[b + 1].Is("TIES")) b += 2;
                t.RemoveRange(a, b - a);
                if (percent) continue;
                int d = 0, e = a;
                for (; e < t.Count; e++)
                {
                    if (t[e].Op("(")) d++;
                    else if (t[e].Op(")")) { if (d == 0) break; d--; }
                    else if (d == 0 && t[e].IsAny("UNION", "EXCEPT", "INTERSECT")) break;
                }
                var ins = new List<Tok> { W("LIMIT"), new Tok(K.Op, "(") };
                ins.AddRange(lim);
                ins.Add(new Tok(K.Op, ")"));
                t.InsertRange(e, ins);
            }
        }

        // INSERT/UPDATE/DELETE ... OUTPUT INSERTED.[c] ... -> ... RETURNING "c"
        void RewriteOutput(List<Tok> t)
        {
            if (t.Count == 0 || !t[0].IsAny("INSERT", "UPDATE", "DELETE")) return;
            int o = Lexer.Find(t, 0, t.Count, "OUTPUT");
            if (o < 0) return;
            int e = o + 1, d = 0;
            for (; e < t.Count; e++)
            {
                if (t[e].Op("(")) d++;
                else if (t[e].Op(")")) d--;
                else if (d == 0 && t[e].IsAny("VALUES", "SELECT", "DEFAULT", "FROM", "WHERE", "INTO")) break;
            }
            if (e < t.Count && t[e].Is("INTO")) throw new SqlError("OUTPUT ... INTO is not supported by the stand-in.", 50000);
            var items = t.GetRange(o + 1, e - o - 1);
            t.RemoveRange(o, e - o);
            foreach (var x in items)
            {
                if (x.Qual != null && (x.Qual.Equals("INSERTED", StringComparison.OrdinalIgnoreCase) || x.Qual.Equals("DELETED", StringComparison.OrdinalIgnoreCase)))
                    x.Out = x.Col == null ? "*" : Lexer.Q(x.Col);
                if (x.Col != null && !AliasTypes.ContainsKey(x.Col) && ColumnType(x.Col) is SqlType ty) AliasTypes[x.Col] = ty;
            }
            t.Add(W("RETURNING"));
            t.AddRange(items);
        }

        // T-SQL joins strings with +: where an operand is a string, use ||.
        void RewritePlus(List<Tok> t)
        {
            for (int i = 1; i + 1 < t.Count; i++)
                if (t[i].Op("+") && (Stringy(t[i - 1]) || Stringy(t[i + 1]))) t[i].Out = "||";
        }

        bool Stringy(Tok x) =>
            x.Kind == K.Str && x.Out == null
            || x.Kind == K.Var && vars.TryGetValue(x.Text, out var v) && v.Type.IsText
            || x.Col != null && ColumnType(x.Col) is SqlType ty && ty.IsText;

        static readonly Regex DateLiteral = new Regex(@"^\d{4}-\d{2}-\d{2}([ T]\d{2}:\d{2}(:\d{2}(\.\d{1,7})?)?)?$");

        string Render(List<Tok> t)
        {
            var sb = new StringBuilder();
            foreach (var x in t)
            {
                sb.Append(' ');
                if (x.Out != null) { sb.Append(x.Out); continue; }
                switch (x.Kind)
                {
                    case K.Name: sb.Append(Lexer.Q(x.Text)); break;
                    case K.Str:
                        var v = DateLiteral.IsMatch(x.Text) && Values.TryDate(x.Text, out var d) ? Values.Date(d) : x.Text;
                        sb.Append('\'').Append(v.Replace("'", "''")).Append('\'');
                        break;
                    case K.Var: Params.Add(x.Text); sb.Append(x.Text.ToLowerInvariant()); break;
                    case K.Blob: sb.Append("X'").Append(x.Text).Append('\''); break;
                    case K.Op: sb.Append(x.Text == "!<" ? ">=" : x.Text == "!>" ? "<=" : x.Text); break;
                    default: sb.Append(x.Text); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>CREATE TABLE in SQLite form: declared types carry the SQL Server types, text and GUID columns
        /// compare case-insensitively, an IDENTITY column is the table's INTEGER PRIMARY KEY AUTOINCREMENT.</summary>
        public string CreateTable(List<Tok> t, out string identity, out SqlType identityType)
        {
            int i = 2;
            string name = TableRef(Lexer.Chain(t, ref i), out _);
            if (i >= t.Count || !t[i].Op("(")) throw new SqlError("Incorrect syntax near CREATE TABLE.", 102);
            int close = Lexer.Match(t, i);
            var items = new List<(int, int)>();
            int st = i + 1;
            for (int k = st, d = 0; k <= close; k++)
            {
                if (k == close || d == 0 && t[k].Op(",")) { items.Add((st, k)); st = k + 1; continue; }
                if (t[k].Op("(")) d++; else if (t[k].Op(")")) d--;
            }
            identity = null; identityType = null;
            foreach (var (p, q) in items)
                if (!t[p].IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX") && Lexer.Find(t, p, q, "IDENTITY") >= 0) { identity = t[p].Text; break; }
            var defs = new List<string>();
            foreach (var (p, q) in items)
            {
                if (q <= p) continue;
                int k = p;
                if (t[k].IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX"))
                {
                    if (t[k].Is("CONSTRAINT")) k += 2;
                    if (!t[k].IsAny("PRIMARY", "UNIQUE")) continue;
                    bool pk = t[k].Is("PRIMARY");
                    int open = k; while (open < q && !t[open].Op("(")) open++;
                    var cols = t.Skip(open + 1).Take(Lexer.Match(t, open) - open - 1).Where(x => x.Ident).Select(x => x.Text).ToList();
                    // When the table has an IDENTITY column, a PRIMARY KEY on other columns
                    // becomes UNIQUE, because the identity column takes SQLite's primary key; SQL
                    // Server keeps the named columns as the key.
                    if (pk && identity != null) { if (cols.Count == 1 && cols[0].Equals(identity, StringComparison.OrdinalIgnoreCase)) continue; pk = false; }
                    defs.Add((pk ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", cols.Select(Lexer.Q)) + ")");
                    continue;
                }
                string col = t[k++].Text;
                if (k < q && t[k].Is("AS")) throw new SqlError("Computed columns are not supported by the stand-in.", 50000);
                int ts = k++;
                if (k < q && t[k].Op("(")) k = Lexer.Match(t, k) + 1;
                var type = Lexer.ParseType(t, ts, k);
                bool ident = false, notNull = false, key = false, unique = false; string dflt = null;
                while (k < q)
                {
                    var w = t[k];
                    // The seed and increment are skipped, so new values follow SQLite's
                    // AUTOINCREMENT, one above the largest used so far, instead of the seed and
                    // step that SQL Server would apply.
                    if (w.Is("IDENTITY")) { ident = true; k++; if (k < q && t[k].Op("(")) k = Lexer.Match(t, k) + 1; }
                    else if (w.Is("NOT") && k + 1 < q && t[k + 1].Is("NULL")) { notNull = true; k += 2; }
                    else if (w.Is("PRIMARY")) { key = true; k += 2; }
                    else if (w.Is("UNIQUE")) { unique = true; k++; }
                    else if (w.Is("CONSTRAINT") || w.Is("COLLATE")) k += 2;
                    else if (w.Is("DEFAULT"))
                    {
                        int ds = ++k;
                        if (t[k].Op("(")) k = Lexer.Match(t, k) + 1;
                        else if (t[k].Op("-") || t[k].Op("+")) k += 2;
                        else if (k + 1 < q && t[k + 1].Op("(")) k = Lexer.Match(t, k + 1) + 1;
                        else k++;
                        dflt = "(" + new Translator(db, s, vars).Translate(t.GetRange(ds, k - ds)) + ")";
                    }
                    else if (w.Is("REFERENCES"))
                    {
                        // REFERENCES and CHECK are read past and never written out, so foreign
                        // keys and checks are not enforced here, unlike SQL Server.
                        k++; Lexer.Chain(t, ref k);
                        if (k < q && t[k].Op("(")) k = Lexer.Match(t, k) + 1;
                        while (k + 1 < q && t[k].Is("ON")) { k += 2; k += t[k].IsAny("NO", "SET") ? 2 : 1; }
                    }
                    else if (w.Is("CHECK")) k = Lexer.Match(t, k + 1) + 1;
                    else if (w.IsAny("NULL", "CLUSTERED", "NONCLUSTERED", "ROWGUIDCOL", "SPARSE", "FILESTREAM", "ASC", "DESC", "KEY")) k++;
                    else throw new SqlError($"Incorrect syntax near '{w.Text}'.", 102);
                }
                var def = new StringBuilder(Lexer.Q(col)).Append(' ');
                if (ident) { identityType = type; def.Append("INTEGER PRIMARY KEY AUTOINCREMENT"); }
                else
                {
                    def.Append(type.Decl);
                    if (key && identity == null) def.Append(" PRIMARY KEY");
                    else if (key || unique) def.Append(" UNIQUE");
                }
                if (notNull) def.Append(" NOT NULL");
                if (dflt != null) def.Append(" DEFAULT ").Append(dflt);
                if (type.IsText || type.Name == "uniqueidentifier" || type.Name == "sqlvariant") def.Append(" COLLATE CI");
                defs.Add(def.ToString());
            }
            return $"CREATE TABLE {name} ({string.Join(", ", defs)})";
        }
    }
}
