/*
 * Plain data record for one warehouse: its id, code, name and disabled flag.
 */
namespace DordeTec.Lorvomex.WareHause.Model
{
    public class WareHause
    {
        public int WareHauseId { get; set; }
        public string WareHause_Code { get; set; }
        public bool WareHause_IsDisabled { get; set; }

        public string WareHause_Name { get; set; }
    }
}
