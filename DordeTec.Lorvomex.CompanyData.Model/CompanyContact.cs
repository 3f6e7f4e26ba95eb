namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: CompanyContact
    /// <summary>
    /// IT contact entry (SSCommon.STTeleItContacts), one per list item in Company and single in
    /// CompanyCurrent.
    /// </summary>
    public class CompanyContact {
        public int Id { get; set; }
        public System.Guid Guid { get; set; }
        public System.Guid ContactGuid { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
    #endregion
}
