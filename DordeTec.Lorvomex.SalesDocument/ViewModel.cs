/*
 * Declares the state shared by the partial ViewModel: the DAL objects, the extended field
 * definitions passed into them, and the loaded documents. loadExtendedFields fetches the
 * definitions for headers, contractors and positions. It then calls InitSite again, because each
 * DAL only receives the lists at construction.
 */
using DordeTec.Lorvomex.Common.DAL;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.SalesDocument
{
    public partial class ViewModel
    {
        private DAL.SalesDocumentHeader DAL_SalesDocumentHeader { get; set; }
        private DAL.SalesDocumentPosition DAL_SalesDocumentPosition { get; set; }
        private Lorvomex.Contractors.DAL.CurrentContractor DAL_Contractor { get; set; }
        private Contractors.DAL.ContractorAdressDeliverys DAL_Delivery { get; set; }
        /// <summary>
        /// These stay null until loadExtendedFields fetches them, and each is handed to the
        /// matching DAL when that DAL is created.
        /// </summary>
        private List<Common.Model.ExtendedFieldsDefinition> ExtendDocumentHeader { get; set; }
        private List<Common.Model.ExtendedFieldsDefinition> ExtendContractor { get; set; }
        private List<Common.Model.ExtendedFieldsDefinition> ExtendDocumentPosition { get; set; }

        private Payments.DAL.PaymentRegistries PaymentRegistries { get; set; }

        private Payments.DAL.PaymentForms PaymentForms { get; set; }

        public List<Model.SalesDocument> SalesDocuments { get; set; }
        public Model.SalesDocument SalesDocument { get; set; }
        /// <summary>
        /// Only the constructors set this value, so it cannot change after construction.
        /// </summary>
        public int SalesDocumentId { get; private set; }
        internal Helper.ContextApp ContextApp { get; set; }

        public void loadExtendedFields(
                                    bool LoadExendtDocument = true,
                                    bool LoadExendtContractor = true,
                                    bool LoadExendtDocumentPositions = true
            )
        {
            // A false flag leaves that list as it was, which may still be null.
            if (LoadExendtDocument)
                ExtendDocumentHeader = new ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_sprzedazy_HMF).Object;
            if (LoadExendtContractor)
                ExtendContractor = new ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow).Object;
            if (LoadExendtDocumentPositions)
                ExtendDocumentPosition = new ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_sprzedazy_HMF).Object;

            // Rebuilds every DAL so it picks up the new lists. It also resets SalesDocuments and
            // SalesDocument, so loaded data should be fetched after this call, not before.
            InitSite();
        }
    }
}
