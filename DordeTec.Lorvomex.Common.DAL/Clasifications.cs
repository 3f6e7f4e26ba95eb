using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Model = DordeTec.Lorvomex.Common.Model;
using ClasificationsModel = DordeTec.Lorvomex.Common.Model.Clasifications;
using Static = DordeTec.Lorvomex.Common.Model.ClasificationsTables.ClasificationsStatic;
using Template = DordeTec.Lorvomex.Common.Model.ClasificationsTables;

namespace DordeTec.Lorvomex.Common.DAL
{
    public class Clasifications
    {
        /// <summary>
        /// The cache is static, so every instance of this class and of the nested sales-document
        /// class shares one dictionary; constructors only create it when it is still null and never
        /// clear it.
        /// </summary>
        private static Dictionary<string, Dictionary<Guid, Model.ClasificationsComposed>> CacheComposed { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Method Clasifications initialize ContexApp to set this same ConnectiononString to SqlConnection
        /// </summary>
        /// <param name="ContextApp">ContextApp</param>
        public Clasifications(Helper.ContextApp ContextApp)
        {
            // Keeps an existing shared cache instead of replacing it, so a new instance does not
            // discard entries added by earlier ones.
            CacheComposed = CacheComposed ?? new Dictionary<string, Dictionary<Guid, Model.ClasificationsComposed>>();
            this.ContextApp = ContextApp;
            // Uses the context's connection object itself, so queries from this instance run on
            // the same connection as other users of that context.
            connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Method Clasifications initialize Connection to new instance
        /// </summary>
        public Clasifications()
        {
            CacheComposed = CacheComposed ?? new Dictionary<string, Dictionary<Guid, Model.ClasificationsComposed>>();
            // The connection property is always null at this point, so a fresh SqlConnection
            // without a connection string is created; it needs a connection string before any
            // query can run.
            connection = connection ?? new SqlConnection();
        }
        /// <summary>
        /// Method Clasifications initialize Connection to parameter connection
        /// </summary>
        /// <param name="connection"></param>
        public Clasifications(SqlConnection connection)
        {
            CacheComposed = CacheComposed ?? new Dictionary<string, Dictionary<Guid, Model.ClasificationsComposed>>();
            this.connection = connection;
        }
        private SqlConnection connection { get; set; }

        #region GetDataTable

        /// <summary>
        ///Method GetClasifications container with List Filter AdvFilter uses in query               
        /// </summary>
        /// <param name="Filter">Information that is included in filter query</param>
        /// <returns>ResultSet List Clasifications</returns>
        public ResultSet<List<ClasificationsModel>> GetClasifications(List<AdvFilter> Filter)
        {
            // Every lookup in this class goes through this query, so a change to the query text
            // changes the by-Guid, by-name and composed lookups as well.
            return new GetDataFor<ClasificationsModel>(connection).Get(Filter, Res.TSQL.SSCommon_STClasifications);
        }
        #endregion GetDataTable

        #region Get
        /// <summary>
        /// Method GetClasifications container with AdvFilter where Guid is param ClasificationsGuid
        /// </summary>
        /// <param name="ClasificationsGuid">Clasifications Guid</param>
        /// <returns>ResultSet Clasifications</returns>
        public ResultSet<ClasificationsModel> GetClasifications(Guid ClasificationsGuid)
        {

            ResultSet<ClasificationsModel> Result = new ResultSet<ClasificationsModel>();
            List<AdvFilter> filter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName="Guid", DataTypeTsql = SqlDbType.UniqueIdentifier, Expression="=", Value=ClasificationsGuid}
            };
            var ResultData = GetClasifications(filter);
            Result.Exception = ResultData.Exception;
            Result.ObjectCount = ResultData.ObjectCount;
            Result.Succes = ResultData.Succes;
            // Object stays null when no row matches or the query fails; callers must check Succes
            // and Object instead of expecting an exception.
            if (!ResultData.IsEmpty && ResultData.Object != null && ResultData.Object.Count > 0)
            {
                // Only the first row is kept; if several classifications share a Guid or name, the
                // rest are silently dropped.
                Result.Object = ResultData.Object.First();
            }

            return Result;
        }

