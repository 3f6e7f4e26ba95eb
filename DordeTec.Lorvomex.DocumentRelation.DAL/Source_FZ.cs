/*
 * Loads the documents related to one document id and maps each returned row to a relation model.
 * The only public query, Get_MG, passes the tsql_Sales_MG text to GetListModel. GetListModel binds
 * the id, fetches the table through the internal Get, and maps the rows in parallel into a
 * dictionary keyed by row position. It then copies the fetch's status info into the returned list
 * result.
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
    public class Source_FZ : Map
    {
        private SqlConnection connection { get; set; }

        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// ContextApp must be non-null, and its connection is captured only at construction.
        /// </summary>
        public Source_FZ(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public Source_FZ(SqlConnection connection)
        {
            // A null argument becomes a new, unconfigured SqlConnection, so the field is never
            // null.
            if (connection == null)
            {
                connection = new SqlConnection();
            }

            this.connection = connection;
        }

        /// <summary>
        /// Runs Query, which holds its own WHERE, with filters bound as SQL parameters named without
        /// iteration numbers, and copies the table and status info into a new result.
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

  
            // The id is bound as an int named @DocumentId and compared with =, so the query text
            // must reference that parameter.
            List< AdvFilter > _filters = new List<AdvFilter>(){ 
             new AdvFilter(){ ColumnName = "DocumentId", ColumnNameParameter = "@DocumentId", DataTypeC =  typeof(int),  DataTypeTsql = SqlDbType.Int, Expression = "=", Value = DocumentId }};

            ConcurrentDictionary<long, Model.Relation> tmpDic = new ConcurrentDictionary<long, Model.Relation>();
            ret = Get(Query, _filters);
            if (ret.Succes)
            {
                // Each worker writes under its own row index, so no key repeats. Mapp keeps no
                // state between calls, so concurrent calls do not mix rows.
                Parallel.ForEach(ret.Object.Rows.Cast<DataRow>(), (row, state, index) => {

                    var model = Mapp(row);
                    tmpDic.TryAdd(index, model);

                });
            }

            // On a failed fetch the info carries the failure and the list is built from an empty
            // dictionary.
            result.SetInfo(ret.Info);
            result.Object = tmpDic.ToListSorted();
            return result;
        }

        /// <summary>
        /// Reads the same resource as Source_FV.Get_MG, through Retrive_Relation_FV.tsql_Sales_MG.
        /// </summary>
        public ResultSet<List<Model.Relation>> Get_MG(int DocumentId)
        {
            return GetListModel(Tsql.MVVM_View.Relation.Retrive_Relation_FV.tsql_Sales_MG, DocumentId);
        }
    }
}
