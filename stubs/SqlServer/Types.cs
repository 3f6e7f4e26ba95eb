// The stand-in for SQL Server (a plain stand-in: SQL Server and the ERP database cannot run here).
// SQL Server types: how a type is written into SQLite, and how values move between SQLite, T-SQL and .NET.
//
// Storage: integers and bit as INTEGER, decimal and float as REAL, datetime as text 'yyyy-MM-dd HH:mm:ss.fff'
// (text order is time order), uniqueidentifier as upper-case text, strings as text, varbinary as BLOB.
// A column's SQL Server type is written into its SQLite declared type (e.g. decimal_18_2_real,
// nvarchar_50, datetime_text), which SQLite hands back for every result column that is a column reference.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    class SqlType
    {
        public string Name;   // int bigint smallint tinyint bit decimal float real datetime date uniqueidentifier nvarchar varbinary sqlvariant
        public int Len;       // nvarchar: characters, varbinary: bytes, -1 = max
        public int Prec, Scale;

        public SqlType(string name, int len = 0, int prec = 0, int scale = 0) { Name = name; Len = len; Prec = prec; Scale = scale; }

        public static readonly SqlType Int = new SqlType("int"), BigInt = new SqlType("bigint"), Bit = new SqlType("bit"),
            Float = new SqlType("float"), DateTime = new SqlType("datetime"), Guid = new SqlType("uniqueidentifier"),
            NVarChar = new SqlType("nvarchar", 4000), NVarCharMax = new SqlType("nvarchar", -1), VarBinaryMax = new SqlType("varbinary", -1),
            Identity = new SqlType("decimal", 0, 38, 0);

        public bool IsText => Name == "nvarchar";

        /// <summary>A T-SQL type name with its arguments, e.g. ("decimal", ["18","2"]).</summary>
        public static SqlType Parse(string name, List<string> args)
        {
            int A(int i, int dflt) => i < args.Count ? (args[i].Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(args[i], CultureInfo.InvariantCulture)) : dflt;
            switch (name.ToLowerInvariant())
            {
                case "int": case "integer": return new SqlType("int");
                case "bigint": case "smallint": case "tinyint": case "bit": case "uniqueidentifier": case "date": return new SqlType(name.ToLowerInvariant());
                case "decimal": case "numeric": case "dec": return new SqlType("decimal", 0, A(0, 18), A(1, 0));
                case "money": return new SqlType("decimal", 0, 19, 4);
                case "smallmoney": return new SqlType("decimal", 0, 10, 4);
                case "float": return A(0, 53) <= 24 ? new SqlType("real") : new SqlType("float");
                case "real": return new SqlType("real");
                case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset": return new SqlType("datetime");
                case "char": case "varchar": case "nchar": case "nvarchar": return new SqlType("nvarchar", A(0, 4000));
                case "text": case "ntext": case "xml": return new SqlType("nvarchar", -1);
                case "sysname": return new SqlType("nvarchar", 128);
                case "time": return new SqlType("nvarchar", 16);
                case "binary": case "varbinary": return new SqlType("varbinary", A(0, 8000));
                case "image": case "timestamp": case "rowversion": return new SqlType("varbinary", -1);
                case "sql_variant": return new SqlType("sqlvariant");
            }
            throw new SqlError($"Column, parameter, or variable: cannot find data type {name}.", 2715);
        }

        /// <summary>The SQLite declared type that carries this type (its name also gives SQLite the right affinity).</summary>
        public string Decl
        {
            get
            {
                string len = Len == -1 ? "max" : Len.ToString(CultureInfo.InvariantCulture);
                switch (Name)
                {
                    case "decimal": return $"decimal_{Prec}_{Scale}_real";
                    case "real": return "real_4";
                    case "nvarchar": return "nvarchar_" + len;
                    case "varbinary": return $"varbinary_{len}_blob";
                    case "datetime": case "date": case "uniqueidentifier": case "sqlvariant": return Name + "_text";
                    default: return Name;
                }
            }
        }

        /// <summary>The type from a SQLite declared type written by Decl; null for SQLite's own names (no SQL Server type).</summary>
        public static SqlType FromDecl(string decl)
        {
            if (string.IsNullOrEmpty(decl)) return null;
            if (decl == "INT") return new SqlType("int");   // SQLite reports the standard names it knows in upper case
            if (!char.IsLower(decl[0])) return null;
            var p = decl.Split('_');
            var args = p.Skip(1).TakeWhile(x => x == "max" || x.All(char.IsDigit)).ToList();
            try { return Parse(p[0] == "sqlvariant" ? "sql_variant" : p[0], args); } catch (SqlError) { return null; }
        }

        public override string ToString() => Name + (Name == "decimal" ? $"({Prec},{Scale})" : Len != 0 ? $"({Len})" : "");
    }

    static class Values
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly System.DateTime Base1900 = new System.DateTime(1900, 1, 1);

        public static string Date(System.DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

        public static bool TryDate(string s, out System.DateTime d)
        {
            s = s.Trim();
            return System.DateTime.TryParse(s, Inv, DateTimeStyles.None, out d)
                || System.DateTime.TryParseExact(s, new[] { "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff" }, Inv, DateTimeStyles.None, out d);
        }

        /// <summary>A .NET value (from a parameter) as the SQLite value it is stored and compared as.</summary>
        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: case DBNull _: return null;
                case bool b: return b ? 1L : 0L;
                case byte _: case short _: case int _: case long _: return Convert.ToInt64(v);
                case decimal m: return (double)m;
                case float f: return (double)f;
                case System.DateTime d: return Date(d);
                case System.Guid g: return g.ToString("D").ToUpperInvariant();
                case TimeSpan t: return t.ToString("c", Inv);
                default: return v;   // double, string, byte[]
            }
        }

        /// <summary>CAST / TRY_CAST / CONVERT and assignment to a typed variable: a SQLite value converted to
        /// the SQLite form of the type; null where the value does not convert.</summary>
        public static object Cast(object v, SqlType t)
        {
            if (v == null || v is DBNull) return null;
            try
            {
                switch (t.Name)
                {
                    case "int": case "bigint": case "smallint": case "tinyint":
                        if (v is long) return v;
                        if (v is double d) return (long)Math.Truncate(d);
                        if (v is string s) return long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out var l) ? (object)l : null;
                        return null;
                    case "bit":
                        if (v is string sb) { sb = sb.Trim(); return sb.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1L : sb.Equals("false", StringComparison.OrdinalIgnoreCase) ? 0L : Convert.ToDouble(sb, Inv) != 0 ? 1L : 0L; }
                        return Convert.ToDouble(v, Inv) != 0 ? 1L : 0L;
                    case "decimal":
                        return Math.Round(Convert.ToDouble(v is string sd ? sd.Trim() : v, Inv), Math.Min(t.Scale, 15), MidpointRounding.AwayFromZero);
                    case "float": case "real":
                        return Convert.ToDouble(v is string sf ? sf.Trim() : v, Inv);
                    case "datetime": case "date":
                        System.DateTime dt;
                        if (v is string ds) { if (!TryDate(ds, out dt)) return null; }
                        else if (v is long || v is double) dt = Base1900.AddDays(Convert.ToDouble(v, Inv));
                        else return null;
                        return Date(t.Name == "date" ? dt.Date : dt);
                    case "uniqueidentifier":
                        if (v is byte[] gb && gb.Length == 16) return new System.Guid(gb).ToString("D").ToUpperInvariant();
                        return System.Guid.TryParse(v.ToString(), out var g) ? g.ToString("D").ToUpperInvariant() : null;
                    case "nvarchar":
                        if (v is double dd) return dd.ToString("R", Inv);
                        if (v is byte[] bb) return Encoding.Unicode.GetString(bb);
                        return Convert.ToString(v, Inv);
                    case "varbinary":
                        if (v is string vs) return Encoding.Unicode.GetBytes(vs);
                        if (v is long vl) { var b = BitConverter.GetBytes((int)vl); Array.Reverse(b); return b; }
                        return v;
                    default: return v;
                }
            }
            catch (FormatException) { return null; }
            catch (InvalidCastException) { return null; }
            catch (OverflowException) { return null; }
        }

        /// <summary>A SQLite value as the .NET value SqlClient hands out for the type; throws when it does not convert.</summary>
        public static object ToNet(object v, SqlType t)
        {
            if (v == null || v is DBNull) return null;
            switch (t.Name)
            {
                case "int": return checked((int)Whole(v));
                case "bigint": return Whole(v);
                case "smallint": return checked((short)Whole(v));
                case "tinyint": return checked((byte)Whole(v));
                case "bit":
                    if (v is string s) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? true : s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase) ? false : throw new FormatException();
                    return Convert.ToDouble(v, Inv) != 0;
                case "decimal":
                    if (v is byte[]) throw new FormatException();
                    return Math.Round(v is string sd ? decimal.Parse(sd, NumberStyles.Float, Inv) : Convert.ToDecimal(v, Inv), Math.Min(t.Scale, 28), MidpointRounding.AwayFromZero);
                case "float": if (v is byte[]) throw new FormatException(); return Convert.ToDouble(v, Inv);
                case "real": if (v is byte[]) throw new FormatException(); return Convert.ToSingle(v, Inv);
                case "datetime": case "date":
                    if (v is string ds && TryDate(ds, out var dt)) return dt;
                    throw new FormatException();
                case "uniqueidentifier":
                    if (v is byte[] gb && gb.Length == 16) return new System.Guid(gb);
                    if (v is string gs) return System.Guid.Parse(gs);
                    throw new FormatException();
                case "varbinary":
                    return v as byte[] ?? throw new FormatException();
                case "nvarchar":
                    if (v is byte[]) throw new FormatException();
                    return v is double d ? d.ToString("R", Inv) : Convert.ToString(v, Inv);
                default: throw new FormatException();
            }
        }

        static long Whole(object v)
        {
            if (v is long l) return l;
            if (v is double d) return checked((long)Math.Truncate(d));
            if (v is string s) return long.Parse(s.Trim(), NumberStyles.Integer, Inv);
            throw new FormatException();
        }

        /// <summary>The type a column's values imply, when nothing declares it.</summary>
        public static SqlType Infer(IEnumerable<object> values)
        {
            bool l = false, d = false, s = false, b = false, big = false, longText = false;
            foreach (var v in values)
                switch (v)
                {
                    case long x: l = true; big |= x < int.MinValue || x > int.MaxValue; break;
                    case double _: d = true; break;
                    case string x: s = true; longText |= x.Length > 4000; break;
                    case byte[] _: b = true; break;
                }
            if (s) return longText ? SqlType.NVarCharMax : SqlType.NVarChar;
            if (b) return SqlType.VarBinaryMax;
            if (d) return SqlType.Float;
            if (l) return big ? SqlType.BigInt : SqlType.Int;
            return SqlType.NVarChar;
        }

        /// <summary>The type of a SQLite value (EXEC arguments that are expressions).</summary>
        public static SqlType TypeOf(object v) => Infer(new[] { v });

        /// <summary>The unscaled magnitude of a decimal at the given scale, as 16 little-endian bytes.</summary>
        public static byte[] Magnitude(decimal m, int scale)
        {
            var text = Math.Abs(m).ToString("F" + scale, Inv).Replace(".", "");
            var bytes = BigInteger.Parse(text, Inv).ToByteArray(isUnsigned: true, isBigEndian: false);
            var r = new byte[16];
            Array.Copy(bytes, r, Math.Min(16, bytes.Length));
            return r;
        }
    }
}
