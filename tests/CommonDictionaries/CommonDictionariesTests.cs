/*
 * Tests the common-dictionary data layer, each test on a new database. Classification seeds a
 * dimension-assignment view with two dimensions of one contractor classification and one dimension
 * of another classification. It also creates the value table and a dictionary kind with its
 * elements. The tests then read definitions, map one value row onto a model's extended fields,
 * write values back, and read classifications, the configuration table and dictionary elements.
 * Defs and Values are the shared readers: Defs loads the definitions of Clas, and Values reads one
 * element's row through ValuesSql. Tests that read definitions must call Classification first,
 * since each database starts empty.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Dictionarys.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using Model = DordeTec.Lorvomex.Common.Model;
using Definitions = DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinition;

namespace Backend.Tests.CommonDictionaries
{
    /// <summary>
    /// Extended fields, classifications, the configuration table and dictionary elements, run
    /// from their entries against the stand-in on rows each test inserts into its own database.
    /// </summary>
    [Collection("SqlServer")]
    public class CommonDictionariesTests
    {
        // The contractor dimensions: a dictionary dimension (country, kind 5) and a plain text one.
        static readonly Guid Clas = ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow;
        /// <summary>
        /// Other is a second classification whose assignment row also uses the symbol Kraj, so the
        /// tests can check that lookups by symbol stay within one classification guid.
        /// </summary>
        static readonly Guid Other = ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_towarow_HMF;
        /// <summary>
        /// CountryDim and NotesDim are the Guid values Classification gives the two Clas rows, so
        /// definitions found by guid can be checked against them.
        /// </summary>
        static readonly Guid CountryDim = Guid.Parse("0C1D0000-0000-0000-0000-000000000001");
        static readonly Guid NotesDim = Guid.Parse("0C1D0000-0000-0000-0000-000000000002");
        /// <summary>
        /// CountryKind is the Guid of element kind 5, used to find elements by dictionary guid and
        /// shortcut.
        /// </summary>
        static readonly Guid CountryKind = Guid.Parse("0C1D0000-0000-0000-0000-000000000005");

        // The test's own query over the value table, with the country text from the dictionary.
        const string ValuesSql = "SELECT v.ElementId, v.Kraj, e.Title AS KrajNazwa, v.Uwagi FROM SSCommon.CL_Kontrahenci v"
            + " LEFT JOIN SSCommon.STElements e ON e.ElementKindId = 5 AND e.ElementId = v.Kraj";

        /// <summary>
        /// xUnit creates a new instance for every test, so the constructor gives each test its own
        /// empty database through NewDatabase.
        /// </summary>
        readonly SqlServerFixture fixture;
        readonly string cs;

        public CommonDictionariesTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
        }

        /// <summary>
        /// Header is a minimal model holding an ExtendedFields list; the tests call
        /// MappExtendedFields on it and read back the list it fills.
        /// </summary>
        class Header
        {
            public List<Model.ExtendedField> ExtendedFields { get; set; }
        }

        /// <summary>
        /// Under Clas it seeds Kraj, a kind-5 dictionary dimension with id column Kraj and text
        /// column KrajNazwa, and Uwagi, a plain string. Under Other it seeds a Kraj row with a
        /// random guid. The value table name joins ClasTableNamePrefix and ClasTableName. Elements
        /// 1 and 2 are kind 5 and element 3 is kind 6, so kind-5 lists must leave Sztuka out.
        /// </summary>
        void Classification()
        {
            fixture.Execute(cs, @"
INSERT INTO dbo.View_DimDefinitionsAssign (ClasId, ClasGuid, ClasTableName, ClasTableNamePrefix, DimSymbol, DimName, Guid, ElementKindId, DimCLRType, DimColumn, DimValColumn)
VALUES (1, @clas, 'Kontrahenci', 'CL_', 'Kraj', 'Country', @country, 5, '', 'Kraj', 'KrajNazwa'),
       (1, @clas, 'Kontrahenci', 'CL_', 'Uwagi', 'Notes', @notes, NULL, 'System.String', 'Uwagi', 'Uwagi'),
       (2, @other, 'Towary', 'CL_', 'Kraj', 'Country', NEWID(), 5, '', 'Kraj', 'KrajNazwa');
CREATE TABLE SSCommon.CL_Kontrahenci (Guid uniqueidentifier, ElementId int, Kraj int NULL, Uwagi nvarchar(100) NULL);
INSERT INTO SSCommon.STElementKinds (ElementKindId, Guid) VALUES (5, @kind);
INSERT INTO SSCommon.STElements (ElementId, ElementKindId, Guid, Title, Active, AccountNo, Description, Shortcut, Position)
VALUES (1, 5, NEWID(), N'Polska', 1, '201', NULL, 'PL', 1), (2, 5, NEWID(), N'Niemcy', 1, '202', N'EU', 'DE', 2), (3, 6, NEWID(), N'Sztuka', 1, NULL, NULL, 'SZT', 1);",
                new SqlParameter("@clas", Clas), new SqlParameter("@other", Other), new SqlParameter("@country", CountryDim),
                new SqlParameter("@notes", NotesDim), new SqlParameter("@kind", CountryKind));
        }

        /// <summary>
        /// Each call opens a new connection and returns Object without checking Succes.
        /// </summary>
        List<Model.ExtendedFieldsDefinition> Defs() => new Definitions(new SqlConnection(cs)).Get(Clas).Object;

        /// <summary>
        /// ValuesSql is wrapped as derived table x, so the ElementId filter names a column of a
        /// single result set. KrajNazwa is NULL whenever Kraj matches no kind-5 element.
        /// </summary>
        DataTable Values(int elementId) => new GetData(new SqlConnection(cs)).GetTable(
            new List<AdvFilter> { new AdvFilter { ColumnName = "ElementId", DataTypeTsql = SqlDbType.Int, Value = elementId } },
            "SELECT * FROM (" + ValuesSql + ") x").Object;

        /// <summary>
        /// The ExtendedField constructor takes the definition by ref, so the parameter itself is
        /// passed and the caller's list entry is the same instance.
        /// </summary>
        static Model.ExtendedField Field(Model.ExtendedFieldsDefinition def, object value) => new Model.ExtendedField(ref def) { Value = value };

        [Fact]
        public void DefinitionsOfOneClassificationAreReadInOrderWithTheirTypes()
        {
            Classification();

            var result = new Definitions(new SqlConnection(cs)).Get(Clas);

            Assert.True(result.Succes);
            // Only the two Clas rows come back, in the order Kraj then Uwagi; the Kraj row under
            // Other is excluded by the classification guid.
            Assert.Equal(new[] { "Kraj", "Uwagi" }, result.Object.Select(d => d.ExtendedName));
            var country = result.Object[0];
            Assert.True(country.IsDictionary);
            Assert.Equal(5, country.DictionaryId);
            Assert.Equal(("Kraj", "KrajNazwa", "Country"), (country.ColumnName, country.ColumnNameValue, country.ExtendedTitle));
            // With DimCLRType empty and ElementKindId 5, the country dimension maps to an int id
            // column and an NVarChar text column.
            Assert.Equal((typeof(int), SqlDbType.Int, SqlDbType.NVarChar), (country.ObjectType, country.sqlTypeName, country.sqlTypeNameValue));
            var notes = result.Object[1];
            Assert.False(notes.IsDictionary);
            // The plain dimension takes its CLR type from DimCLRType System.String.
            Assert.Equal((typeof(string), SqlDbType.NVarChar, NotesDim), (notes.ObjectType, notes.sqlTypeNameValue, notes.DefinitionGuid));
            // GetForDim().Kontrahentow() yields the same two symbols as Get(Clas).
            Assert.Equal(new[] { "Kraj", "Uwagi" }, new Definitions.GetForDim(new SqlConnection(cs)).Kontrahentow().Object.Select(d => d.ExtendedName));

            var assign = new DordeTec.Lorvomex.Common.DAL.DimDefinitionsAssign(new SqlConnection(cs));
            Assert.Equal("Uwagi", assign.Get_ByGuid(NotesDim).Object.DimSymbol);
            Assert.Equal(CountryDim, assign.Get_ByDimSymbolAndClasGuid("Kraj", Clas).Object.Guid);
            // A symbol that exists only under another classification gives an object with a null
            // Guid, not a null object.
            Assert.Null(assign.Get_ByDimSymbolAndClasGuid("Uwagi", Other).Object.Guid);
        }

        [Fact]
        public void ValuesOfARowGoOntoTheModelAndAreFoundBySymbol()
        {
            Classification();
            // Element 7 has Kraj 2, which the join resolves to Niemcy.
            fixture.Execute(cs, "INSERT INTO SSCommon.CL_Kontrahenci (Guid, ElementId, Kraj, Uwagi) VALUES (NEWID(), 7, 2, N'stały klient')");
            var defs = Defs();

            var header = new Header().MappExtendedFields(defs, Values(7).Rows[0]);

            // Symbol lookup ignores case: "KRAJ" finds Kraj here, and "uwagi" on the definition
            // list finds Uwagi.
            var country = header.ExtendedFields.GetBy_DimSymbol("KRAJ");
            // For the dictionary dimension, ElementId and Value both come from the Kraj column
            // (2), and StringValue comes from KrajNazwa.
            Assert.Equal((2, 2, "Niemcy"), (country.ElementId, (int)country.Value, country.StringValue));
            var notes = header.ExtendedFields.GetBy_Definition(defs.GetBy_DimSymbol("uwagi"));
            Assert.Equal(("stały klient", "stały klient"), ((string)notes.Value, notes.StringValue));
            // The field keeps the very definition instance from the list passed to
            // MappExtendedFields.
            Assert.Same(defs[1], notes.Definition);
        }

        [Fact]
        public void ValuesOfOneElementAreWrittenToTheClassificationTable()
        {
            Classification();
            var defs = Defs();
            // clas is the assignment row of Clas; its prefix and table name tell the writer which
            // value table to use.
            var clas = new DimClasifications(new SqlConnection(cs)).Get_ByClasGuid(Clas).Object;

            // Writes Kraj 1 and Uwagi "nowy" for element 7, which has no row yet, in one call.
            var result = new Definitions(new SqlConnection(cs)).InsertUpdate(new List<Model.ExtendedField> { Field(defs[0], 1), Field(defs[1], "nowy") }, 7, clas);

            Assert.True(result.Succes && result.Object);
            Assert.Null(result.Exception);
            // Reading back through the join shows that Kraj 1 resolves to Polska.
            var header = new Header().MappExtendedFields(defs, Values(7).Rows[0]);
            Assert.Equal(new[] { "Polska", "nowy" }, header.ExtendedFields.Select(f => f.StringValue));
        }

        [Fact]
        public void ClassificationsAreReadByGuidAndNameAndComposed()
        {
            Classification();
            // Row 1 carries the guid of ClasificationsStatic.Dokumenty_Sprzedazy with
            // SaveDictValues 1; row 2 is found by the name Kontrahenci.
            fixture.Execute(cs, @"INSERT INTO SSCommon.STClasifications (Id, Guid, Name, ClasificationsDefId, TypeName, UseIntFK, TableName, TableNamePrefix, SaveDictValues)
VALUES (1, @g, N'Dokumenty sprzedaży', 3, 'Doc', 0, 'DokumentySprzedazy', 'CL_', 1), (2, NEWID(), N'Kontrahenci', 4, 'Con', 1, 'Kontrahenci', 'CL_', 0)",
                new SqlParameter("@g", Model.ClasificationsTables.ClasificationsStatic.Dokumenty_Sprzedazy.Guid));
            var clasifications = new Clasifications(new SqlConnection(cs));

            // An empty filter list returns every row.
            Assert.Equal(2, clasifications.GetClasifications(new List<AdvFilter>()).Object.Count);
            var byGuid = clasifications.GetClasifications(Model.ClasificationsTables.ClasificationsStatic.Dokumenty_Sprzedazy.Guid).Object;
            Assert.Equal(("Dokumenty sprzedaży", 3, true), (byGuid.Name, byGuid.ClasificationsDefId, byGuid.SaveDictValues));
            Assert.Equal(4, clasifications.GetClasifications("Kontrahenci").Object.ClasificationsDefId);
            var composed = clasifications.GetComposed(Model.ClasificationsTables.ClasificationsStatic.Dokumenty_Sprzedazy).Object;
            // QueryTable builds the select from the lower-case schema plus the classification's
            // prefix and table name.
            Assert.Equal("Select * from sscommon.CL_DokumentySprzedazy", composed.QueryTable());

            var dims = new DimClasifications(new SqlConnection(cs));
            // The count of 3 matches the three assignment rows Classification inserts, including
            // the one under Other.
            Assert.Equal(3, dims.Get().Object.Count);
            Assert.Equal(("CL_", "Kontrahenci", 1), (dims.Get_ByClasGuid(Clas).Object.ClasTableNamePrefix, dims.Get_ByClasGuid(Clas).Object.ClasTableName, dims.Get_ByClasGuid(Clas).Object.ClasId));
        }

        [Fact]
        public void SalesDocumentEStatusIsReadAndUpdated()
        {
            // document is the ElementId of the first row. The second row has a random ElementId
            // and a sent date, so GetResult can be checked on it separately.
            var document = Guid.NewGuid();
            fixture.Execute(cs, @"INSERT INTO SSCommon.STClasifications (Id, Guid, Name, TableName, TableNamePrefix) VALUES (1, @g, N'Dokumenty sprzedaży', 'DokumentySprzedazy', 'CL_');
CREATE TABLE SSCommon.CL_DokumentySprzedazy (Guid uniqueidentifier, ElementId uniqueidentifier, CDim_IsElectronic bit NULL, CDim_IsSent bit NULL, CDim_SentDate datetime NULL, CDim_RejectReason nvarchar(200) NULL);
INSERT INTO SSCommon.CL_DokumentySprzedazy (Guid, ElementId, CDim_IsElectronic, CDim_IsSent, CDim_SentDate) VALUES (NEWID(), @d, 1, 0, NULL), (NEWID(), NEWID(), 0, 1, '2024-05-06');",
                new SqlParameter("@g", Model.ClasificationsTables.ClasificationsStatic.Dokumenty_Sprzedazy.Guid), new SqlParameter("@d", document));
            var status = new Clasifications.Cls_SalesDocumentEletronic(new SqlConnection(cs));

            var before = status.Get(document);
            // Update sets one named column for the element; before was read earlier and still
            // shows IsSent false.
            var update = status.Update("CDim_IsSent", true, SqlDbType.Bit, document);

            Assert.Equal((true, document, (bool?)true, (bool?)false, (DateTime?)null), (before.Succes, before.Object.ElementId, before.Object.CDim_IsElectronic, before.Object.CDim_IsSent, before.Object.CDim_SentDate));
            Assert.True(update.Succes && update.Object);
            Assert.True(status.Get(document).Object.CDim_IsSent);
            // GetResult with no filters returns both rows, and the row that is not document keeps
            // its seeded sent date.
            Assert.Equal(new DateTime(2024, 5, 6), status.GetResult(new List<AdvFilter>()).Object.Single(r => r.ElementId != document).CDim_SentDate);
        }

        [Fact]
        public void ConfigurationTableIsReadWithFilters()
        {
            var guid = Guid.NewGuid();
            // There are two configuration rows, and the Guid filter must pick only the first.
            fixture.Execute(cs, "INSERT INTO SSCommon.STTableConfig (Id, OrderVersion, CommonVersion, Guid) VALUES (1, 12, '5.1', @g), (2, 13, '5.2', NEWID())", new SqlParameter("@g", guid));

            var result = new TableConfig(new SqlConnection(cs)).GetTable(new List<AdvFilter> { new AdvFilter { ColumnName = "Guid", DataTypeTsql = SqlDbType.UniqueIdentifier, Value = guid } });

            Assert.True(result.Succes);
            Assert.Equal((1, 12, "5.1"), (result.Object.Rows.Count, (int)result.Object.Rows[0]["OrderVersion"], (string)result.Object.Rows[0]["CommonVersion"]));
        }

        [Fact]
        public void ElementsOfADictionaryAreListedForADimensionAndFoundById()
        {
            Classification();
            // The connection is registered under a name so View can take its context from the
            // repository.
            Helper.ContextRepository.Register("CommonDictionaries", new SqlConnection(cs));

            // Defs()[0] is the kind-5 Kraj dimension, so Polska and Niemcy come back in that order
            // and Sztuka of kind 6 is left out.
            var elements = new DordeTec.Lorvomex.Dictionarys.View(Helper.ContextRepository.Get("CommonDictionaries")).Get_By_ExtendedFieldsDefinition(Defs()[0]);

            Assert.Equal(new[] { "Polska", "Niemcy" }, elements.Select(e => e.Title));
            var de = elements[1];
            Assert.Equal(((int?)2, 5, true, "202", "EU", "DE", 2), (de.ElementId, de.ElementKindId, de.Active, de.AccountNo, de.Description, de.Shortcut, de.Position));
            var dal = new DictionaryElemenets(new SqlConnection(cs));
            // An id with no element gives a null entry in its place: 2 gives Niemcy and 9 gives
            // null, one slot per requested id.
            Assert.Equal(new[] { "Niemcy", null }, dal.GetDatata_ByElementId(new List<int> { 2, 9 }).Object.Select(e => e?.Title));
            Assert.Equal("Niemcy", dal.GetDatata_ByGuid(de.Guid.Value).Object.Title);
            // The single-id overload is not limited to a kind, so element 3 of kind 6 is found.
            Assert.Equal("Sztuka", dal.GetDatata_ByElementId(3).Object.Single().Title);
            var ex = new DictionaryElemenetsExAttributes(new SqlConnection(cs));
            Assert.Equal("Niemcy", ex.GetDatata_ByDictionaryGUIDAndShortuc(CountryKind, "DE").Object.Single().Title);
            Assert.Equal(new[] { "Polska", "Niemcy" }, ex.GetDatata_ByDictionary(5).Object.Select(e => e.Title));
        }

        [Fact]
        public void DictionaryAndPlainDimensionsMapDifferentlyAndNullTextGivesEmpty()
        {
            Classification();
            // Element 1 has Kraj 4, which matches no element, so the joined text is NULL; element
            // 2 has both columns NULL.
            fixture.Execute(cs, "INSERT INTO SSCommon.CL_Kontrahenci (Guid, ElementId, Kraj, Uwagi) VALUES (NEWID(), 1, 4, NULL), (NEWID(), 2, NULL, NULL)");
            var defs = Defs();

            var unknownCountry = new Header().MappExtendedFields(defs, Values(1).Rows[0]).ExtendedFields;
            var empty = new Header().MappExtendedFields(defs, Values(2).Rows[0]).ExtendedFields;
            // A row of an empty DataTable has none of the columns, yet mapping still gives one
            // field per definition, each with a null StringValue.
            var noColumns = new Header().MappExtendedFields(defs, new DataTable().Rows.Add()).ExtendedFields;

            // A dictionary dimension takes ElementId and Value from its id column and only its text from
            // the text column; a plain one takes Value from its column; NULL text gives "".
            Assert.Equal(((int?)4, 4, ""), (unknownCountry[0].ElementId, (int)unknownCountry[0].Value, unknownCountry[0].StringValue));
            // A NULL id column gives null ElementId and Value, while the NULL text still gives "".
            Assert.Equal(((int?)null, (object)null, ""), (empty[0].ElementId, empty[0].Value, empty[0].StringValue));
            Assert.Equal(((int?)null, (object)null, ""), (empty[1].ElementId, empty[1].Value, empty[1].StringValue));
            Assert.All(noColumns, f => Assert.Null(f.StringValue));
            Assert.Equal(2, noColumns.Count);
        }

        [Fact]
        public void InsertUpdateAddsTheRowOnceThenUpdatesIt()
        {
            Classification();
            var notes = Defs()[1];
            var writer = new Definitions(new SqlConnection(cs));

            // CheckExists is false while element 8 has no row.
            Assert.False(writer.CheckExists(Field(notes, "a"), 8));
            var first = writer.InsertUpdate(Field(notes, "pierwszy"), 8);
            Assert.True(writer.CheckExists(Field(notes, "a"), 8));
            // The second call finds the row and updates it instead of inserting another one.
            var second = writer.InsertUpdate(Field(notes, "drugi"), 8);

            Assert.True(first.Succes && second.Succes);
            var rows = new GetData(new SqlConnection(cs)).GetTable(new List<AdvFilter>(), "SELECT ElementId, Uwagi FROM SSCommon.CL_Kontrahenci").Object;
            // A single row holding the second value shows that the first write was not repeated as
            // an insert.
            Assert.Equal((1, "drugi"), (rows.Rows.Count, (string)rows.Rows[0]["Uwagi"]));
        }

        [Fact]
        public void AnUnknownClassificationGivesNoRowsAndAFailedWrite()
        {
            Classification();
            var unknown = Guid.NewGuid();

            // Get for an unknown guid gives an empty list, not null.
            Assert.Empty(new Definitions(new SqlConnection(cs)).Get(unknown).Object);
            var clasification = new Clasifications(new SqlConnection(cs)).GetClasifications(unknown);
            // For an unknown classification, blank has null fields, so the write below has no
            // table name to target.
            var blank = new DimClasifications(new SqlConnection(cs)).Get_ByClasGuid(unknown).Object;
            var write = new Definitions(new SqlConnection(cs)).InsertUpdate(new List<Model.ExtendedField> { Field(Defs()[1], "x") }, 1, blank);

            Assert.True(clasification.Succes);
            Assert.Null(clasification.Object);
            // This test inserts no STClasifications row, so GetComposed succeeds with a null
            // object.
            var composed = new Clasifications(new SqlConnection(cs)).GetComposed(Model.ClasificationsTables.ClasificationsStatic.Dokumenty_Sprzedazy);
            Assert.True(composed.Succes);
            Assert.Null(composed.Object);
            Assert.Null(blank.ClasTableName);
            // The failed write comes back inside the result, with an exception and a message,
            // rather than being thrown.
            Assert.False(write.Succes || write.Object);
            Assert.NotNull(write.Exception);
            Assert.NotEmpty(write.Message);
        }
    }
}
