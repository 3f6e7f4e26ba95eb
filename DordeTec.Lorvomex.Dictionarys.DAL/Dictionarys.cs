/*
 * Holds a SqlConnection and an optional ContextApp set by one of three constructors, the same way
 * DictionaryElemenets does; this type declares no query methods.
 */
using System.Data.SqlClient;
using Connect.Adapter;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Dictionarys.Model;

namespace DordeTec.Lorvomex.Dictionarys.DAL
{
    public class Dictionarys
    {
        SqlConnection? connection { get; set; }
        ContextApp? ContextApp { get; set; }
        public Dictionarys(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public Dictionarys()
        {
            // The property is still null here, so this always creates a new SqlConnection with an
            // empty connection string.
            this.connection = connection ?? new SqlConnection();
        }

        public Dictionarys(SqlConnection connection)
        {
            this.connection = connection;
        }
    }
}
