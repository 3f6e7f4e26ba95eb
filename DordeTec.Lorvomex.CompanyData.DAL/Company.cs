/*
 * Assembles the current company record from three sources: the latest company data row, then the
 * post office address and contact that share its ContactGuid. Every constructor ends in initSite,
 * which builds the four data-access objects on one shared SqlConnection and starts an empty
 * ResultInfo list. GetCurrent fills its result step by step and collects failures in ResultInfo
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DordeTec.Lorvomex.CompanyData.DAL
{
    public class Company
    {
        private CompanyData DAL_CompanyData { get; set; }
        private CompanyPostOffice DAL_CompanyPostOffice { get; set; }
        private CompanyContact DAL_CompanyContact { get; set; }
        private CompanyMain DAL_CompanyMain { get; set; }
        private SqlConnection connection { get; set; }
        public List<Connect.Adapter.SQL.Helper.ResultSetInfo> ResultInfo { get; private set; }
        private Helper.ContextApp ContextApp { get; set; }

        public Company(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
            initSite();
        }
        public Company(SqlConnection connection)
        {
            this.connection = connection;
            initSite();
        }
        public Company()
        {
            connection = new SqlConnection();
            initSite();
        }
        /// <summary>
        /// Runs last in every constructor, so connection must already be set; each sub-object
        /// receives the same connection instance.
        /// </summary>
        private void initSite()
        {
            DAL_CompanyData = new CompanyData(connection);
            DAL_CompanyPostOffice = new CompanyPostOffice(connection);
            DAL_CompanyContact = new CompanyContact(connection);
            DAL_CompanyMain = new CompanyMain(connection);
            ResultInfo = new List<Connect.Adapter.SQL.Helper.ResultSetInfo>();
        }
        public List<Model.Company> Get()
        {
            return new List<Model.Company>();
        }
        public Model.CompanyCurrent GetCurrent()
        {
            Model.CompanyCurrent ret = new Model.CompanyCurrent();
            try
            {
                // GetLastData returns null Object when the table is empty or its query failed; the
                // next line then throws and ends up in the catch.
                ret.Data = Recorded(DAL_CompanyData.GetLastData()).Object;
                // Both lookups read ret.Data.ContactGuid, so they must stay after the Data line;
                // if a returned list is null, FirstOrDefault throws and the later fields stay
                // unset.
                ret.PostOffice = Recorded(DAL_CompanyPostOffice.GetList_ByContactGuid(ret.Data.ContactGuid)).Object.FirstOrDefault();
                ret.Contact = Recorded(DAL_CompanyContact.GetData_ByContactGuid(ret.Data.ContactGuid)).Object.FirstOrDefault();
            }
            catch(Exception ex)
            {
                // Errors and failed queries are recorded in ResultInfo rather than thrown, so a
                // partly filled CompanyCurrent may be returned.
                ResultInfo.Add(new Connect.Adapter.SQL.Helper.ResultSetInfo(ex));
            }
            return ret;
        }
        /// <summary>
        /// Adds the result's Info to ResultInfo only when Succes is false, then hands back the same
        /// result so the call can be chained with .Object.
        /// </summary>
        private Connect.Adapter.SQL.Helper.ResultSet<T> Recorded<T>(Connect.Adapter.SQL.Helper.ResultSet<T> result)
        {
            if (!result.Succes) ResultInfo.Add(result.Info);
            return result;
        }
    }
}
