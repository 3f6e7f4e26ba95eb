/*
 * Loads foreign orders for display. Header and position data-access objects are built over the
 * application context's SQL connection, each with its extended-field definitions. They fill either
 * a single Order, when OrderId is positive, or the Orders list. Every constructor runs InitSite
 * before any load, and the constructors without a context fall back to the "Default" one. The
 * filtered Load can also attach each order's lines and its buyer and recipient, reusing one
 * CurrentContractor whose model is replaced for each party. Each load clears Orders first, so
 * results do not pile up across calls.
 */
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Contractors.DAL;
using DordeTec.Lorvomex.ForeignOrders.DAL;
using DordeTec.Lorvomex.ForeignOrders.Model;
using static DordeTec.Lorvomex.Helper;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinition;
using System;
using System.Collections.Generic;
namespace DordeTec.Lorvomex.ForeignOrders
{
    public class ViewModel
    {
        private OrderDocumentHeader DAL_OrderDocumentHeader { get; set; }
        private OrderDocumentPosition DAL_OrderDocumentPosition { get; set; }

        private ContractorHeader ContractorHeader { get; set; }
        private ContractorAdressDeliverys ContractorAdressDeliverys { get; set; }
        private ContractorPostOffice ContractorPostOffice { get; set; }

        /// <summary>
        /// Shared by every contractor lookup in the filtered Load; it is replaced on each InitSite
        /// call.
        /// </summary>
        private CurrentContractor CurrentContractor { get; set; }

        public List<ForeignOrder> Orders { get; set; }
        public ForeignOrder Order { get; set; }
        /// <summary>
        /// Set only by constructors; zero or below means the list of all orders is loaded instead
        /// of one order.
        /// </summary>
        public int OrderId { get; private set; }

        internal ContextApp ContextApp { get; set; }


        public ViewModel(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            InitSite();
        }

        public ViewModel(int OrderId, ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            InitSite();
            this.OrderId = OrderId;
        }

        /// <summary>
        /// No context is given here, so InitSite falls back to the "Default" context.
        /// </summary>
        public ViewModel(int OrderId)
        {

            InitSite();
            this.OrderId = OrderId;
        }
        public ViewModel()
        {
            InitSite();
        }



        internal void InitSite()
        {

            // A context passed to the constructor is kept; only a null one triggers the fallback.
            ContextApp = ContextApp ?? ContextRepository.Get("Default");


            // The order classification fields go to the header access, the order-line ones to the
            // position access, and the contractor fields to CurrentContractor.
            var result_extFields_ZO = new ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_zamowien_obcych_HMF);
            var result_extFields_PZO = new ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_zamowien_obcych_HMF);
            var result_extFields_KH = new ExtendedFieldsDefinition(ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow);

            CurrentContractor = new CurrentContractor(ContextApp, result_extFields_KH.Object);
            // The null checks keep existing access objects and collections if InitSite runs again,
            // while CurrentContractor is always rebuilt.
            DAL_OrderDocumentHeader = DAL_OrderDocumentHeader ?? new OrderDocumentHeader(ContextApp.SqlConnection, result_extFields_ZO.Object);
            DAL_OrderDocumentPosition = DAL_OrderDocumentPosition ?? new OrderDocumentPosition(ContextApp.SqlConnection, result_extFields_PZO.Object);

            Orders = Orders ?? new List<ForeignOrder>();
            Order = Order ?? new ForeignOrder();
        }

        public void Load()
        {
            Orders.Clear();

            // A positive id fills only Order; Orders stays empty after the clear above.
            if (OrderId > 0)
            {
                Order = new ForeignOrder();
                Order.Header = DAL_OrderDocumentHeader.GetData_ById(OrderId).Object;

                // If no header is found, no positions query is made and Positions keeps its
                // default from ForeignOrder.
                if (Order.Header != null)
                {
                    Order.Positions = DAL_OrderDocumentPosition.GetData_ByDocumentId(OrderId).Object;
                }

            }
            else
            {
                // Without an id, only headers are loaded; each list entry has no positions or
                // contractors.
                var headerOrders = DAL_OrderDocumentHeader.GetData().Object;
                foreach (var item in headerOrders)
                {
                    var order = new ForeignOrder();
                    order.Header = item;
                    Orders.Add(order);
                }

            }
        }
        /// <summary>
        /// Unlike Load, this always replaces Order; with OrderId zero or below it returns an empty
        /// ForeignOrder with no header.
        /// </summary>
        public ForeignOrder GetOrder()
        {
            Orders.Clear();

            Order = new ForeignOrder();
            if (OrderId > 0)
            {
                Order.Header = DAL_OrderDocumentHeader.GetData_ById(OrderId).Object;

                if (Order.Header != null)
                {
                    Order.Positions = DAL_OrderDocumentPosition.GetData_ByDocumentId(OrderId).Object;
                }

            }

            return Order;
        }

        /// <summary>
        /// Shared first step of the filtered Load: wraps each matching header in its own
        /// ForeignOrder.
        /// </summary>
        void Load_Header(List<AdvFilter> filters)
        {
            Orders.Clear();
            var headerOrders = DAL_OrderDocumentHeader.GetData(filters).Object;
            foreach (var item in headerOrders)
            {
                var order = new ForeignOrder();
                order.Header = item;
                Orders.Add(order);
            }
        }
        /// <summary>
        /// Loads the headers matching the filters, then, as the flags ask, each order's lines and its
        /// buyer and recipient with their delivery addresses.
        /// </summary>
        public void Load(List<AdvFilter> filters , bool Position , bool Contractor)
        {
            Load_Header(filters);
            foreach (var order in Orders)
            {
                if (Position)
                    order.Positions = DAL_OrderDocumentPosition.GetData_ByDocumentId(order.Header.Id).Object;
                if (Contractor)
                {
                    // A fresh model before each party, so buyer and recipient are not the same object.
                    CurrentContractor.Model_CurrentContractor = new Contractors.Model.CurrentContractor();
                    CurrentContractor.LoadData(order.Header.BuyerId);
                    CurrentContractor.LoadDelivery(order.Header.BuyerAddress);
                    order.Buyer = CurrentContractor.Model_CurrentContractor;
                    // The delivery address comes from the model that LoadDelivery filled just
                    // before, so it must follow LoadDelivery.
                    order.BuyerDelivery = order.Buyer.AdressDelivery;

                    CurrentContractor.Model_CurrentContractor = new Contractors.Model.CurrentContractor();
                    CurrentContractor.LoadData(order.Header.RecipientId);
                    CurrentContractor.LoadDelivery(order.Header.RecipientAddress);
                    order.Reciver = CurrentContractor.Model_CurrentContractor;
                    order.ReciverDelivery = order.Reciver.AdressDelivery;
                }
            }
        }


    }

}
