/*
 * Exposes one fixed label string through a read-only static property.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public static class PostContactsypes
    {

        public static string DefaultContact => "domyślny adres IT";

    }
}
