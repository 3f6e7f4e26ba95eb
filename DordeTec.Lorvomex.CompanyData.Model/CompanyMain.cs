/*
 * Holds only an int id and a Guid, with id named in lowercase.
 */
namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: CompanyMain
    public class CompanyMain {
        public int id { get; set; }
        public System.Guid Guid { get; set; }
    }
    #endregion Class: CompanyMain

}
