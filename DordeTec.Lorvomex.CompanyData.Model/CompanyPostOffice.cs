/*
 * Holds one postal address as string parts plus Guid references, all plain settable properties
 * whose strings are null until assigned.
 */
namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: CompanyPostOffice
    public class CompanyPostOffice {
        public int Id { get; set; }
        public string AddressName { get; set; }
        public System.Guid Guid { get; set; }
        public string Street { get; set; }
        public string Commune { get; set; }
        public string District { get; set; }
        public string Place { get; set; }
        public string PostCode { get; set; }
        public string PostOffice { get; set; }
        public string ApartmentNo { get; set; }
        public string HouseNo { get; set; }
        public System.Guid ContactGuid { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Country is free text while CountryElementGuid is a separate Guid; the code keeps no link
        /// between the two, so they can disagree.
        /// </summary>
        public System.Guid CountryElementGuid { get; set; }
        public string PostOfficeBox { get; set; }
    }
    #endregion Class: CompanyPostOffice

}
