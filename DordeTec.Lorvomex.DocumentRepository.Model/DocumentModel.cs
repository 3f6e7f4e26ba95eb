/*
 * Holds plain data shapes for documents, attachments and the links between them, with no behaviour
 * beyond computed properties. DocumentAttachment and Attachments each carry raw Content bytes
 * alongside assigned CRC and Size values. Their CRC_Calc and Size_Calc properties recompute those
 * values from Content on every read. DocumentsAttachemnts joins a Documents row to an Attachments
 * row by integer ids.
 */
using Connect.Adapter.Extensions.SharedExtensions;

using System;

namespace DordeTec.Lorvomex.DocumentRepository.Model
{
    public class DocumentAttachment
    {
        public Guid DocumentGuid { get; set; }
        public Guid AttachmentGuid { get; set; }
        public string Number { get; set; }
        public byte[] Content { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public int? ContentTypeId { get; set; }
        public string ContentTypeId_ShortCut { get; set; }
        public string Comments { get; set; }
        public int? ContentFormatId { get; set; }
        public string ContentFormatId_ShortCut { get; set; }
        public string CRC { get; set; }
        /// <summary>
        /// Recomputed on each get by passing Content to the shared MD5checksum extension with
        /// argument 32; nothing is cached, so it follows Content at read time, while CRC keeps
        /// whatever was assigned.
        /// </summary>
        public string CRC_Calc
        {
            get
            {
                return Content.MD5checksum(32);
            }
        }

        /// <summary>
        /// Reads Content.Length on each get, so a 3-byte Content gives 3 whatever Size holds;
        /// throws NullReferenceException when Content is null.
        /// </summary>
        public long Size_Calc
        {
            get
            {
                return Content.Length;
            }
        }


        public int type { get; set; }
        public Guid ContentTypeGuid { get; set; }
        public Guid ContentFormatGuid { get; set; }
    }

    public class Documents
    {
        public int? id { get; set; }
        public Guid? Guid { get; set; }
        public int TypeId { get; set; }
        public string number { get; set; }

        public DateTime IssueDate { get; set; }

        public int IssuedbyId { get; set; }

        public string Description { get; set; }

        public int Composition { get; set; }

    }

    public class Attachments
    {
        public int? id { get; set; }
        public Guid? guid { get; set; }
        public int Version { get; set; }
        public int type { get; set; }
        public string name { get; set; }
        public int? ContentFormatId { get; set; }
        public int? ContentTypeId { get; set; }
        public byte[] Content { get; set; }
        public long Size { get; set; }
        public string CRC { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Same on-read computation as DocumentAttachment.CRC_Calc, independent of the assigned
        /// CRC.
        /// </summary>
        public string CRC_Calc
        {
            get
            {
                return Content.MD5checksum(32);
            }
        }

        /// <summary>
        /// As in DocumentAttachment, this throws NullReferenceException when Content is null.
        /// </summary>
        public long Size_Calc
        {
            get
            {
                return Content.Length;
            }
        }
    }

    public class DocumentsAttachemnts
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        /// <summary>
        /// Plain int values, whereas Documents.id and Attachments.id are nullable, so they match
        /// only ids that have a value.
        /// </summary>
        public int DocumentId { get; set; }
        public int AttachmentId { get; set; }
    }
}
