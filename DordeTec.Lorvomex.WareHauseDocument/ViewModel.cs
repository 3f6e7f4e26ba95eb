/*
 * Holds warehouse documents loaded from SQL: each document pairs a header with optional positions,
 * contractor and delivery address. InitSite resolves the connection context and builds the
 * data-access objects from whatever extended-field definitions are currently held.
 * loadExtendedFields fetches those definitions and then rebuilds everything, which also empties
 * Documents. The filtered Load clears Documents, adds one entry per matching header, then fills
 * positions and contractor data per document.
 */
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Contractors.DAL;
using DordeTec.Lorvomex.Contractors.Model;
using DordeTec.Lorvomex.WareHauseDocument.DAL;
using DordeTec.Lorvomex.WareHauseDocument.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace DordeTec.Lorvomex.WareHauseDocument
{
    public class ViewModel
    {
        /// <summary>
        /// Built by InitSite with the extended-field lists current at that moment, so they pick up
        /// definitions only after loadExtendedFields runs.
        /// </summary>
        DAL.WareHauseDocumentHeader DAL_DocumenHeader { get; set; }
        DAL.WareHauseDocumentPosition DAL_DocumenPosition { get; set; }
        Contractors.DAL.CurrentContractor DAL_Contractor { get; set; }
        Contractors.DAL.ContractorAdressDeliverys DAL_Delivery { get; set; }

        /// <summary>
        /// Null until loadExtendedFields fetches them; the constructors build the data-access
        /// objects with these still unset.
        /// </summary>
        List<Common.Model.ExtendedFieldsDefinition> ExtendDocumentHeader { get; set; }
        List<Common.Model.ExtendedFieldsDefinition> ExtendContractor { get; set; }
        List<Common.Model.ExtendedFieldsDefinition> ExtendDocumentPosition { get; set; }

        public List<Model.WareHauseDocument> Documents { get; set; }
        public Model.WareHauseDocument Document { get; set; }
        public int SalesDocumentId { get; private set; }
        internal DordeTec.Lorvomex.Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Each flag fetches one definition set; flags left false keep the list already held, which
        /// may still be null.
        /// </summary>
        public void loadExtendedFields(bool LoadExendtDocument = true, bool LoadExendtContractor = true, bool LoadExendtDocumentPositions = true)
        {
            if (LoadExendtDocument)
                ExtendDocumentHeader = new Common.DAL.ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_magazynowych_HMF).Object;
            if (LoadExendtContractor)
                ExtendContractor = new Common.DAL.ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow).Object;
            if (LoadExendtDocumentPositions)
                ExtendDocumentPosition = new Common.DAL.ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_magazynowych_HMF).Object;
            // Required so the data-access objects are rebuilt with the new definitions; it also
            // replaces Documents and Document with empty ones.
            InitSite();
        }
        public ViewModel(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            InitSite();
        }
        public ViewModel(int SalesDocumentId, Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            // InitSite runs after ContextApp is assigned, so the given context is used instead of
            // the default.
            InitSite();
            this.SalesDocumentId = SalesDocumentId;
        }
        public ViewModel(int SalesDocumentId)
        {
            // With no context supplied, InitSite falls back to the repository entry named
            // "Default".
            InitSite();
            this.SalesDocumentId = SalesDocumentId;
        }
        public ViewModel()
        {
            InitSite();
        }
        internal void InitSite()
        {
            // Keeps an already assigned context; only a null one is replaced.
            ContextApp = ContextApp ?? Helper.ContextRepository.Get("Default");
            DAL_DocumenHeader = new DAL.WareHauseDocumentHeader(ContextApp.SqlConnection, ExtendDocumentHeader);
            DAL_DocumenPosition = new DAL.WareHauseDocumentPosition(ContextApp.SqlConnection,ExtendDocumentPosition);
            Documents = new List<Model.WareHauseDocument>();
            Document = new Model.WareHauseDocument();
            DAL_Contractor = new Contractors.DAL.CurrentContractor(ContextApp.SqlConnection, ExtendContractor);
            DAL_Delivery = new Contractors.DAL.ContractorAdressDeliverys(ContextApp.SqlConnection);
        }
        /// <summary>
        /// Loads every header with no filter; positions and contractor stay unset.
        /// </summary>
        public void Load()
        {
            Documents.Clear();
            foreach (var header in DAL_DocumenHeader.GetData().Object)
            {
                Documents.Add(new Model.WareHauseDocument() { Header = header });
            }
        }
        private void Load_Header(List<AdvFilter> filters)
        {
            Documents.Clear();
            foreach (var header in DAL_DocumenHeader.GetData(filters).Object)
            {
                Documents.Add(new Model.WareHauseDocument() { Header = header });
            }
        }
        public void Load(int WareHauseDocumentId, bool Position = true, bool Contractor = true)
        {
            var filters = new List<AdvFilter>();
            filters.Add(new AdvFilter { ColumnName = "Id", ColumnNameParameter = "@Id", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = WareHauseDocumentId });
            Load(filters, Position, Contractor);
        }
        /// <summary>
        /// Builds the same single Id filter as Load(int, ...) and loads the same way.
        /// </summary>
        public void Get(int WareHauseDocumentId, bool Position = true, bool Contractor = true)
        {
            var filters = new List<AdvFilter>();
            filters.Add(new AdvFilter { ColumnName = "Id", ColumnNameParameter = "@Id", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = WareHauseDocumentId });
            Load(filters, Position, Contractor);
        }
        /// <summary>
        /// Documents ends up holding only the headers matching these filters; any earlier content
        /// is cleared first.
        /// </summary>
        public void Load(List<AdvFilter> filters, bool Position, bool Contractor)
        {
            Load_Header(filters);
            if (Position)
            {
                // One position query per loaded document, keyed by its header Id.
                foreach(var document in Documents)
                    document.Positions = DAL_DocumenPosition.GetData_ByWareHauseDocumentId(document.Header.Id).Object;
            }
            if (Contractor)
            {
                foreach (var document in Documents)
                {
                    // A fresh contractor loader per document keeps one document's contractor and
                    // delivery data from carrying over to the next.
                    Contractors.DAL.CurrentContractor dal = new Contractors.DAL.CurrentContractor(ContextApp.SqlConnection, ExtendContractor);
                    Contractors.DAL.CurrentContractor dal_deliveryaddress = new Contractors.DAL.CurrentContractor(ContextApp.SqlConnection, ExtendContractor);
                    // The six false flags are passed through to LoadData; the contractor is loaded
                    // only when the header has a contractor id.
                    if (document.Header.ContractorId.HasValue)
                        dal.LoadData(document.Header.ContractorId.Value, false, false, false, false, false, false);
                    // The delivery address loads only when the header has an address id,
                    // independent of the contractor id.
                    if (document.Header.ContractorAddressId.HasValue)
                        dal.LoadDelivery(document.Header.ContractorAddressId.Value);
                    // Header and delivery address are read whether or not either id was present.
                    DordeTec.Lorvomex.Contractors.Model.CurrentContractor model = dal.Model_CurrentContractor;
                    document.Contractor = model.Header;
                    document.DeliveryAdress = model.AdressDelivery;
                }
            }
        }
    }
}
