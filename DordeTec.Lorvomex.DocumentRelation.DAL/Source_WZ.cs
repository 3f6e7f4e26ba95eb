/*
 * Loads the documents related to one document id and maps each returned row to a relation model.
 * Each Get_* method chooses a stored query text, and GetListModel runs it with the id as a
 * parameter and maps the rows in parallel. Get(int) runs the order query and then the sales query,
 * then merges both lists into one ordered by type and document number. Here Get(string, …) and
 * GetListModel are public, so callers can run any query text on this instance's connection.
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
    public class Source_WZ : Map
    {
        private SqlConnection connection { get; set; }

        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// ContextApp must be non-null. Its SqlConnection is read once here and kept for every
        /// later query.
        /// </summary>
        public Source_WZ(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public Source_WZ(SqlConnection connection)
        {
            // A null argument is replaced with a new, unconfigured SqlConnection, so the field is
            // never null afterwards.
            if (connection == null)
            {
                connection = new SqlConnection();
            }

            this.connection = connection;
        }

        /// <summary>
        /// The returned result refers to the table fetched by GetData and takes its status through
        /// SetInfo, so callers read success and info the same way as for list results.
        /// </summary>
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

            // Every query text run here must reference @DocumentId, the only parameter bound, as
            // an int compared with =.
            List<AdvFilter> _filters = new List<AdvFilter>(){
             new AdvFilter(){ ColumnName = "DocumentId", ColumnNameParameter = "@DocumentId", DataTypeC =  typeof(int),  DataTypeTsql = SqlDbType.Int, Expression = "=", Value = DocumentId }};

            ConcurrentDictionary<long, Model.Relation> tmpDic = new ConcurrentDictionary<long, Model.Relation>();
            ret = Get(Query, _filters);
            if (ret.Succes)
            {
                // Row positions from Parallel.ForEach serve as keys, so each mapped row keeps its
                // place although threads finish in any order, and TryAdd never meets a duplicate.
                Parallel.ForEach(ret.Object.Rows.Cast<DataRow>(), (row, state, index) => {

                    var model = Mapp(row);
                    tmpDic.TryAdd(index, model);

                });
            }

            result.SetInfo(ret.Info);
            // If the query failed, this list is built from an empty dictionary, while the failure
            // travels in the info set just above.
            result.Object = tmpDic.ToListSorted();
            return result;
        }
        /// <summary>
        /// The ZO variable holds order rows and FV the sales rows; the order query's Info is
        /// returned unless the sales query failed.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get(int DocumentId)
        {
            var ZO = Get_ZO(DocumentId);

            var FV = Get_FV(DocumentId);
            if (!FV.Succes) ZO.SetInfo(FV.Info);

            // The merged list replaces ZO.Object. For example, with one row typed ZMO and one
            // typed FV, the FV row comes first because "FV" sorts before "ZMO".
            ZO.Object = MergeAndSort(ZO.Object, FV.Object);
            return ZO;
        }
        public ResultSet<List<Model.Relation>> Get_ZO(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_MG.tsql_WareHause_ZO, DocumentId);
        }
        /// <summary>
        /// Get(int) does not call Get_ZW or Get_FZ, so their rows appear only when callers run
        /// these methods themselves.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get_ZW(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_MG.tsql_WareHause_ZW, DocumentId);
        }
        public ResultSet<List<Model.Relation>> Get_FV(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_MG.tsql_WareHause_FV, DocumentId);
        }
        /// <summary>
        /// Get_MG and Get_Correction read Retrive_Relation_FV.tsql_Sales_MG, not a
        /// Retrive_Relation_MG text, so both return the same rows for a given id.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get_MG(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
        public ResultSet<List<Model.Relation>> Get_FZ(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_MG.tsql_WareHause_FZ, DocumentId);
        }
        public ResultSet<List<Model.Relation>> Get_Correction(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
    }
}
