/*
 * Stores and reads attachment rows over the one SqlConnection given to the constructor. Get_ByGuid
 * loads a single attachment, with or without its content. Add inserts one attachment, filling in
 * Size and CRC from the content when they are missing, and then calls Get_ByGuid to learn the
 * database id. AddModel wraps Add so that a failure comes back in a ResultSet instead of being
 * thrown. Update sends the same parameter set to an update statement filtered by Guid, and
 * Delete_ByGuid removes the row.
 */
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;
using DordeTec.Lorvomex.DocumentRepository.DAL.Properties;
using DordeTec.Lorvomex.DocumentRepository.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DordeTec.Lorvomex.DocumentRepository.DAL
{
    public class Attachments
    {
        /// <summary>
        /// Every method of this instance shares this connection and builds its own command or
        /// helper on it.
        /// </summary>
        private SqlConnection connection { get; set; }

        public Attachments(SqlConnection connection)
        {
            this.connection = connection;
        }

  

        /// <summary>
        /// With WithContent false the small select statement is used instead;
        /// DocumentWithAttachment calls it that way to check whether a guid exists and to read the
        /// stored version.
        /// </summary>
        public ResultSet<DordeTec.Lorvomex.DocumentRepository.Model.Attachments> Get_ByGuid(Guid AttachmentGuid, bool WithContent = true)
        {
            string RemotesqlQuery = Resources.select_dr_Attachments;
            if (!WithContent)
                RemotesqlQuery = Resources.select_dr_Attachments_small;

            var filtersRemote = new List<Connect.Adapter.SQL.Helper.AdvFilter>();
            // The single filter matches the Guid column exactly and is sent as a uniqueidentifier
            // parameter, not as text.
            filtersRemote.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "Guid", ColumnNameParameter = "@Guid", Expression = "=", Value = AttachmentGuid, DataTypeC = typeof(Guid), DataTypeTsql = SqlDbType.UniqueIdentifier });

            Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.Attachments>> results = new GetDataFor<DocumentRepository.Model.Attachments>(connection).Get(filtersRemote, RemotesqlQuery);

            Connect.Adapter.SQL.Helper.ResultSet<DordeTec.Lorvomex.DocumentRepository.Model.Attachments> resultsMaped = new Connect.Adapter.SQL.Helper.ResultSet<DordeTec.Lorvomex.DocumentRepository.Model.Attachments>();
            // Only the first matched row is kept, and the status and exception info of the list
            // read are then copied across, so a failed read is still reported.
            resultsMaped.Object = results.Object.FirstOrNew();
            resultsMaped.SetInfo(results.Info);

            return resultsMaped;

        }


        /// <summary>
        /// Inserts one attachment and returns its database id. When Size is 0 it is set from the
        /// content length, so a 2048-byte array passed with Size 0 is stored with Size 2048. A
        /// blank or whitespace CRC is replaced by the MD5checksum of the content.
        /// </summary>
        public int Add(Guid? Guid, int Version, int Type, string Name, int? ContentFormatId, int? ContentTypeId, byte[] Content, long Size, string CRC, string Comments)
        {
            SharedExtensions.NewIdIfEmpty(Guid);
            if (Size == 0)
                Size = Content.Length;


            if (string.IsNullOrWhiteSpace(CRC))
                CRC = SharedExtensions.MD5checksum(Content, 32);

            string sqlAdd = Resources.dr_Attachment_Insert;
            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            // A null Guid gets a fresh value here, which the read-back after the insert needs
            // because it uses Guid.Value.
            if (Guid == null)
            {
                Guid = System.Guid.NewGuid();

            }
            parameters.Add("@Guid", SqlDbType.UniqueIdentifier, Guid);
            parameters.Add("@Version", SqlDbType.Int, Version);
            parameters.Add("@Type", SqlDbType.Int, Type);
            parameters.Add("@Name", SqlDbType.NVarChar, Name);
            
            // Nullable ids are sent as DBNull.Value, so the column gets SQL NULL when no id is
            // given.
            if (ContentFormatId != null)
                parameters.Add("@ContentFormatId", SqlDbType.Int, ContentFormatId);
            else
            {
                parameters.Add("@ContentFormatId", SqlDbType.Int, DBNull.Value);
            }
               
            if (ContentTypeId != null)
            {
                parameters.Add("@ContentTypeId", SqlDbType.Int, ContentTypeId);
            }
            else
            {
                parameters.Add("@ContentTypeId", SqlDbType.Int, DBNull.Value);
            }
                
            parameters.Add("@Content", SqlDbType.VarBinary, Content);
            parameters.Add("@Size", SqlDbType.BigInt, Size);
            parameters.Add("@CRC", SqlDbType.NVarChar, CRC);
            parameters.Add("@Comments", SqlDbType.NVarChar, Comments);

            Connect.Adapter.SQL.ICommand Remotecommand = new Command();
            IAdapter RemoteAadapter = new Connect.Adapter.SQL.Readers.Adapter();

            SqlCommand RemoteSqlCommand = Remotecommand.GetText(connection, parameters, sqlAdd);

            System.Exception Remoteex = null;
            // A failed insert is rethrown with its own SQL error, so the read-back below never
            // stands in for it.
            bool result = RemoteAadapter.SQL_Noreturn(RemoteSqlCommand, out Remoteex);
            if (!result)
                throw Remoteex;

            // The row is read again with content just to get its identity id.
            var res = Get_ByGuid(Guid.Value);

            // The id comes from the re-read row, so the caller gets the value assigned by the
            // database and not anything set on the input.
            return res.Object.id.Value;
        }

        /// <summary>
        /// Unpacks the model into the parameter overload. The model's own id is not sent, and the
        /// new id is only returned, not written back into the model.
        /// </summary>
        public int Add(DocumentRepository.Model.Attachments attachments)
        {
            return Add(attachments.guid, attachments.Version, attachments.type, attachments.name, attachments.ContentFormatId, attachments.ContentTypeId, attachments.Content, attachments.Size, attachments.CRC, attachments.Comments);
        }

        /// <summary>
        /// Inserts the model and writes the new database id back into the same instance; a failed
        /// insert comes back as Succes false with its exception.
        /// </summary>
        public ResultSet<DocumentRepository.Model.Attachments> AddModel(DocumentRepository.Model.Attachments attachments)
        {
            Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.Attachments> result = new Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.Attachments>();
            int id;
            try
            {
                id = Add(attachments.guid, attachments.Version, attachments.type, attachments.name, attachments.ContentFormatId, attachments.ContentTypeId, attachments.Content, attachments.Size, attachments.CRC, attachments.Comments);
            }
            catch (Exception ex)
            {
                result.Exception = ex;
                return result;
            }

            // The id is assigned only after Add has returned, so on failure the caller's instance
            // keeps its previous id.
            attachments.id = id;
            result.Message = "";
            result.Succes = true;
            result.Object = attachments;

            return result;

        }

        public ResultSet<bool> Update(DocumentRepository.Model.Attachments attachments)
        {
            return Update(attachments.guid, attachments.Version, attachments.type, attachments.name, attachments.ContentFormatId, attachments.ContentTypeId, attachments.Content, attachments.Size, attachments.CRC, attachments.Comments);
        }


        /// <summary>
        /// Sends the same parameters as Add, with the same Size and CRC fallbacks, to the update
        /// statement. A failed command comes back as Succes false, with the SQL error text as
        /// Message; Object repeats the success flag.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<bool> Update(Guid? Guid, int Version, int Type, string Name, int? ContentFormatId, int? ContentTypeId, byte[] Content, long Size, string CRC, string Comments)
        {
            SharedExtensions.NewIdIfEmpty(Guid);
            if (Size == 0)
                Size = Content.Length;


            if (string.IsNullOrWhiteSpace(CRC))
                CRC = SharedExtensions.MD5checksum(Content, 32);

            // The Guid condition is appended to the resource text, so that statement must end
            // where a condition can follow, and only the row with this Guid is changed.
            string sqlAdd = Resources.dr_Attachment_Update + " [Guid]=@Guid ";
            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            if (Guid == null)
            {
                Guid = System.Guid.NewGuid();

            }
            parameters.Add("@Guid", SqlDbType.UniqueIdentifier, Guid);
            parameters.Add("@Version", SqlDbType.Int, Version);
            parameters.Add("@Type", SqlDbType.Int, Type);
            parameters.Add("@Name", SqlDbType.NVarChar, Name);

            if (ContentFormatId != null)
                parameters.Add("@ContentFormatId", SqlDbType.Int, ContentFormatId);
            else
            {
                parameters.Add("@ContentFormatId", SqlDbType.Int, DBNull.Value);
            }

            if (ContentTypeId != null)
            {
                parameters.Add("@ContentTypeId", SqlDbType.Int, ContentTypeId);
            }
            else
            {
                parameters.Add("@ContentTypeId", SqlDbType.Int, DBNull.Value);
            }

            parameters.Add("@Content", SqlDbType.VarBinary, Content);
            parameters.Add("@Size", SqlDbType.BigInt, Size);
            parameters.Add("@CRC", SqlDbType.NVarChar, CRC);
            parameters.Add("@Comments", SqlDbType.NVarChar, Comments);

            Connect.Adapter.SQL.ICommand Remotecommand = new Command();
            IAdapter RemoteAadapter = new Connect.Adapter.SQL.Readers.Adapter();

            SqlCommand RemoteSqlCommand = Remotecommand.GetText(connection, parameters, sqlAdd);

            System.Exception Remoteex = null;
           var result = RemoteAadapter.SQL_Noreturn(RemoteSqlCommand, out Remoteex);
          return new ResultSet<bool> { Message = result ? "" : Remoteex.Message,Succes = result, Object = result }; 
        }


        /// <summary>
        /// Deletes the attachment row only; DocumentWithAttachment.Delete removes the link rows in
        /// dr.DocumentsAttachments before it calls this.
        /// </summary>
        public ResultSet<bool> Delete_ByGuid(Guid AttachmentGuid)
        {
            Connect.Adapter.SQL.IParameters parameters = new Connect.Adapter.SQL.Parameters();
            parameters.Add("@AttachmentGuid", SqlDbType.UniqueIdentifier, AttachmentGuid);

            var sql = @"delete from dr.Attachments where guid=@AttachmentGuid";
            return new ExecuteData(connection).NoReturn(parameters, sql);
        }

     





    }
}
