/*
 * Carries only the id and Guids that identify a contractor, the same-named fields as
 * ContractorHeader without its data.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public class IdentContractorHeader
    {
        public int ContractorId { get; set; }
        public System.Guid ContractorGuid { get; set; }
        public System.Guid MainElement { get; set; }
        public System.Guid MainPerson { get; set; }
        public System.Guid ContactGuid { get; set; }
    }
}
