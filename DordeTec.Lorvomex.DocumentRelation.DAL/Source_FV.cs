/*
 * Loads the documents related to one document id by running stored query texts, mapping each
 * returned row to a relation model. Each Get_* method picks a query text and passes it to
 * GetListModel. GetListModel binds the id as a parameter, fetches the table through the internal
 * Get, maps the rows in parallel and copies the status info into the list result. Get(int) runs
 * the order query and then the warehouse query and merges both lists into one sorted list.
 */
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.DocumentRelation.DAL
{
    public class Source_FV : Map
    {
        private SqlConnection connection { get; set; }

        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// ContextApp must be non-null. Its SqlConnection is read once here, so if the context
        /// later holds a different connection, this instance keeps the old one.
        /// </summary>
        public Source_FV(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public Source_FV(SqlConnection connection)
        {
            // A null argument is replaced with a new, unconfigured SqlConnection, so the field is
            // never null after this constructor.
            if (connection == null)
            {
                connection = new SqlConnection();
            }

            this.connection = connection;
        }

        /// <summary>
        /// Binds filters as SQL parameters, named without iteration numbers, to Query, which holds
        /// its own WHERE, and wraps the table and status info in a new result.
        /// </summary>
        internal ResultSet<DataTable> Get(string Query, List<AdvFilter> filters)
        {
            var ret = new GetData(connection).GetTable(filters.GetWhere_AdvFilterASParameter(false), Query);
            var result = new ResultSet<DataTable>();
            result.Object = ret.Object;
            result.SetInfo(ret.Info);
            return result;
        }
        internal ResultSet<List<Model.Relation>> GetListModel(string Query, int DocumentId)
        {
            var result = new ResultSet<List<Model.Relation>>();

            ResultSet<DataTable> ret;

            // The id is bound only as an int named @DocumentId and compared with =, so every query
            // text passed in must reference that parameter.
            List<AdvFilter> _filters = new List<AdvFilter>(){
             new AdvFilter(){ ColumnName = "DocumentId", ColumnNameParameter = "@DocumentId", DataTypeC =  typeof(int),  DataTypeTsql = SqlDbType.Int, Expression = "=", Value = DocumentId }};

            ConcurrentDictionary<long, Model.Relation> tmpDic = new ConcurrentDictionary<long, Model.Relation>();
            ret = Get(Query, _filters);
            if (ret.Succes)
            {
                // The index from Parallel.ForEach is the row's position in the table. Keying by it
                // records every row's position even though workers finish in any order, and no two
                // TryAdd calls share a key. When ret.Succes is false, nothing is mapped and the
                // failure info is paired with a list built from the empty dictionary.
                Parallel.ForEach(ret.Object.Rows.Cast<DataRow>(), (row, state, index) => {

                    var model = Mapp(row);
                    tmpDic.TryAdd(index, model);

                });
            }

            result.SetInfo(ret.Info);
            result.Object = tmpDic.ToListSorted();
            return result;
        }
        /// <summary>
        /// ZO holds the order rows and MG the warehouse rows; the first
        /// result's Info is returned unless the second query failed.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get(int DocumentId)
        {
            var ZO = Get_ZO(DocumentId);

            var MG = Get_MG(DocumentId);
            if (!MG.Succes) ZO.SetInfo(MG.Info);

            // MG's rows are appended into ZO's list before sorting. For example, with rows typed
            // ZMO and MG, the MG rows come first because "MG" sorts before "ZMO", and each group
            // is ordered by DocumentNumber.
            ZO.Object = MergeAndSort(ZO.Object, MG.Object);
            return ZO;
        }
        public ResultSet<List<Model.Relation>> Get_ZO(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_ZMO, DocumentId);
        }

        public ResultSet<List<Model.Relation>> Get_MG(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
        /// <summary>
        /// Runs the same query text as Get_MG, so for a given id it returns the same rows.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get_FVS(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
        /// <summary>
        /// Also reads tsql_Sales_MG, like Get_MG and Get_FVS.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get_Correction(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
        /// <summary>
        /// The purchase text comes from the same resource as Retrive_Relation_FZ.tsql_Purchase_MG.
        /// </summary>
        public ResultSet<List<Model.Relation>> GetAsPurchase_MG(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Purchase_MG, DocumentId);
        }
    }
}
