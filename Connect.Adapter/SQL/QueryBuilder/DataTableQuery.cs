/*
 * Internal container that keeps DataTables, search elements and column elements in three int-keyed
 * dictionaries, each created empty by the constructor. SearchElementList names a table id, prefix,
 * table name, column and variable; ColumnElementList has the same fields without the variable. The
 * count properties have private setters. Dispose follows the standard pattern but only records
 * that disposal happened.
 */
using System;
using System.Collections.Generic;

namespace Connect.Adapter.SQL.QueryBuilder
{
    internal class DataTableQuery : IDisposable
    {
        
        private Dictionary<int, System.Data.DataTable> Tables;
        private Dictionary<int,SearchElementList> SearchElemnt;
        private Dictionary<int, ColumnElementList> ColumnElement;


        /// <summary>
        /// The counts stay 0 unless code inside the class updates them; the constructor does not
        /// set them.
        /// </summary>
        public int CountTable { get; private set; }
        public int CountSearchElemnt { get; private set; }
        public int CountColumnElement{ get; private set; }





        internal class SearchElementList
        {
            public int Tabelid { get; internal set; }
            public string Prefix { get; internal set; }
            public string TableName { get; internal set; }
            public string ColumnName { get; internal set; }
            public string Variable { get; internal set; }


        }


        internal class ColumnElementList
        {
            public int Tabelid{ get; internal set; }
            public string Prefix { get; internal set; }
            public string TableName { get; internal set; }
            public string ColumnName { get; internal set; }





        }
        internal class Operators {




        }

    

    

    /// <summary>
    /// The dictionaries are created here, so they are never null after construction.
    /// </summary>
    public DataTableQuery()
    {
            Tables = new Dictionary<int, System.Data.DataTable>();
            SearchElemnt = new Dictionary<int, SearchElementList>();
            ColumnElement = new Dictionary<int, ColumnElementList>();
         
    }
    #region IDisposable Support
    private bool disposedValue = false; 

    /// <summary>
    /// disposedValue turns repeated calls into no-ops. No resources are released and the
    /// dictionaries are not cleared.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                
            }

           
            disposedValue = true;
        }
    }

   

    public void Dispose()
    {
        Dispose(true);
       
    }
    #endregion




}
}
