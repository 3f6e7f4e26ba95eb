/*
 * Loads the documents related to one document id through the order-relation query texts and maps
 * each row to a relation model. Get(int) runs the sales query and then the warehouse query. Each
 * query goes through GetListModel, which binds the id, fetches the table with Get(string, …) and
 * maps the rows in parallel. Get(int) then merges the two lists into one sorted by type and
 * document number and returns the sales result carrying the merged list.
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
    public class Source_ZO : Map
    {
        private SqlConnection connection { get; set; }

        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// ContextApp must be non-null, and its SqlConnection is captured once for all later
        /// queries.
        /// </summary>
        public Source_ZO(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public Source_ZO(SqlConnection connection)
        {
            // A null argument is replaced with a new, unconfigured SqlConnection, so the field is
            // never null.
            if (connection == null)
            {
                connection = new SqlConnection();
            }

            this.connection = connection;
        }

        public ResultSet<DataTable> Get(string Query, List<AdvFilter> filters)
        {
            var ret = new GetData(connection).GetTable(filters.GetWhere_AdvFilterASParameter(false), Query);
            var result = new ResultSet<DataTable>();
            result.Object = ret.Object;
            result.SetInfo(ret.Info);
            return result;
        }
        public ResultSet<List<Model.Relation>> GetListModel(string Query, int DocumentId)
        {
            var result = new ResultSet<List<Model.Relation>>();

            ResultSet<DataTable> ret;

            // The only parameter bound is @DocumentId, an int compared with =, so each query text
            // must use that name.
            List<AdvFilter> _filters = new List<AdvFilter>(){
             new AdvFilter(){ ColumnName = "DocumentId", ColumnNameParameter = "@DocumentId", DataTypeC =  typeof(int),  DataTypeTsql = SqlDbType.Int, Expression = "=", Value = DocumentId }};

            ConcurrentDictionary<long, Model.Relation> tmpDic = new ConcurrentDictionary<long, Model.Relation>();
            ret = Get(Query, _filters);
            if (ret.Succes)
            {
                // Keys are row positions from Parallel.ForEach, so every row is stored once with
                // its original position whatever order the threads finish in.
                Parallel.ForEach(ret.Object.Rows.Cast<DataRow>(), (row, state, index) => {

                    var model = Mapp(row);
                    tmpDic.TryAdd(index, model);

                });
            }

            // After a failed fetch, the returned list comes from an empty dictionary and the info
            // holds the failure.
            result.SetInfo(ret.Info);
            result.Object = tmpDic.ToListSorted();
            return result;
        }
        /// <summary>
        /// The sales result is returned and carries its own Info unless the warehouse query
        /// failed.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get(int DocumentId)
        {
            // MG's rows are appended into FV's list. With rows typed FV and MG, the FV rows come
            // first because "FV" sorts before "MG".
            var FV = Get_FV(DocumentId);

            var MG = Get_MG(DocumentId);
            if (!MG.Succes) FV.SetInfo(MG.Info);

            FV.Object = MergeAndSort(FV.Object, MG.Object);
            return FV;
        }
        public ResultSet<List<Model.Relation>> Get_FV(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_ZMO.tsql_ForeignOrders_FV, DocumentId);
        }

        public ResultSet<List<Model.Relation>> Get_MG(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_ZMO.tsql_ForeignOrders_MG, DocumentId);
        }
        /// <summary>
        /// Get(int) does not call Get_ZMO. It reads Retrive_Relation_FV.tsql_Sales_MG, the same
        /// text as Source_FV.Get_MG.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get_ZMO(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
    }
}
