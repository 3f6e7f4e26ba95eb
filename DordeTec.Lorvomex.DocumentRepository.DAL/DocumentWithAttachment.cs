/*
 * Reads, adds, updates and deletes a document's attachments by combining the Attachments class,
 * which holds the attachment rows, with DocumentsAttachemnts, which holds the links to documents.
 * Reads go through the DocumentAttachment resource query, filtered by document guid and, for the
 * typed getters, by content type guid; those getters keep the first match. Adding first checks
 * that no attachment with the guid exists, stores the attachment, and then links it to the
 * document. Deleting removes the links first and the attachment after. Every helper is created on
 * the one SqlConnection given to the constructor.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.DocumentRepository.DAL.Properties;
using DordeTec.Lorvomex.DocumentRepository.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using static DordeTec.Lorvomex.DocumentRepository.DAL.Attachments;

namespace DordeTec.Lorvomex.DocumentRepository.DAL
{
    public class DocumentWithAttachment
    {
       
        private SqlConnection connection { get; set; }

        public DocumentWithAttachment(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// This is the same DocumentAttachment query that GetData and GetList_ByDocumentGuid build
        /// on.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.DocumentAttachment);
        }


        /// <summary>
        /// Maps each row of GetTable into a DocumentAttachment model. Status, message and exception
        /// are copied from the table read, so a failed read returns Succes false with nothing
        /// mapped.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>> GetData(List<Connect.Adapter.SQL.Helper.AdvFilter> filters)
        {
            var dt = GetTable(filters);
            ConcurrentDictionary<long, DocumentRepository.Model.DocumentAttachment> tmpDic = new ConcurrentDictionary<long, DocumentRepository.Model.DocumentAttachment>();
         
            if (dt.Succes)
            {
                // Rows are mapped in parallel, so each model is keyed by its row index instead of
                // being appended to a shared list. Each index is unique, so TryAdd never rejects
                // an entry.
                Parallel.ForEach(
                    dt.Object.Rows.Cast<DataRow>(),
                    (row, state, index) =>
                    {

                        DocumentRepository.Model.DocumentAttachment attachment = row.Mapp<DocumentRepository.Model.DocumentAttachment>(new DocumentRepository.Model.DocumentAttachment());
                        tmpDic.TryAdd(index, attachment);

                    });
            }

            Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>> results = new Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>>();
            results.Exception = dt.Exception;
            results.Message = dt.Message;
            results.Succes = dt.Succes;
            results.Object = tmpDic.ToListSorted();

            return results;
        }



        /// <summary>
        /// Filters the query on DocumentGuid equality, then copies the ResultSet fields one by one
        /// into a new instance.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>> GetList_ByDocumentGuid(Guid DocumentGuid)
        {
            Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>> results = new Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>>();
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "DocumentGuid", ColumnNameParameter = "@DocumentGuid", Expression = "=", Value = DocumentGuid, DataTypeC = typeof(Guid), DataTypeTsql = SqlDbType.UniqueIdentifier });
            var surce = GetData(filters);
            results.Exception = surce.Exception;
            results.Message = surce.Message;
            results.Object = surce.Object;
            results.Succes = surce.Succes;

            return results;
        }


        /// <summary>
        /// Asks for the TradeDocument_XMLDetail content type and keeps the first match.
        /// Get_AttachmentVisual_PDF and Get_AttachmentAccunting_XML follow the same pattern with
        /// other content types.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment> Get_AttachmentData_XML(Guid DocumentGuid)
        {
            var result = new Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment>();
            
           var data =  Get_DocumentAttachment_ByContentType(DocumentGuid, AttachemntsContentTypeStatic.TradeDocument_XMLDetail);
            result.SetInfo(data.Info);
            result.Object = data.Object.FirstOrNew();

            return result;
        }



        public Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment> Get_AttachmentVisual_PDF(Guid DocumentGuid)
        {
            var result = new Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment>();
           
            var data = Get_DocumentAttachment_ByContentType(DocumentGuid, AttachemntsContentTypeStatic.TradeDocument_PDF_Visualisation);
            result.SetInfo(data.Info);
            result.Object = data.Object.FirstOrNew();

            return result;
        }

        /// <summary>
        /// Stores content as the document's visual PDF attachment. An existing one is updated;
        /// otherwise a new attachment is created and linked. The returned Object is the model that
        /// was written, carrying the status of the update or the add.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment> AddUpdate_AttachmentVisual_PDF(Guid DocumentGuid, string FileName, byte[] Content, string Comment)
        {
            var result = new Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment>();
            var visPdf =  Get_AttachmentVisual_PDF(DocumentGuid);


            // An empty AttachmentGuid on the looked-up model is taken to mean that no PDF is
            // stored yet for this document.
            if (visPdf.Object.AttachmentGuid != Guid.Empty)
            {
                //update visPdf
                visPdf.Object.Comments = Comment;
                visPdf.Object.Content = Content;
                visPdf.Object.Name = FileName;
                // CRC and Size are read from the calculated properties only after the new Content
                // has been assigned.
                visPdf.Object.CRC = visPdf.Object.CRC_Calc;
                visPdf.Object.Size = visPdf.Object.Size_Calc;

                // UpdateAttachment raises the stored version by one.
                result.SetInfo(UpdateAttachment(visPdf.Object).Info);
                result.Object = visPdf.Object;

            }
            else
            {
                //add 
                DordeTec.Lorvomex.DocumentRepository.Model.DocumentAttachment newAttachment = new DocumentRepository.Model.DocumentAttachment();
                newAttachment.Comments = Comment;
                newAttachment.Content = Content;
                newAttachment.Name = FileName;
                newAttachment.CRC = newAttachment.CRC_Calc;
                newAttachment.Size = newAttachment.Size_Calc;
                newAttachment.type = 1;
                newAttachment.DocumentGuid = DocumentGuid;
                newAttachment.ContentTypeId = 1;
                // A fresh AttachmentGuid means AddAttachment's existence check finds no row, so
                // both the insert and the link run.
                newAttachment.AttachmentGuid = Guid.NewGuid();
                result.SetInfo(AddAttachment(newAttachment).Info);
                result.Object = newAttachment;

            }

           


            return result;

        }



        /// <summary>
        /// Returns the first accounting XML attachment of the document, or a new empty object when
        /// there is none.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment> Get_AttachmentAccunting_XML(Guid DocumentGuid)
        {
            var result = new Connect.Adapter.SQL.Helper.ResultSet<DocumentRepository.Model.DocumentAttachment>();
       
            var data = Get_DocumentAttachment_ByContentType(DocumentGuid, AttachemntsContentTypeStatic.TradeDocument_AccountingXMLDetails);
            result.SetInfo(data.Info);
            result.Object = data.Object.FirstOrNew();

            return result;
        }







        /// <summary>
        /// Appends the document and content type conditions to the DocumentAttachment query, so
        /// that resource text must end where a WHERE clause can be added. Both values go in as
        /// uniqueidentifier parameters.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<List<DocumentRepository.Model.DocumentAttachment>> Get_DocumentAttachment_ByContentType(Guid DocumentGuid, Guid ContentTypeGuid)
        {
            string sql = Resources.DocumentAttachment + @" where DocumentGuid=@DocumentGuid and 
 ContentTypeGuid=@ContentTypeGuid
";
          IParameters parameters =   new Connect.Adapter.SQL.Parameters().GetInterface();

            parameters.Add("@DocumentGuid", SqlDbType.UniqueIdentifier, DocumentGuid);
            parameters.Add("@ContentTypeGuid", SqlDbType.UniqueIdentifier, ContentTypeGuid);

            return new GetDataFor<DocumentRepository.Model.DocumentAttachment>(connection).Get(parameters, sql);
        }



        /// <summary>
        /// Creates the attachment row and then the link from DocumentGuid to it. The attachment
        /// guid is looked up first, without content; when a row already exists nothing is written
        /// and only Message is set.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<bool> AddAttachment(DocumentRepository.Model.DocumentAttachment attachment)
        {
            Connect.Adapter.SQL.Helper.ResultSet<bool> result = new Connect.Adapter.SQL.Helper.ResultSet<bool>();
            var checkHasGuid = new Attachments(connection).Get_ByGuid(attachment.AttachmentGuid, false);
            if (checkHasGuid.Object.guid == null || checkHasGuid.Object.guid == Guid.Empty)
            {
                DocumentRepository.Model.Attachments attachments = new DocumentRepository.Model.Attachments();
                attachments.Comments = attachment.Comments;
                attachments.Content = attachment.Content;
                attachments.ContentFormatId = attachment.ContentFormatId;
                attachments.ContentTypeId = attachment.ContentTypeId;
                attachments.CRC = attachments.CRC_Calc;
                attachments.guid = attachment.AttachmentGuid;
                attachments.name = attachment.Name;
                attachments.Size = attachments.Size_Calc;
                attachments.type = attachment.type;
                // A new attachment starts at version 0, and each later UpdateAttachment writes the
                // stored version plus one.
                attachments.Version = 0;

                var resultIn = new Attachments(connection).AddModel(attachments);
                result.SetInfo(resultIn.Info);


                // The link is written only after a stored attachment, and then its status is the
                // last one applied.
                if (resultIn.Succes)
                {
                    // The link is made by guid, so DocumentsAttachemnts resolves both database ids
                    // in SQL.
                    var resultDocumentAttachment = new DocumentsAttachemnts(connection).Add(attachment.DocumentGuid, attachment.AttachmentGuid);
                    result.SetInfo(resultDocumentAttachment.Info);
                }

            }
            else
            {
                result.Message = " Model Guid not Empty";
            }





            return result;


        }


        /// <summary>
        /// Rebuilds an Attachments model from the document attachment and writes it by
        /// AttachmentGuid. The stored row is fetched first, without content, only for its version;
        /// for example, a row at 3 is saved as 4.
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<bool> UpdateAttachment(DocumentRepository.Model.DocumentAttachment attachment)
        {
            Connect.Adapter.SQL.Helper.ResultSet<bool> result = new Connect.Adapter.SQL.Helper.ResultSet<bool>();
            var checkHasGuid = new Attachments(connection).Get_ByGuid(attachment.AttachmentGuid, false);

            DocumentRepository.Model.Attachments attachments = new DocumentRepository.Model.Attachments();
            attachments.Comments = attachment.Comments;
            if (attachment.Content != null || attachment.Content.Length != 0)
            {
                attachments.Content = attachment.Content;
            }
            attachments.ContentFormatId = attachment.ContentFormatId;
            attachments.ContentTypeId = attachment.ContentTypeId;
            // CRC and Size come from the rebuilt model's calculated properties, so Update receives
            // them filled in; its own fallbacks apply only if these come back empty or 0.
            attachments.CRC = attachments.CRC_Calc;
            attachments.guid = attachment.AttachmentGuid;
            attachments.name = attachment.Name;
            attachments.Size = attachments.Size_Calc;
            attachments.type = attachment.type;
            // Each update stores the stored row's version plus one.
            attachments.Version = checkHasGuid.Object.Version + 1;

            // The result carries only the update's status; the link rows are not touched.
            var resultIn = new Attachments(connection).Update(attachments);
            result.SetInfo(resultIn.Info);

            return result;
        }
  
        /// <summary>
        /// Deleting Attachments and relations
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<bool> Delete(Guid AttachmentGuid)
        {
            Connect.Adapter.SQL.Helper.ResultSet<bool> result = new Connect.Adapter.SQL.Helper.ResultSet<bool>();
            var resultDocumentAttachment = new DocumentsAttachemnts(connection).Delete_ByAttachment(AttachmentGuid);
            result.SetInfo(resultDocumentAttachment.Info);

            // The attachment row is removed only after its link rows were deleted successfully, so
            // no link is left pointing at a missing attachment id. When the link delete fails,
            // both stay in place and that status is returned.
            if (resultDocumentAttachment.Succes)
            {
                var resultIn = new Attachments(connection).Delete_ByGuid(AttachmentGuid);
                result.SetInfo(resultIn.Info);
            }



            return result;
        }

    }

    

}
