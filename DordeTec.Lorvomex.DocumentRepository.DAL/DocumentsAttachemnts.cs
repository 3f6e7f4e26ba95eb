/*
 * Writes, removes and reads rows of dr.DocumentsAttachments, each pairing a document id with an
 * attachment id under its own Guid from Newid(). The guid-based methods resolve those ids with
 * subqueries on dr.Documents and dr.Attachments inside the same statement, so callers never need
 * the integer ids.
 */
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;
using DordeTec.Lorvomex.DocumentRepository.DAL.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.DocumentRepository.DAL
{
    public class DocumentsAttachemnts
    {
        private SqlConnection connection { get; set; }
        public DocumentsAttachemnts(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// This reads the DocumentAttachment resource query, not the select_dr_DocumentsAttachments
        /// text that Get uses.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.DocumentAttachment);
        }



        public ResultSet<bool> Add(int DocumentId, int AttachmentId)
        {
            var sql = "insert into dr.DocumentsAttachments (Guid,DocumentId,AttachmentId) values (Newid(),@DocumentId,@AttachmentId)";
            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            parameters.Add("@DocumentId", SqlDbType.Int, DocumentId);
            parameters.Add("@AttachmentId", SqlDbType.Int, AttachmentId);
            return new ExecuteData(connection).NoReturn(parameters, sql);
        }

        public ResultSet<bool> Add(Guid DocumentGuid, Guid AttachmentGuid)
        {

            // A guid with no matching row makes its subquery return NULL, so the insert still runs
            // with a NULL id unless the table's constraints reject it.
            var sql = $@"insert into dr.DocumentsAttachments (Guid,DocumentId,AttachmentId)
 select Newid(),(select id from dr.Documents where guid=@DocumentId),(select id from dr.Attachments where guid=@AttachmentId)";
            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            parameters.Add("@DocumentId", SqlDbType.UniqueIdentifier, DocumentGuid);
            parameters.Add("@AttachmentId", SqlDbType.UniqueIdentifier, AttachmentGuid);

            return new ExecuteData(connection).NoReturn(parameters, sql);
        }


        public ResultSet<bool> Delete_ByAttachment(Guid AttachmentGuid)
        {
            // When no attachment has this guid, the subquery yields NULL, the comparison matches
            // nothing and no rows are deleted. Otherwise every link to that attachment is removed.
            var sql = $@"delete  from dr.DocumentsAttachments
 where AttachmentId = (select id from dr.Attachments where guid=@AttachmentGuid)";
            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            parameters.Add("@AttachmentGuid", SqlDbType.UniqueIdentifier, AttachmentGuid);

            return new ExecuteData(connection).NoReturn(parameters, sql);
        }







        /// <summary>
        /// Both Get overloads add a DocumentId condition to the select_dr_DocumentsAttachments
        /// text, so that text must end where a WHERE clause can follow.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentsAttachemnts>> Get(int DocumentId)
        {
            string sql = Resources.select_dr_DocumentsAttachments + " where [DocumentId]=@DocumentId ";

            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            parameters.Add("@DocumentId", System.Data.SqlDbType.Int, DocumentId);
            return new GetDataFor<DocumentRepository.Model.DocumentsAttachemnts>(connection).Get(parameters, sql);
        }

        public Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentsAttachemnts>> Get(Guid DocumentGuid)
        {
            // The guid is turned into the document id by a subquery; an unknown guid yields NULL,
            // and so no rows are returned.
            string sql = Resources.select_dr_DocumentsAttachments + @"
 where [DocumentId]=(select id from [dr].[Documents] where [Guid]=@DocumentGuid) ";

            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            parameters.Add("@DocumentGuid", System.Data.SqlDbType.UniqueIdentifier, DocumentGuid);
            return new GetDataFor<DocumentRepository.Model.DocumentsAttachemnts>(connection).Get(parameters, sql);
        }

    }
}
