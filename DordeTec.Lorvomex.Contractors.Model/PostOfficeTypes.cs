/*
 * Exposes two fixed address-type label strings as read-only static properties.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public static class PostOfficeTypes
    {
        public static string CorrespondenceAddress => "adres korespondencyjny";
        public static string DefaultAddress => "adres domyślny";
    }
}
