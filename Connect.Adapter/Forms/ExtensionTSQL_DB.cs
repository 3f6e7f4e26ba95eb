/*
 * Serializable pair of strings that holds one extended property's name and value.
 */
namespace Connect.Adapter.Forms
{
    [System.Serializable]
    public class ExtensionTSQL_DB
    {
        public string ExtendedPropertisName { get; set; }

        public string ExtendedPropertisValue { get; set; }
    }
}
