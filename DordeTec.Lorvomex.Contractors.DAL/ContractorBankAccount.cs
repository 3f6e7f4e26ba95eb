/*
 * Loads contractor bank accounts with a select taken from the project resources, filtered by
 * contractor id, contractor position, account id or banking-info guid. Every public lookup builds
 * its AdvFilter list and calls the private Get, which never hands back a null list. A lookup key
 * of zero, a negative number or Guid.Empty skips the query entirely and returns a fresh result
 * holding an empty list. Three of the lookups can add an isDefault = true filter beside the key
 * filter. GetData is the entry point used with a loaded contractor header.
 */
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Contractors.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorBankAccount
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        public ContractorBankAccount(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public ContractorBankAccount(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ContractorBankAccount()
        {
            connection = new SqlConnection();
        }

        /// <summary>
        /// Shared query path for all lookups; the select text comes from the resource
        /// ContractorBankAccount_select.
        /// </summary>
        private ResultSet<List<Model.ContractorBankAccount>> Get(List<AdvFilter> filter)
        {
            var read = new GetDataFor<Model.ContractorBankAccount>(connection)
                            .Get(filter, Properties.Resources.ContractorBankAccount_select, false);

            // A null list from the query is replaced with an empty list, so callers can iterate or
            // count without a null check.
            read.Object = read.Object ?? new List<Model.ContractorBankAccount>();

            return read;
        }

        /// <summary>
        /// Delegates to Get_ByContractorId with GetDefaultAccount false, so every account of the
        /// contractor is returned. The header must not be null.
        /// </summary>
        public ResultSet<List<Model.ContractorBankAccount>> GetData(Model.ContractorHeader header)
        {
            return Get_ByContractorId(header.ContractorId, false);
        }

        /// <summary>
        /// Get BankAccount by Banking Subdomain Id.
        /// </summary>
        /// <param name="BankingInfo"></param>
        /// <returns></returns>
        public ResultSet<List<Model.ContractorBankAccount>> Get_ByBankingInfos(Guid BankingInfo, bool GetDefaultAccount = false)
        {
            ResultSet<List<Model.ContractorBankAccount>> read = new ResultSet<List<Model.ContractorBankAccount>>();
            read.Object = new List<Model.ContractorBankAccount>();

            // Guid.Empty skips the query; the caller gets an empty list and a result whose info
            // was never set.
            if (BankingInfo != Guid.Empty)
            {
                List<AdvFilter> filter = new List<AdvFilter>();

                filter.Add(new AdvFilter { ColumnName = "BankingInfosGuid", ColumnNameParameter = "@BankingInfosGuid", DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = BankingInfo });
                if (GetDefaultAccount)
                {
                    // Adds a second filter, isDefault = true, next to the guid filter.
                    filter.Add(new AdvFilter { ColumnName = "isDefault", ColumnNameParameter = "@isDefault", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = true });
                }

                var bResult = Get(filter);

                // bResult.Object is never null here because Get replaces a null list.
                read.Object = bResult.Object;
                // Copies the query's status info into the outer result so errors reach the caller.
                read.SetInfo(bResult.Info);
            }
            return read;
        }

        /// <summary>
        /// Get BankAccount by ContractorId.
        /// </summary>
        /// <param name="ContractorId"></param>
        /// <param name="GetDefaultAccount"></param>
        /// <returns></returns>
        public ResultSet<List<Model.ContractorBankAccount>> Get_ByContractorId(int ContractorId, bool GetDefaultAccount = false)
        {
            ResultSet<List<Model.ContractorBankAccount>> read = new ResultSet<List<Model.ContractorBankAccount>>();
            read.Object = new List<Model.ContractorBankAccount>();

            // For example, ContractorId 0 returns an empty list without touching the database.
            if (ContractorId > 0)
            {
                List<AdvFilter> filter = new List<AdvFilter>();

                filter.Add(new AdvFilter { ColumnName = "ContractorId", ColumnNameParameter = "@ContractorId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ContractorId });
                if (GetDefaultAccount)
                {
                    filter.Add(new AdvFilter { ColumnName = "isDefault", ColumnNameParameter = "@isDefault", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = true });
                }

                var bResult = Get(filter);

                read.Object = bResult.Object;
                read.SetInfo(bResult.Info);
            }
            return read;
        }

        /// <summary>
        /// Get BankAccount by ContractorPosition.
        /// </summary>
        /// <param name="ContractorPosition">int</param>
        /// <param name="GetDefaultAccount">bool (Optional) default = false</param>
        /// <returns>ResultSet List ContractorBankAccount.</returns>
        public ResultSet<List<Model.ContractorBankAccount>> Get_ByContractorPosition(int ContractorPosition, bool GetDefaultAccount = false)
        {
            var read = new ResultSet<List<Model.ContractorBankAccount>>();
            read.Object = new List<Model.ContractorBankAccount>();

            // Positions of zero or below skip the query and return an empty list.
            if (ContractorPosition > 0)
            {
                List<AdvFilter> filter = new List<AdvFilter>();

                filter.Add(new AdvFilter { ColumnName = "ContractorPosition", ColumnNameParameter = "@ContractorPosition", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ContractorPosition });

                if (GetDefaultAccount)
                {
                    filter.Add(new AdvFilter { ColumnName = "isDefault", ColumnNameParameter = "@isDefault", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = true });
                }

                var bResult = Get(filter);

                read.Object = bResult.Object;
                read.SetInfo(bResult.Info);
            }

            return read;
        }

        /// <summary>
        /// Get BankAccount by AccountId.
        /// </summary>
        /// <param name="AccountId">int</param>
        /// <returns>ResultSet List ContractorBankAccount.</returns>
        public ResultSet<List<Model.ContractorBankAccount>> Get_ByAccountId(int AccountId)
        {
            var read = new ResultSet<List<Model.ContractorBankAccount>>();
            read.Object = new List<Model.ContractorBankAccount>();

            // Unlike the other lookups, this one has no default-account option; non-positive ids
            // return an empty list.
            if (AccountId > 0)
            {
                List<AdvFilter> filter = new List<AdvFilter>();

                filter.Add(new AdvFilter { ColumnName = "AccountId", ColumnNameParameter = "@AccountId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = AccountId });

                var bResult = Get(filter);

                read.Object = bResult.Object;
                read.SetInfo(bResult.Info);
            }

            return read;
        }
    }
}
