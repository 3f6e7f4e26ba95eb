/*
 * Holds one record of names, string codes, a date range, person fields and a list of extended
 * fields, all as plain settable properties.
 */
namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: CompanyData
    public class CompanyData {
        public int Id { get; set; }
        public System.Guid Guid { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public System.Guid ContactGuid { get; set; }
        public System.Guid BankingInfoGuid { get; set; }
        public string PESEL { get; set; }
        public string REGON { get; set; }
        public string NIP { get; set; }
        public string NIP_UE { get; set; }
        public bool Vies { get; set; }
        /// <summary>
        /// BeginDate, EndDate and PersonBirthDate are non-nullable, so unset ones read as
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime BeginDate { get; set; }
        public System.DateTime EndDate { get; set; }
        public string BDO { get; set; }
        public string KRS { get; set; }
        /// <summary>
        /// A byte, so any value from 0 to 255 fits; no meanings for its values are defined here.
        /// </summary>
        public byte CompanyPersonKind { get; set; }
        public string PersonFirstName { get; set; }
        public string PersonSurname { get; set; }
        public System.DateTime PersonBirthDate { get; set; }
        public string ArchCompanyId { get; set; }
        /// <summary>
        /// Null until assigned, since the property has no initializer.
        /// </summary>
        public System.Collections.Generic.List<DordeTec.Lorvomex.Common.Model.ExtendedField> ExtendedFields { get; set; }
    }
    #endregion Class: CompanyData

}
