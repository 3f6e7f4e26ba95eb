/*
 * A plain record for one delivery address row, with numeric id fields, string address parts and a
 * country id, code and name. The names keep their mixed lower-case forms, which any mapping by
 * name must match exactly.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorAdressDelivery
    {
        public int id { get; set; }
        public short flag { get; set; }
        public short typkh { get; set; }
        public int idkh { get; set; }
        public string nip { get; set; }
        public string nazwa { get; set; }
        public string miejscowosc { get; set; }
        public string kodpocz { get; set; }
        public string ulica { get; set; }
        public string dom { get; set; }
        public string lokal { get; set; }
        public int idKraju { get; set; }
        public string nazwaAdr { get; set; }
        public string KodKraju { get; set; }
        public string NazwaKraju { get; set; }
    }
}
