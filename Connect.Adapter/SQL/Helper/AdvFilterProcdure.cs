/*
 * Holds one stored-procedure parameter: its name, SQL Server type, value and an OrderOf number.
 */
using System.Data;

namespace Connect.Adapter.SQL.Helper
{
    public class AdvFilterProcdure
    {
        public AdvFilterProcdure()
        {

        }

        public int OrderOf { get; set; }



        public string Parameter { get; set; }



        public SqlDbType DataTypeTsql { get; set; }

        public object Value { get; set; }




    }
}
