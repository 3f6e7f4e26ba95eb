/*
 * Repository for the DimDefinitionsAssign table. Every read goes through GetTable, which passes a
 * list of AdvFilter conditions and the query text TSQL.DimDefinitionsAssign to GetData on the
 * stored connection. Get maps each returned DataRow to a model object in parallel and keeps the
 * query's status in the ResultSet it returns. The parameterless overloads pass an empty filter
 * list, and the Get_By methods build filters and reduce the list to one object. The connection is
 * the only state the methods share.
 */
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL.Res;
using System.Collections.Generic;
using DordeTec.Lorvomex.Common.Model;
using System.Data;
using System.Linq;
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using System;

namespace DordeTec.Lorvomex.Common.DAL
{
    /// <summary>
    /// DAL Repository for class[Table Name: DimDefinitionsAssign]
    /// </summary>
    public class DimDefinitionsAssign
    {
        #region Private Variables

        //Connection where is trying to connect to database
        System.Data.SqlClient.SqlConnection connection { get; set; }
        //Context of application

        private Helper.ContextApp ContextApp { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor Repository with Context Model
        /// </summary>
        /// <param name="ContextApp"></param>
        public DimDefinitionsAssign(Helper.ContextApp ContextApp)
        {
            // ContextApp is kept alongside the connection taken from it; the other constructors
            // leave it unset.
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Constructor Repository
        /// </summary>
        public DimDefinitionsAssign()
        {
            // The property is still unassigned when this runs, so this always yields a new
            // SqlConnection with no connection string.
            this.connection = connection != null ? connection : new System.Data.SqlClient.SqlConnection();
        }
        /// <summary>
        /// Constructor Repository
        /// </summary>
        /// <param name="connection"></param>
        public DimDefinitionsAssign(System.Data.SqlClient.SqlConnection connection)
        {
            this.connection = connection;
        }



        #endregion

        #region Public Method and Functions

        /// <summary>
        /// Get data table by filters
        /// </summary>
        /// <param name="Filter"></param>
        /// <returns>ResultSet<DataTable> ResultRepository.Fail(ex) || ResultRepository.Success(result)</returns>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            // Each call creates a new GetData over the shared connection and passes the filters
            // through unchanged; an empty list reads every row.
            return new GetData(connection).GetTable(Filter, TSQL.DimDefinitionsAssign);
        }
        /// <summary>
        /// Get data List<DimDefinitionsAssign> by filters
        /// </summary>
        /// <param name="Filter"></param>
        /// <returns>ResultSet<DataTable> ResultRepository.Fail(ex) || ResultRepository.Success(result)</returns>
        public ResultSet<List<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>> Get(List<AdvFilter> Filter)
        {
            var result = this.GetTable(Filter);
    // Keyed by row position, so the parallel mapping below can finish in any thread order and
    // still hold one entry per row.
    var tmpDic = new System.Collections.Concurrent.ConcurrentDictionary<long, DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>();
            // On failure no rows are mapped, but the status, message and exception are still
            // copied into the returned set.
            if(result.Succes){
                    // The index argument is the row's position in Rows, so keys are unique and
                    // TryAdd never rejects an item; three rows give keys 0, 1 and 2.
                    System.Threading.Tasks.Parallel.ForEach(result.Object.Rows.Cast<System.Data.DataRow>(), (row, state, index) => {
                    var item =  row.Mapp<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>(new DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign());
                    tmpDic.TryAdd(index, item);
                });
            }
            // Object is built from the dictionary with ToListSorted rather than from thread
            // completion order; ObjectCount is not set here.
            return new ResultSet<List<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>>(){Exception =  result.Exception, Message =  result.Message, Succes =  result.Succes, Object = tmpDic.ToListSorted()};
        }
        /// <summary>
        /// Get All data as DataTable
        /// </summary>
        /// <returns>ResultSet<DataTable> ResultRepository.Fail(ex) || ResultRepository.Success(result)</returns>
        public ResultSet<DataTable> GetTable()
        {
            return GetTable(new List<AdvFilter>());
        }
        /// <summary>
        /// Get All data as List<DimDefinitionsAssign>
        /// </summary>
        /// <returns>ResultSet<DataTable> ResultRepository.Fail(ex) || ResultRepository.Success(result)</returns>
        public ResultSet<List<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>> Get()
        {
            return Get(new List<AdvFilter>());
        }
        /// <summary>
        /// Get selected data by Guid
        /// </summary>
        /// <param name="RowGuid"></param>
        /// <returns>ResultSet<DataTable> ResultRepository.Fail(ex) || ResultRepository.Success(result)</returns>
        public ResultSet<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign> Get_ByGuid(Guid RowGuid)
        {
            // A single condition compares column Guid with = against parameter @Guid of type
            // UniqueIdentifier, carrying RowGuid.
            var Filter = new List<AdvFilter>();
            Filter.Add(new AdvFilter
            {
                ColumnName = "Guid",
                ColumnNameParameter = "@Guid",
                DataTypeTsql = SqlDbType.UniqueIdentifier,
                Expression = "=",
                Value = RowGuid
            });
            var result = new ResultSet<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>();
            var tmp = Get(Filter);
            // When no row matches, an empty model object is returned instead of null, and Succes
            // is copied from the list query, so a miss is not reported as a failure.
            result.Object = tmp.Object.FirstOrDefault() ?? new DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign();
            result.Exception = tmp.Exception;
            result.Message = tmp.Message;
            result.ObjectCount = tmp.ObjectCount;
            result.Succes = tmp.Succes;
            return result;
        }
        /// <summary>
        /// Get selected data by DimSymbol and ClasGuid
        /// </summary>
        /// <param name="DimSymbol"></param>
        /// <param name="ClasGuid"></param>
        /// <returns>ResultSet<DataTable> ResultRepository.Fail(ex) || ResultRepository.Success(result)</returns>
        public ResultSet<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign> Get_ByDimSymbolAndClasGuid(string DimSymbol, Guid ClasGuid)
        {
            // DimSymbol is sent as NVarChar and ClasGuid as UniqueIdentifier, and both conditions
            // go to Get in one list.
            var Filter = new List<AdvFilter>();
            Filter.Add(new AdvFilter
            {
                ColumnName = "DimSymbol",
                ColumnNameParameter = "@DimSymbol",
                DataTypeTsql = SqlDbType.NVarChar,
                Expression = "=",
                Value = DimSymbol
            });
            Filter.Add(new AdvFilter
            {
                ColumnName = "ClasGuid",
                ColumnNameParameter = "@ClasGuid",
                DataTypeTsql = SqlDbType.UniqueIdentifier,
                Expression = "=",
                Value = ClasGuid
            });

            var result = new ResultSet<DordeTec.Lorvomex.Common.Model.DimDefinitionsAssign>();
            var tmp = Get(Filter);
            // FirstOrNew takes the first mapped row, and SetInfo copies the status from tmp.Info
            // in one call rather than field by field as Get_ByGuid does.
            result.Object = tmp.Object.FirstOrNew();
            result.SetInfo(tmp.Info);
            return result;
        }
        #endregion
    }

}
