/*
 * A plain record for one postal address: street, house and apartment numbers, place, post code,
 * post office, box, commune, district, province and country. Country is text with
 * CountryElementGuid beside it, and ContactGuid links the address to a contact.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorPostOffice
    {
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
        public System.Guid CountryElementGuid { get; set; }
        public string PostOfficeBox { get; set; }

    }
}
