/*
 * Exposes the header and position query texts that are stored as project resources.
 */
namespace DordeTec.Lorvomex.ForeignOrders.DAL.Res
{
    public static class TSQL
    {
        public static string ForeignOrderHeader { get => Properties.Resources.ForeignOrderHeader; }
        public static string ForeignOrderPosition { get => Properties.Resources.ForeignOrderPosition; }
    }
}
