/*
 * Pairs a type string with one ContractorPostOffice address.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorPostOfficeType
    {
            string Type { get; set; }
            ContractorPostOffice PostOffice { get; set; }
        

    }
}
