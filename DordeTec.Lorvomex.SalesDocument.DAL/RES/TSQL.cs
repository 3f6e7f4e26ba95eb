/*
 * Exposes the two stored SQL query texts, one read by the header reader and one by the position
 * reader.
 */
namespace DordeTec.Lorvomex.SalesDocument.DAL.RES
{
    public static class TSQL
    {
        public static string SalesDocumentHeader
        {
            get => Properties.Resources.SalesDocumentHeader;
        }

        public static string SalesDocumentPosition
        {
            get => Properties.Resources.SalesDocumentPosition;
        }
    }
}
