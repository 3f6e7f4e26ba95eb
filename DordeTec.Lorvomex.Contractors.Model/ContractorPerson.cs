/*
 * A plain record for one person: names, birth date, identifiers, note, consent flags and
 * anonymization flags, plus Guids pointing at contact, banking and main-element data. BirthDate
 * and st_last_modified are non-nullable DateTime, so an unset value reads as DateTime.MinValue
 * rather than null.
 */
using System;

namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorPerson
    {
        public int Id { get; set; }
        public string Firstname { get; set; }
        public string SecondName { get; set; }
        public string Surname { get; set; }
        public System.DateTime BirthDate { get; set; }
        public System.Guid Guid{ get; set; }
        /// <summary>
        /// StringIdent and the two DualStringIdent fields are separate strings, with no format
        /// checks here.
        /// </summary>
        public string StringIdent{ get; set; }
        public string DualStringIdent1 { get; set; }
        public string DualStringIdent2 { get; set; }
        public string Note { get; set; }
        public System.Guid ContactGuid { get; set; }
        public System.Guid BankingInfoGuid { get; set; } 
        public string DataSourceName { get; set; } 
        public string DataSourceAddress { get; set; } 
        public bool DataProcessingAgree { get; set; } 
        public bool DataMarketingProcessingAgree { get; set; } 
        public System.Guid MainElement { get; set; } 
        public bool ExcludedFromAnonymization { get; set; } 
        public bool Anonymized { get; set; } 
        public System.DateTime st_last_modified { get; set; } 

    }
}
