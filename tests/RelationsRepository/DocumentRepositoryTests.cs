/*
 * Checks reading, adding, replacing and deleting attachments and their links to documents. The
 * class seeds one database once, with five documents and three attachments; all three are linked
 * to document 1 by an INSERT that selects every attachment row. Document 1 is only read, and each
 * writing test uses its own document, so the shared rows don't change whatever order the tests run
 * in. Every reader gets a fresh connection from Con().
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.DocumentRepository.DAL;
using Model = DordeTec.Lorvomex.DocumentRepository.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.RelationsRepository
{
    /// <summary>
    /// Attachments of documents (017-018) in dr.Documents, dr.Attachments and
    /// dr.DocumentsAttachments. Document n has the Guid D(n) and keeps to one test.
    /// </summary>
    [Collection("SqlServer")]
    public class DocumentRepositoryTests
    {
        static string cs;
        /// <summary>
        /// The Guid text needs twelve hex digits in its last group, so n must be a single digit:
        /// D(1) ends in 000000000001.
        /// </summary>
        static Guid D(int n) => new Guid("d0000000-0000-0000-0000-00000000000" + n);
        static Guid A(int n) => new Guid("a0000000-0000-0000-0000-00000000000" + n);
        static SqlConnection Con() => new SqlConnection(cs);

        public DocumentRepositoryTests(SqlServerFixture fixture)
        {
            // The static field means only the first test instance creates and seeds the database;
            // the rest reuse it.
            if (cs != null) return;
            cs = fixture.NewDatabase();
            // A(1) is the PDF (type 1, content type 1), and A(2) and A(3) are XML files of content
            // types 2 and 3. Version starts at 0 on every seeded row.
            fixture.Execute(cs, @"INSERT INTO dr.Documents (id, guid, number) VALUES (1, @d1, 'FV/1'), (2, @d2, 'FV/2'), (3, @d3, 'FV/3'), (4, @d4, 'FV/4'), (5, @d5, 'FV/5');
INSERT INTO dr.Attachments (guid, Version, type, name, ContentTypeId, ContentFormatId, Content, Size, CRC, Comments) VALUES
 (@a1, 0, 1, 'a.pdf', 1, 2, @c, 2, 'c1', NULL), (@a2, 0, 2, 'a.xml', 2, 1, @c, 2, 'c2', 'detail'), (@a3, 0, 2, 'b.xml', 3, 1, @c, 2, 'c3', NULL);
INSERT INTO dr.DocumentsAttachments (Guid, DocumentId, AttachmentId) SELECT NEWID(), 1, id FROM dr.Attachments",
                new SqlParameter("@d1", D(1)), new SqlParameter("@d2", D(2)), new SqlParameter("@d3", D(3)), new SqlParameter("@d4", D(4)), new SqlParameter("@d5", D(5)),
                new SqlParameter("@a1", A(1)), new SqlParameter("@a2", A(2)), new SqlParameter("@a3", A(3)), new SqlParameter("@c", new byte[] { 60, 97 }));
        }

        [Fact]
        public void AttachmentsOfADocumentAndTheirLinks()
        {
            var list = new DocumentWithAttachment(Con()).GetList_ByDocumentGuid(D(1));

            Assert.True(list.Succes);
            // Names are sorted because the list order is not asserted.
            Assert.Equal(new[] { "a.pdf", "a.xml", "b.xml" }, list.Object.Select(a => a.Name).OrderBy(n => n));
            var xml = list.Object.Single(a => a.Name == "a.xml");
            Assert.Equal(D(1), xml.DocumentGuid);
            Assert.Equal("FV/1", xml.Number);
            Assert.Equal(A(2), xml.AttachmentGuid);
            Assert.Equal(new byte[] { 60, 97 }, xml.Content);
            Assert.Equal(2, xml.Size);
            Assert.Equal("c2", xml.CRC);
            Assert.Equal("detail", xml.Comments);
            Assert.Equal(2, xml.type);
            Assert.Equal(2, xml.ContentTypeId);
            // Content type 2 and format 1 come back with their shortcuts and Guids, so the read
            // joins those lookups as well as the attachment and document rows.
            Assert.Equal("XML_DET", xml.ContentTypeId_ShortCut);
            Assert.Equal(Model.AttachemntsContentTypeStatic.TradeDocument_XMLDetail, xml.ContentTypeGuid);
            Assert.Equal(1, xml.ContentFormatId);
            Assert.Equal("XML", xml.ContentFormatId_ShortCut);
            Assert.Equal(Model.AttachemntsFormatTypeStatic.Format_XML, xml.ContentFormatGuid);

            // One filter on AttachmentGuid is applied to four different readers. Each exposes that
            // column, and A(3) narrows each reader to one row.
            var filter = new List<AdvFilter> { new AdvFilter { ColumnName = "AttachmentGuid", Value = A(3), DataTypeTsql = SqlDbType.UniqueIdentifier } };
            Assert.Equal("b.xml", Assert.Single(new DocumentWithAttachment(Con()).GetTable(filter).Object.Rows.Cast<DataRow>())["Name"]);
            Assert.Single(new Documents(Con()).GetTable(filter).Object.Rows);
            Assert.Single(new DocumentHistory(Con()).GetTable(filter).Object.Rows);
            Assert.Single(new DocumentsAttachemnts(Con()).GetTable(filter).Object.Rows);

            var links = new DocumentsAttachemnts(Con());
            // Document 1 has all three seeded links. The int id and Guid overloads of Get must
            // return the same attachment ids.
            var byId = links.Get(1).Object;
            Assert.Equal(3, byId.Count);
            Assert.All(byId, l => Assert.Equal(1, l.DocumentId));
            Assert.Equal(byId.Select(l => l.AttachmentId).OrderBy(i => i), links.Get(D(1)).Object.Select(l => l.AttachmentId).OrderBy(i => i));
        }

        [Fact]
        public void EachGetterPicksItsContentType()
        {
            var dwa = new DocumentWithAttachment(Con());

            // Each getter selects by content type: 1 gives the PDF, 2 the XML data and 3 the
            // accounting XML.
            Assert.Equal(A(1), dwa.Get_AttachmentVisual_PDF(D(1)).Object.AttachmentGuid);
            Assert.Equal(A(2), dwa.Get_AttachmentData_XML(D(1)).Object.AttachmentGuid);
            Assert.Equal(A(3), dwa.Get_AttachmentAccunting_XML(D(1)).Object.AttachmentGuid);
            // An unknown document counts as a success. It returns an empty model whose
            // AttachmentGuid is Guid.Empty, not a failure or a null.
            var none = dwa.Get_AttachmentVisual_PDF(Guid.NewGuid());
            Assert.True(none.Succes);
            Assert.Equal(Guid.Empty, none.Object.AttachmentGuid);
        }

        [Fact]
        public void PdfVisualisationIsAddedOnceThenReplaced()
        {
            var dwa = new DocumentWithAttachment(Con());

            // Document 2 has no PDF yet, so the first call stores a new attachment and link and
            // returns the new Guid.
            var first = dwa.AddUpdate_AttachmentVisual_PDF(D(2), "v1.pdf", new byte[] { 1, 2, 3 }, "first");
            Assert.True(first.Succes);
            var added = dwa.Get_AttachmentVisual_PDF(D(2)).Object;
            Assert.Equal(added.AttachmentGuid, first.Object.AttachmentGuid);
            Assert.NotEqual(Guid.Empty, added.AttachmentGuid);
            Assert.Equal("v1.pdf", added.Name);
            Assert.Equal(new byte[] { 1, 2, 3 }, added.Content);
            Assert.Equal(3, added.Size);
            // Size is taken from the three bytes, and type is 1, matching the seeded PDF.
            Assert.Equal(1, added.type);

            // A second call replaces the attachment in place. The Guid stays the same and the
            // document still has one attachment, now with a new name, content, size and comments.
            Assert.True(dwa.AddUpdate_AttachmentVisual_PDF(D(2), "v2.pdf", new byte[] { 4, 5 }, "second").Succes);
            var replaced = Assert.Single(dwa.GetList_ByDocumentGuid(D(2)).Object);
            Assert.Equal(added.AttachmentGuid, replaced.AttachmentGuid);
            Assert.Equal("v2.pdf", replaced.Name);
            Assert.Equal(new byte[] { 4, 5 }, replaced.Content);
            Assert.Equal(2, replaced.Size);
            Assert.Equal("second", replaced.Comments);
            Assert.Equal(Model.AttachemntsContentTypeStatic.TradeDocument_PDF_Visualisation, replaced.ContentTypeGuid);
            // Replacing raises Version from 0 to 1.
            Assert.Equal(1, new Attachments(Con()).Get_ByGuid(added.AttachmentGuid).Object.Version);

            // No document has this Guid, so the link row can't be written.
            var unlinked = dwa.AddUpdate_AttachmentVisual_PDF(Guid.NewGuid(), "v.pdf", new byte[] { 1 }, null);
            Assert.False(unlinked.Succes);
            Assert.NotNull(unlinked.Exception);
        }

        [Fact]
        public void AttachmentIsAddedWithItsLinkOnceThenUpdated()
        {
            var dwa = new DocumentWithAttachment(Con());
            var g = Guid.NewGuid();
            var model = new Model.DocumentAttachment { DocumentGuid = D(3), AttachmentGuid = g, Name = "n.txt", Content = new byte[] { 9 }, type = 2, ContentTypeId = 2, ContentFormatId = 1, Comments = "c" };

            // Stores the attachment under the model's Guid and links it to document 3, found by
            // D(3).
            Assert.True(dwa.AddAttachment(model).Succes);
            var stored = new Attachments(Con()).Get_ByGuid(g).Object;
            var link = Assert.Single(new DocumentsAttachemnts(Con()).Get(D(3)).Object);
            Assert.Equal(3, link.DocumentId);
            Assert.Equal(stored.id, link.AttachmentId);
            Assert.Equal("n.txt", stored.name);
            Assert.Equal(2, stored.ContentTypeId);
            Assert.Equal(0, stored.Version);

            // Adding the same model again is refused with this exact message, leading space
            // included, and no second link is written.
            var again = dwa.AddAttachment(model);
            Assert.False(again.Succes);
            Assert.Equal(" Model Guid not Empty", again.Message);
            Assert.Single(new DocumentsAttachemnts(Con()).Get(3).Object);

            model.Name = "m.txt";
            model.Content = new byte[] { 8, 8 };
            // UpdateAttachment finds the row by the model's Guid. On success it returns an empty
            // message.
            var updated = dwa.UpdateAttachment(model);
            Assert.True(updated.Succes);
            Assert.Equal("", updated.Message);
            stored = new Attachments(Con()).Get_ByGuid(g).Object;
            Assert.Equal("m.txt", stored.name);
            Assert.Equal(new byte[] { 8, 8 }, stored.Content);
            // Size follows the new two-byte content, and Version moves from 0 to 1, as with the
            // PDF replace.
            Assert.Equal(2, stored.Size);
            Assert.Equal(1, stored.Version);
        }

        [Fact]
        public void StoredContentGetsItsCrcAndSizeUnlessGiven()
        {
            var attachments = new Attachments(Con());
            var g = Guid.NewGuid();

            // Passing size 0 and a null CRC makes Add compute both from the content, so three
            // bytes give Size 3. Add returns the new row id.
            int id = attachments.Add(g, 0, 1, "abc.txt", null, null, new byte[] { 97, 98, 99 }, 0, null, null);
            var row = attachments.Get_ByGuid(g).Object;
            Assert.Equal(id, row.id);
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", row.CRC);
            Assert.Equal(3, row.Size);
            Assert.Equal(new byte[] { 97, 98, 99 }, row.Content);
            // With false, the content column is skipped and Content stays null, while the other
            // fields are still read.
            Assert.Null(attachments.Get_ByGuid(g, false).Object.Content);

            var given = new Model.Attachments { guid = Guid.NewGuid(), name = "x", Content = new byte[] { 1 }, Size = 10, CRC = "given" };
            // A given Size and CRC are stored as passed, even though the content is only one byte.
            var added = attachments.AddModel(given);
            Assert.True(added.Succes);
            row = attachments.Get_ByGuid(given.guid.Value).Object;
            Assert.Equal(added.Object.id, row.id);
            Assert.Equal(10, row.Size);
            Assert.Equal("given", row.CRC);

            // A(1) is already a seeded attachment, so the insert fails. The SqlException is
            // returned in the result rather than thrown.
            var taken = attachments.AddModel(new Model.Attachments { guid = A(1), name = "dup", Content = new byte[] { 1 } });
            Assert.False(taken.Succes);
            Assert.IsType<SqlException>(taken.Exception);
        }

        [Fact]
        public void DeleteRemovesTheLinksBeforeTheAttachment()
        {
            var g = Guid.NewGuid();
            int id = new Attachments(Con()).Add(g, 0, 1, "d.txt", null, null, new byte[] { 1 }, 0, null, null);
            var links = new DocumentsAttachemnts(Con());
            // The same attachment is linked to document 4 by ids and to document 5 by Guids.
            Assert.True(links.Add(4, id).Succes);
            Assert.True(links.Add(D(5), g).Succes);
            Assert.Equal(id, Assert.Single(links.Get(5).Object).AttachmentId);

            // Delete takes only the attachment Guid and removes every link to it as well as the
            // attachment row.
            Assert.True(new DocumentWithAttachment(Con()).Delete(g).Succes);

            // The link delete finds the attachment by its Guid, so it only works while the
            // attachment row is still there.
            Assert.Empty(links.Get(4).Object);
            Assert.Empty(links.Get(5).Object);
            // A missing attachment comes back as a model with a null id, not as a null Object.
            Assert.Null(new Attachments(Con()).Get_ByGuid(g).Object.id);
        }
    }
}