        /// <summary>
        /// Method GetClasifications container with AdvFilter where Name is param ClasificationsName 
        /// </summary>
        /// <param name="ClasificationsName">Clasifications Name</param>
        /// <returns>ResultSet Clasifications</returns>
        public ResultSet<ClasificationsModel> GetClasifications(string ClasificationsName)
        {

            // The name is compared with "=", so the match follows the database collation and not
            // C# string equality.
            ResultSet<ClasificationsModel> Result = new ResultSet<ClasificationsModel>();
            List<AdvFilter> filter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName="Name", DataTypeTsql = SqlDbType.NVarChar, Expression="=", Value=ClasificationsName}
            };
            var ResultData = GetClasifications(filter);
            Result.Exception = ResultData.Exception;
            Result.ObjectCount = ResultData.ObjectCount;
            Result.Succes = ResultData.Succes;
            if (!ResultData.IsEmpty && ResultData.Object != null && ResultData.Object.Count > 0)
            {
                Result.Object = ResultData.Object.First();
            }

            return Result;
        }
        #endregion Get

        #region Specialize Get

        /// <summary>
        /// GetComposed : Method Get Clasification from Elements Static Dict on ClasificationsTables.ClasificationsStatic
        /// </summary>
        /// <param name="clasificationsElements">Elements static</param>
        /// <returns>ClasificationsComposed container with table from value Sql in Guid </returns>
        public ResultSet<Model.ClasificationsComposed> GetComposed(Static.ClasificationsStaticElements clasificationsElements)
        {
            ResultSet<Model.ClasificationsComposed> result = new ResultSet<Model.ClasificationsComposed>();
            var res = GetClasifications(clasificationsElements.Guid);
            result.Exception = res.Exception;
            result.ObjectCount = res.ObjectCount;
            result.Succes = res.Succes;
            // Object stays null when the lookup found nothing or failed.
            if (res.Object != null)
                result.Object = new Model.ClasificationsComposed(res.Object);
            return result;
        }

        #endregion Specialize Get


        #region Specialize TemplateForQuery Class

        /// <summary>
        /// Specialize Class to represents specialista static method to get clasification from crm when table Name
        /// and Comment is equal Dokumenty_Sprzedazy. This Clasification indicate for elektornic sales document
        /// </summary>
        public class Cls_SalesDocumentEletronic : Clasifications
        {
            /// <summary>
            /// Clasification from model that contains information aboun DBTable
            /// </summary>
            private Model.ClasificationsComposed Composed { get; set; }
            /// <summary>
            /// Sql query indicate query to get extended fields in Clasification.
            /// </summary>
            private string SqlQuery { get; set; }
            /// <summary>
            /// Class Cls_SalesDocumentEletronic GetOne auto
            /// </summary>
            /// <param name="connection">Connection.</param>
            public Cls_SalesDocumentEletronic(SqlConnection connection)
            {
                // The base parameterless constructor runs first and creates an empty
                // SqlConnection; this line replaces it with the caller's connection before any
                // query runs.
                this.connection = connection;
                // The classification is read once, at construction; later changes to its
                // definition are not seen until a new instance is created.
                Composed = GetComposed(Static.Dokumenty_Sprzedazy).Object;
                // The query text is built once from the composed definition and reused by every
                // GetResult call.
                SqlQuery = Composed.QueryTable();
            }
            /// <summary>
            /// Get result by adcvfilter. Return ResultSet List TemplateForQuery Dokumenty_sprzedazy
            /// </summary>
            /// <param name="Filter">Advanced Filter List</param>
            /// <returns>ResultSet List TemplateForQuery Dokumenty_sprzedazy</returns>
            public ResultSet<List<Template.Dokumenty_sprzedazy>> GetResult(List<AdvFilter> Filter)
            {
                return new GetDataFor<Template.Dokumenty_sprzedazy>(connection).Get(Filter, SqlQuery);
            }

            /// <summary>
            /// Get result by ElementId in Workspace. Return ResultSet TemplateForQuery Dokumenty_sprzedazy
            /// </summary>
            /// <param name="ElementId">ElementId in Workspace</param>
            /// <returns>ResultSet TemplateForQuery Dokumenty_sprzedazy</returns>
            public ResultSet<Template.Dokumenty_sprzedazy> Get(Guid ElementId)
            {
                ResultSet<Template.Dokumenty_sprzedazy> result = new ResultSet<Template.Dokumenty_sprzedazy>();
                List<AdvFilter> filter = new List<AdvFilter>();
                // The filter column is ElementId, so the query built by QueryTable must expose a
                // column with that name.
                filter.Add(new AdvFilter { ColumnName = "ElementId", DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = ElementId });
                var res = GetResult(filter);
                result.Exception = res.Exception;
                result.ObjectCount = res.ObjectCount;
                result.Succes = res.Succes;
                // A missing element leaves Object null, while Succes still reflects only the query
                // outcome.
                if (!res.IsEmpty && res.Object != null && res.Object.Count > 0)
                {
                    result.Object = res.Object.First();
                }
                return result;
            }

            /// <summary>
            /// Update value column with parameter value where filter ElementId.
            /// </summary>
            /// <param name="ColumnName">ColumnName</param>
            /// <param name="Value">Value to update equal ColumnName</param>
            /// <param name="DbType">
            /// Enum type for set SqlDbType.
            /// </param>
            /// <param name="ElementId">Where expression ElementId</param>
            /// <returns>Result succes or not succes</returns>
            public ResultSet<bool> Update(string ColumnName, object Value, SqlDbType DbType, Guid ElementId)
            {
                // ColumnName goes into the SQL text through QueryUpdate and into the parameter
                // name, so it must be a real column of the classification table with no spaces or
                // symbols.
                string sql = Composed.QueryUpdate(ColumnName);
                IParameters param = new Parameters();
                // The parameter name is "@" plus the column name, so the statement from
                // QueryUpdate must use exactly that placeholder; "@ElementId" below must match its
                // WHERE clause.
                param.Add($"@{ColumnName}", DbType, Value);
                param.Add($"@ElementId", SqlDbType.UniqueIdentifier, ElementId);
                return new UpdateDate(connection).Update(param, sql);
            }
        }
        #endregion Specialize TemplateForQuery Class
    }
    /// <summary>
    /// Class workonextfileds for exstentions to get or casting extended
    /// </summary>
    public static class CommonExtension
    {
        /// <summary>
        /// In class Header set property ExtendedFields if is not null parameter FieldsDef
        /// </summary>
        /// <typeparam name="T">Class with property ExtendedFields as List ExtendedField</typeparam>
        /// <param name="Header">Instance class T , witch in property <code>ExtendedFields</code> set from param row</param>
        /// <param name="FieldsDef">Def workonextfields</param>
        /// <param name="row">Datarow with query from database</param>
        /// <returns>Finally instance T</returns>
        public static T MappExtendedFields<T>(this T Header, List<Model.ExtendedFieldsDefinition> FieldsDef, DataRow row)
        {
            // Each definition becomes one extended field, in definition order, even when its
            // column is absent from the row; such a field then keeps only its definition.
            List<Model.ExtendedField> Extention = new List<Model.ExtendedField>();
            if (FieldsDef != null)
            {
                foreach (Model.ExtendedFieldsDefinition DefFields in FieldsDef)
                {
                    // ExtendedField takes the definition by ref, so it is copied into a local
                    // first; the loop variable cannot be passed by ref.
                    Model.ExtendedFieldsDefinition tmpDef = DefFields;
                    Model.ExtendedField ext = new Model.ExtendedField(ref tmpDef);
                    // A dictionary field stores an integer id in ColumnName and its display text
                    // in ColumnNameValue, so both SQL types are fixed instead of being read from
                    // the columns.
                    if (ext.Definition.IsDictionary)
                    {
                        if (row.Table.Columns.Contains(tmpDef.ColumnName))
                        {
                            ext.ElementId = row.GetValue(tmpDef.ColumnName);
                            ext.Value = ext.ElementId;
                            ext.Definition.sqlTypeName = SqlDbType.Int;
                            ext.Definition.sqlTypeNameValue = SqlDbType.NVarChar;
                            // Only ColumnName is checked, so a missing ColumnNameValue column
                            // makes this lookup fail; a null value gives "", as in the
                            // non-dictionary branch.
                            ext.StringValue = row.GetValue(tmpDef.ColumnNameValue) == null ? "" : row.GetValue(tmpDef.ColumnNameValue).ToString();
                        }
                    }
                    else
                    {
                        if (row.Table.Columns.Contains(tmpDef.ColumnName))
                        {
                            ext.Value = row.GetValue(tmpDef.ColumnName);
                            ext.Definition.sqlTypeName = row.Table.Columns[tmpDef.ColumnName].GetTypeByDataColumn();
                            // ColumnNameValue is read without checking that the column exists, so
                            // a definition whose value column is missing from the query fails
                            // here.
                            ext.Definition.sqlTypeNameValue = row.Table.Columns[tmpDef.ColumnNameValue].GetTypeByDataColumn();
                            ext.StringValue = row.GetValue(tmpDef.ColumnNameValue) == null ? "" : row.GetValue(tmpDef.ColumnNameValue).ToString();
                        }
                    }
                    Extention.Add(ext);
                }
                // Resolved by reflection at run time: T must have a public settable ExtendedFields
                // property of type List<ExtendedField>, or this throws. With a null FieldsDef the
                // property is left untouched.
                Header.GetType().GetProperty("ExtendedFields").SetValue(Header, Extention);
            }
            return Header;
        }
    }
    
    
}
