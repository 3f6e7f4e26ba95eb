/*
 * Builds the view model's data access objects and loads sales documents into SalesDocuments. Every
 * constructor ends in InitSite, which binds each DAL to the context's SQL connection. Loading
 * reads headers first, each with its payment register and payment form. Positions and buyer and
 * recipient data are then added to the documents already in the list, when requested.
 */
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.SalesDocument
{
    public partial class ViewModel
    {
        /// <summary>
        /// When no context is passed, or a null one is, InitSite falls back to the "Default"
        /// context. A SalesDocumentId given here is only stored; nothing is loaded until a Load
        /// overload is called.
        /// </summary>
        public ViewModel(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            InitSite();
        }

        public ViewModel(int SalesDocumentId, Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            InitSite();
            this.SalesDocumentId = SalesDocumentId;
        }

        public ViewModel(int SalesDocumentId)
        {
            InitSite();
            this.SalesDocumentId = SalesDocumentId;
        }

        public ViewModel()
        {
            InitSite();
        }


        internal void InitSite()
        {
            // The null check keeps a context set by the constructor or by an earlier call, so a
            // repeat InitSite reuses the same connection.
            ContextApp = ContextApp ?? DordeTec.Lorvomex.Helper.ContextRepository.Get("Default");
            PaymentForms = new Payments.DAL.PaymentForms(ContextApp.SqlConnection);
            PaymentRegistries = new Payments.DAL.PaymentRegistries(ContextApp.SqlConnection);
            // The header, position and contractor DALs receive the extended field lists as they
            // are now. Before loadExtendedFields has run, those lists are null.
            DAL_SalesDocumentHeader = new DAL.SalesDocumentHeader(ContextApp.SqlConnection, ExtendDocumentHeader);
            DAL_SalesDocumentPosition = new DAL.SalesDocumentPosition(ContextApp.SqlConnection, ExtendDocumentPosition);
            // Both results are replaced with new empty instances, so any call to InitSite discards
            // documents loaded before it.
            SalesDocuments = new List<Model.SalesDocument>();
            SalesDocument = new Model.SalesDocument();
            DAL_Contractor = new Lorvomex.Contractors.DAL.CurrentContractor(ContextApp.SqlConnection, ExtendContractor);
            DAL_Delivery = new Lorvomex.Contractors.DAL.ContractorAdressDeliverys(ContextApp.SqlConnection);
        }


        /// <summary>
        /// Ładowanie Listy nagłówków
        /// </summary>
        public void Load()
        {
            // Clearing first makes each call replace the previous results rather than append to
            // them.
            SalesDocuments.Clear();
            var data = DAL_SalesDocumentHeader.GetData();
            // Each header costs two further lookups, by RegisterPaymentId and by PaymentMethodId.
            // Ten headers therefore mean twenty extra calls after the header query.
            foreach (var header in data.Object)
                SalesDocuments.Add(new Model.SalesDocument()
                {
                    Header = header,
                    PaymentRegister = PaymentRegistries.GetCurrentBankInfo(header.RegisterPaymentId).Object,
                    PaymentForms = PaymentForms.GetBy(header.PaymentMethodId).Object
                });
        }

        /// <summary>
        /// Behaves like the parameterless Load but passes the filters to the header query. It is
        /// reached only through Load(filters, Position, Contractor).
        /// </summary>
        private void Load_Header(List<AdvFilter> filters)
        {
            SalesDocuments.Clear();
            var data = DAL_SalesDocumentHeader.GetData(filters);
            foreach (var header in data.Object)
                SalesDocuments.Add(new Model.SalesDocument()
                {
                    Header = header,
                    PaymentRegister = PaymentRegistries.GetCurrentBankInfo(header.RegisterPaymentId).Object,
                    PaymentForms = PaymentForms.GetBy(header.PaymentMethodId).Object
                });
        }
        /// <summary>
        /// Ładowanie dokumentu na podstawie wewnetrznego ID
        /// </summary>
        /// <param name="SalesId">wewnetrzny ID dokumentu</param>
        /// <param name="Position">Informacja przygotować pozycje</param>
        /// <param name="Contractor"> Informacja przygotować kontrahenta</param>
        public void Load(int SalesId, bool Position = true, bool Contractor = true)
        {
            var filters = new List<AdvFilter>();
            // For SalesId 42 this gives a single integer filter on Id = @Id with value 42. The
            // header query is then restricted to that one identifier.
            filters.Add(new AdvFilter() { ColumnName = "Id", ColumnNameParameter = "@Id", DataTypeTsql = System.Data.SqlDbType.Int, Expression = "=", Value = SalesId });
            Load(filters, Position, Contractor);
        }

        public void Load(List<AdvFilter> filters, bool Position, bool Contractor)
        {
            // Headers must come first, because both loops below iterate the documents this step
            // puts in SalesDocuments.
            Load_Header(filters);
            if (Position)
            {
                // Positions are fetched per document by its header Id, one query per document.
                foreach (var sales in SalesDocuments)
                    sales.Positions = DAL_SalesDocumentPosition.GetData_ByDocumentId(sales.Header.Id).Object;
            }
            if (Contractor)
            {
                foreach (var sales in SalesDocuments)
                {
                    // New DAL instances are created for each document and each role, so buyer and
                    // recipient loading never share one DAL instance.
                    var buyerDal = new Lorvomex.Contractors.DAL.CurrentContractor(ContextApp.SqlConnection, ExtendContractor);
                    var reciverDal = new Lorvomex.Contractors.DAL.CurrentContractor(ContextApp.SqlConnection, ExtendContractor);
                    // The buyer comes from BuyerId with address BuyerAddressId, and the recipient
                    // from RecipientId with DeliveryAddressId.
                    buyerDal.LoadData(sales.Header.BuyerId, false, false, false, false, false, false);
                    buyerDal.LoadDelivery(sales.Header.BuyerAddressId);

                    reciverDal.LoadData(sales.Header.RecipientId, false, false, false, false, false, false);
                    reciverDal.LoadDelivery(sales.Header.DeliveryAddressId);


                    var Buyer = buyerDal.Model_CurrentContractor;
                    var Reciver = reciverDal.Model_CurrentContractor;

                    // AdressDelivery is read only after LoadDelivery has run on the same DAL. It
                    // is stored on the document alongside the contractor model itself.
                    sales.BuyerDelivery = Buyer.AdressDelivery;
                    sales.ReciverDelivery = Reciver.AdressDelivery;
                    sales.Buyer = Buyer;
                    sales.Reciver = Reciver;
                }
            }
        }
    }
}
