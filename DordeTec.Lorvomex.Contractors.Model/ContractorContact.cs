namespace DordeTec.Lorvomex.Contractors.Model
{
    /// <summary>
    /// One IT contact (SSCommon.STTeleItContacts). Name holds a label such as those in
    /// PostContactsypes.
    /// </summary>
    public class ContractorContact
    {
        public int Id { get; set; }
        public System.Guid Guid { get; set; }
        public System.Guid ContactGuid { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
