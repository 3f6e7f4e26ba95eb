namespace DordeTec.Lorvomex.Contractors.Model
{
    /// <summary>
    /// One contact (SSCommon.STContacts) with the Guids of its main postal address and main IT
    /// contact.
    /// </summary>
    public class ContractorMainContact
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public System.Guid Guid { get; set; }
        public System.Guid MainPostOfficeAddress { get; set; }
        public System.Guid MainTeleITContact { get; set; }
    }
}
