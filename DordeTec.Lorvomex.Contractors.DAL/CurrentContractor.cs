/*
 * Assembles one contractor's data into a Model.CurrentContractor: the header first, then any of
 * post offices, additional contacts, delivery addresses, contact, main contact and bank accounts
 * that the caller asks for. Each constructor settles a ContextApp and connection, then InitSite
 * creates the per-table helpers that share that context. LoadData reads the header by id, and each
 * optional section is keyed on the header's ContactGuid or ContractorId, so the header lookup has
 * to come first. LoadDelivery separately replaces the delivery data with a single address.
 */
using static Connect.Adapter.SQL.GlobalSettings.ConnectionRepository;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class CurrentContractor
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        private List<Common.Model.ExtendedFieldsDefinition> ExtendContractor { get; set; }
        /// <summary>
        /// Use this constructor when using the default connection from Connect.Adapter.SQL.GlobalSettings.ConnectionRepository
        /// </summary>
        /// <param name="ContextApp"></param>
        /// <param name="ExtendContractor"></param>
        public CurrentContractor(Helper.ContextApp ContextApp, List<Common.Model.ExtendedFieldsDefinition> ExtendContractor)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
            this.ExtendContractor = ExtendContractor;

            InitSite();
        }

        /// <summary>
        /// Use this constructor when passing connection directly to this class.        
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="ExtendContractor"></param>
        public CurrentContractor(SqlConnection connection, List<Common.Model.ExtendedFieldsDefinition> ExtendContractor)
        {
            // A bare connection is wrapped in a ContextApp named "Default" so helpers that take a
            // ContextApp use this same connection.
            this.ContextApp = new Helper.ContextApp(new ConElement() { ContextName = "Default", ApplicationName = "DordeTec.Lorvomex", SqlConnection = connection });
            this.connection = connection;
            this.ExtendContractor = ExtendContractor;

            InitSite();
        }

        public CurrentContractor()
        {
            connection = new SqlConnection();
            // Sets up a connection with no connection string, an empty extended-field list and a
            // matching default context.
            this.ContextApp = new Helper.ContextApp(new ConElement() { ContextName = "Default", ApplicationName = "DordeTec.Lorvomex", SqlConnection = connection });
            ExtendContractor = new List<Common.Model.ExtendedFieldsDefinition>();

            InitSite();

        }

        /// <summary>
        /// Holds the id passed to the most recent LoadData call.
        /// </summary>
        public int ContractorId { get; private set; }

        private void InitSite()
        {
            // This header helper is a local variable and is not stored in Data_Header, so
            // Data_Header stays null until LoadData creates it.
            var header = new ContractorHeader(this.ContextApp, null);
            header.SetExtendedFieldList(ExtendContractor);
            Data_Contact = new ContractorContact(ContextApp);
            Data_PostOffice = new ContractorPostOffice(ContextApp);
            Data_AdressDelivery = new ContractorAdressDeliverys(ContextApp);
            Data_AdditionalContact = new ContractorAdditionalContact(ContextApp);
            Data_DefaultMain = new ContractorMainContact(ContextApp);
            Data_BankAccount = new ContractorBankAccount(ContextApp);
            Model_CurrentContractor = new Model.CurrentContractor();
        }

        private ContractorHeader Data_Header { get; set; }
        private ContractorContact Data_Contact { get; set; }
        private ContractorPostOffice Data_PostOffice { get; set; }
        private ContractorAdressDeliverys Data_AdressDelivery { get; set; }
        private ContractorAdditionalContact Data_AdditionalContact { get; set; }
        private ContractorMainContact Data_DefaultMain { get; set; }
        private ContractorBankAccount Data_BankAccount { get; set; }

        public Model.CurrentContractor Model_CurrentContractor { get; set; }

        ////////////////////
        //Except of AccountList, every of the return values can be null, 

        public void LoadDelivery(int DeliveryId)
        {
            ResultSet<Model.ContractorAdressDelivery> read = Data_AdressDelivery.GetList_ByAdressDeliveryId(DeliveryId);

            // Both delivery fields are reset first, so data from an earlier load is always
            // replaced.
            Model_CurrentContractor.AdressDeliverys = new List<Model.ContractorAdressDelivery>(); ;
            Model_CurrentContractor.AdressDelivery = new Model.ContractorAdressDelivery();
            // An id of 0 is treated as not found, leaving an empty list and an empty address
            // model.
            if (read.Object.id != 0)
            {
                Model_CurrentContractor.AdressDeliverys.Add(read.Object);
                Model_CurrentContractor.AdressDelivery = read.Object;
            }

        }

        /// <summary>
        /// All section flags default to false, so LoadData(5) loads only the header of contractor
        /// 5.
        /// </summary>
        public void LoadData(int ContractorId, bool PostOffice = false, bool AdditionalContact = false, bool AdressDelivery = false, bool Contact = false, bool ContactMain = false, bool BankAccount = false)
        {
            this.ContractorId = ContractorId;
            List<AdvFilter> filter = new List<AdvFilter>();
            filter.Add(new AdvFilter { ColumnName = "ContractorId", ColumnNameParameter = "@ContractorId", DataTypeTsql = System.Data.SqlDbType.Int, Expression = " = ", Value = ContractorId });

            // Existing model and helpers are reused across calls, so sections whose flag is false
            // keep the values from an earlier load.
            Model_CurrentContractor = Model_CurrentContractor ?? new Model.CurrentContractor();

            Data_Header = Data_Header ?? new ContractorHeader(ContextApp, ExtendContractor); ;
            Data_PostOffice = Data_PostOffice ?? new ContractorPostOffice(ContextApp);
            Data_AdditionalContact = Data_AdditionalContact ?? new ContractorAdditionalContact(ContextApp);
            Data_AdressDelivery = Data_AdressDelivery ?? new ContractorAdressDeliverys(ContextApp);
            Data_Contact = Data_Contact ?? new ContractorContact(ContextApp);
            Data_DefaultMain = Data_DefaultMain ?? new ContractorMainContact(ContextApp);
            Data_BankAccount = Data_BankAccount ?? new ContractorBankAccount(ContextApp);

            // Every optional section below reads ContactGuid or ContractorId from this header.
            Model_CurrentContractor.Header = Data_Header.Get_byId(ContractorId).Object;

            if (PostOffice)
            {
                var postOffices = Data_PostOffice.GetList_ByContactGuid(Model_CurrentContractor.Header.ContactGuid);
                // Entries are picked by AddressName, correspondence versus default; a missing
                // entry becomes an empty model instead of null.
                Model_CurrentContractor.PostOffice = postOffices.Object.FirstOrDefault(w => w.AddressName == Model.PostOfficeTypes.CorrespondenceAddress) ?? new Model.ContractorPostOffice();
                Model_CurrentContractor.MainPostOffice = postOffices.Object.FirstOrDefault(w => w.AddressName == Model.PostOfficeTypes.DefaultAddress) ?? new Model.ContractorPostOffice();
            }

            if (AdditionalContact)
            {
                // Uses the header's ContractorId, not the method argument.
                var data = Data_AdditionalContact.GetData(Model_CurrentContractor.Header.ContractorId);
                Model_CurrentContractor.AdditionalContacts = data.Object;
            }

            if (AdressDelivery)
            {
                var data = Data_AdressDelivery.GetList_ByContractorId(Model_CurrentContractor.Header.ContractorId);
                Model_CurrentContractor.AdressDeliverys = data.Object;
            }

            if (Contact)
            {
                var data = Data_Contact.GetData_ByContactGuid(Model_CurrentContractor.Header.ContactGuid);
                // Only the entry named as the default contact is kept; when none exists, an empty
                // model is stored.
                Model_CurrentContractor.Contacts = data.Object.FirstOrDefault(w => w.Name == Model.PostContactsypes.DefaultContact) ?? new Model.ContractorContact();
            }

            if (ContactMain)
            {
                var data = Data_DefaultMain.GetData(Model_CurrentContractor.Header);
                Model_CurrentContractor.contactMain = data.Object;
            }

            if (BankAccount)
            {
                // Returns all accounts of the contractor, not only the default one, and an empty
                // list when ContractorId is zero or negative.
                var data = Data_BankAccount.GetData(Model_CurrentContractor.Header);
                Model_CurrentContractor.BankAccounts = data.Object;
            }
        }
    }
}
