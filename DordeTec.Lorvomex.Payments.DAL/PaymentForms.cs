/*
 * Reads payment form rows from SQL through a query held in the project resources and turns them
 * into Model.PaymentForms objects wrapped in ResultSet. GetTable runs that query with the caller's
 * filters on the connection chosen by the constructor. GetData maps the rows in parallel. Get_ById
 * and Get_ByClient each build one equality filter and keep the first mapped row, and GetBy chains
 * the two, trying the number as a client first and as an id second.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Payments.DAL.Properties;
using DordeTec.Lorvomex.Payments.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.Payments.DAL
{
    public class PaymentForms
    {
        /// <summary>
        /// Every query on this instance uses this connection; which constructor ran decides where
        /// it comes from.
        /// </summary>
        private SqlConnection connection { get; set; }
        private ContextApp ContextApp { get; set; }

        public PaymentForms(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        /// <summary>
        /// The property is still null here, so a new SqlConnection with no connection string is
        /// created and ContextApp stays null.
        /// </summary>
        public PaymentForms()
        {
            connection = connection ?? new SqlConnection();
        }

        public PaymentForms(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Passes the filters, together with the PaymentForms query text from the project
        /// resources, to GetData on this instance's connection.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.PaymentForms);
        }

        public ResultSet<List<Model.PaymentForms>> GetData(List<AdvFilter> filters)
        {
            var result = GetTable(filters);

            // Keyed by each row's index in the table because Parallel.ForEach maps rows in no
            // fixed order; each row has its own index, so TryAdd never meets a duplicate key.
            ConcurrentDictionary<long, Model.PaymentForms> tmpDic = new ConcurrentDictionary<long, Model.PaymentForms>();

            if (result.Succes)
            {
                Parallel.ForEach(result.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    tmpDic.TryAdd(index, row.Mapp(new Model.PaymentForms()));

                });

            }

            ResultSet<List<Model.PaymentForms>> res = new ResultSet<List<Model.PaymentForms>>();

            // Status is taken from the table query even when it failed; in that case the list is
            // built from an empty dictionary.
            res.SetInfo(result.Info);

            res.Object = tmpDic.ToListSorted();

            return res;


        }

        #region Get_ById
        public ResultSet<Model.PaymentForms> Get_ById(int id)
        {
            List<AdvFilter> f = new List<AdvFilter>();

            AdvFilter f1 = new AdvFilter();

            f1.ColumnName = "Id";
            f1.ColumnNameParameter = "@" + f1.ColumnName;
            f1.DataTypeTsql = SqlDbType.Int;
            f1.Expression = "=";
            f1.Next = " or ";
            f1.Value = id;
            f.Add(f1);

            // When no row matches, FirstOrDefault leaves Object null; on failure Object is never
            // set, and GetBy treats either case as a miss.
            var result = GetData(f);

            ResultSet<Model.PaymentForms> res = new ResultSet<Model.PaymentForms>();

            res.Succes = result.Succes;
            res.Exception = result.Exception;
            res.Message = result.Message;
            res.ObjectCount = result.ObjectCount;


            if (res.Succes)
            {
                res.Object = result.Object.FirstOrDefault();
            }

            return res;
        }
        #endregion

        #region  
        public ResultSet<Model.PaymentForms> Get_ByClient(int id)
        {
            List<AdvFilter> f = new List<AdvFilter>();

            AdvFilter f1 = new AdvFilter();

            f1.ColumnName = "Client";
            f1.ColumnNameParameter = "@" + f1.ColumnName;
            f1.DataTypeTsql = SqlDbType.Int;
            f1.Expression = "=";
            f1.Value = id;
            f.Add(f1);

            var result = GetData(f);

            ResultSet<Model.PaymentForms> res = new ResultSet<Model.PaymentForms>();

            res.Succes = result.Succes;
            res.Exception = result.Exception;
            res.Message = result.Message;
            res.ObjectCount = result.ObjectCount;


            if (res.Succes)
            {
                res.Object = result.Object.FirstOrDefault();
            }

            return res;
        }
        #endregion

        /// <summary>
        /// Tries the number as a Client value first and only then as an Id, so a form whose Client
        /// equals the number wins over one whose Id does. When both lookups return no object, a
        /// fresh ResultSet is returned, so messages and exceptions from the lookups are not passed
        /// on.
        /// </summary>
        public ResultSet<Model.PaymentForms> GetBy(int id)
        {

            var result = new ResultSet<Model.PaymentForms>();

            var res = Get_ByClient(id);

            if (res.Object == null)
            {
                res = Get_ById(id);

                if (res.Object == null)
                {
                    res = result;
                }
            }

            return res;
        }

        private Model.PaymentForms Mapp(DataRow row)
        {
            Model.PaymentForms res = new Model.PaymentForms();

            res.Active = row.GetValue("Active");
            res.Client = row.GetValue("Client");
            res.Days = row.GetValue("Days");
            res.Id = row.GetValue("Id");
            res.Name = row.GetValue("Name");
            res.RegistryType = row.GetValue_AsInt("RegistryType");


            return res;
        }
    }
}
