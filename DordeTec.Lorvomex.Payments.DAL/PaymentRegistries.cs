/*
 * Reads payment register rows from SQL and maps them to Register objects wrapped in ResultSet. The
 * WithBank property picks which of two resource queries GetTable runs, and GetData maps the
 * resulting rows in parallel. Get_ById and GetCurrentBankInfo each filter on Id and return the
 * first row. Because WithBank is instance state read at query time, Get_ById clears it, and
 * GetCurrentBankInfo sets it for a single call and clears it afterwards. A value set by hand
 * therefore holds only until one of these lookups resets it.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Payments.DAL.Properties;
using DordeTec.Lorvomex.Payments.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.Payments.DAL
{
    public class PaymentRegistries
    {
        private SqlConnection connection { get; set; }
        private ContextApp ContextApp { get; set; }
        /// <summary>
        /// Read by GetTable on every call: true selects the PaymentRegisterWithBank query and false
        /// selects the PaymentRegistries query.
        /// </summary>
        public bool WithBank { get; set; }



        public PaymentRegistries(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        /// <summary>
        /// The property is still null here, so a new SqlConnection with no connection string is
        /// created and ContextApp stays null.
        /// </summary>
        public PaymentRegistries()
        {
            connection = connection ?? new SqlConnection();
        }


        public PaymentRegistries(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            string query = "";

            if (WithBank)
            {
                query = Resources.PaymentRegisterWithBank;
            }
            else
                query = Resources.PaymentRegistries;



            return new GetData(connection).GetTable(Filter, query);
        }


        /// <summary>
        /// Return all registers
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<Register>> GetData(List<AdvFilter> filters)
        {
            var result = GetTable(filters);

            ConcurrentDictionary<long, Register> tmpDic = new ConcurrentDictionary<long, Register>();

            if (result.Succes)
            {
                // Rows are mapped in parallel and keyed by their index in the table, so the list
                // can be built from the dictionary once all rows finish. Each row has its own
                // index, so no TryAdd is dropped.
                Parallel.ForEach(result.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    tmpDic.TryAdd(index, row.Mapp(new Register() ));

                });
            }

            // Status fields are copied one by one; on failure Object is built from an empty
            // dictionary.
            return new ResultSet<List<Register>>()
            {
                Exception=result.Exception,
                Message=result.Message,
                Succes=result.Succes,
                ObjectCount=result.ObjectCount,
                Object = tmpDic.ToListSorted()
            };
        }

        #region Get_ById
        public ResultSet<Register> Get_ById(int id)
        {
            List<AdvFilter> f = new List<AdvFilter>();

            AdvFilter f1 = new AdvFilter();

            f1.ColumnName = "Id";
            f1.ColumnNameParameter = "@" + f1.ColumnName;
            f1.DataTypeTsql = SqlDbType.Int;
            f1.Expression = "=";
            f1.Value = id;
            f.Add(f1);

            // Clears any earlier WithBank setting so this lookup always runs the plain
            // PaymentRegistries query.
            WithBank = false;

            var result = GetData(f);

            ResultSet<Register> res = new ResultSet<Register>();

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

        public ResultSet<Register> GetCurrentBankInfo(int id)
        {
            List<AdvFilter> f = new List<AdvFilter>();

            AdvFilter f1 = new AdvFilter();

            f1.ColumnName = "Id";
            f1.ColumnNameParameter = "@" + f1.ColumnName;
            f1.DataTypeTsql = SqlDbType.Int;
            f1.Expression = "=";
            f1.Value = id;
            f.Add(f1);

            // Switched on only for this query; if GetData throws, the reset below does not run and
            // the property stays true for later calls.
            WithBank = true;

            var result = GetData(f);

            WithBank = false;

            ResultSet<Register> res = new ResultSet<Register>();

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

    }
}
