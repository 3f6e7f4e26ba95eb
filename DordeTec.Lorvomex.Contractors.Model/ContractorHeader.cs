/*
 * Holds a contractor's identity and settings: names, the NIP, PESEL, REGON and NIP_UE numbers, a
 * credit limit, status flags, linking Guids and marker codes. It has no constructor, so
 * ExtendedFields stays null until assigned. Contractor and CurrentContractor each create one of
 * these as their Header.
 */
using System.Collections.Generic;
using DordeTec.Lorvomex.Common.Model;

namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorHeader
    {
        public int ContractorPosition { get; set; }
        public int ContractorId { get; set; }
        public System.Guid ContractorGuid { get; set; }
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public short NaturalPerson { get; set; }
        public string NIP { get; set; }
        public string PESEL { get; set; }
        public string REGON { get; set; }
        public string NIP_UE { get; set; }
        public string Note { get; set; }
        public System.Guid ContactGuid { get; set; }
        public System.Guid BankingInfoGuid { get; set; }
        public bool LimitFlag { get; set; }
        /// <summary>
        /// LimitAmount is a double and LimitCurrency free text, and nothing here ties either of
        /// them to LimitFlag.
        /// </summary>
        public double LimitAmount { get; set; }
        public string LimitCurrency { get; set; }
        public bool VIES { get; set; }

        public bool Negotiation { get; set; }
        public bool VATPayerActive { get; set; }
        public bool LinkedUnit { get; set; }
        /// <summary>
        /// ContractorId, ContractorGuid, MainElement, MainPerson and ContactGuid reappear in
        /// IdentContractorHeader, which carries only those five.
        /// </summary>
        public System.Guid MainElement { get; set; }
        public System.Guid MainPerson { get; set; }
        public string ZnacznikFk_Code { get; set; }
        public int ZnacznikFk_Id { get; set; }
        public int HmZnacznikKh_Id { get; set; }
        public string HmZnacznikKh_Code { get; set; }
        public string HmZnacznikKh_Name { get; set; }
        public bool IsActive { get; set; }

        public List<ExtendedField> ExtendedFields { get; set; }

    }
}
