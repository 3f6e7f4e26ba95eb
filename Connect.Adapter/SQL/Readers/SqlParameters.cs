/*
 * Extension method that turns a SQL Server type name into a SqlDbType. The name is matched without
 * regard to case against five names. Any other name gives VarChar.
 */
using System;
using System.Data;

namespace Connect.Adapter.SQL.Readers
{
    public static class SqlParameters
    {

        public static SqlDbType GetSqlDbType(this string typeName)
        {
            // ToLower makes "BIGINT" and "BigInt" both match. Unlisted names such as "int" or
            // "datetime" fall to VarChar, and a null typeName throws when ToLower is called.
            switch (typeName.ToLower())
            {
                case "bigint":
                    return SqlDbType.BigInt;
                case "binary":
                    return SqlDbType.Binary;
                case "bit":
                    return SqlDbType.Bit;
                case "char":
                    return SqlDbType.Char;
                case "date":
                    return SqlDbType.Date;
                default:
                    return SqlDbType.VarChar;
            }

        }






    }
}
