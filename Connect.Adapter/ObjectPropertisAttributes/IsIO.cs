/*
 * Attribute that tags a property or field as taking part in insert, update or both, with an
 * optional default value string.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class IsIO : System.Attribute
    {
        /// <summary>
        /// DefaultValue becomes an empty string here rather than staying null.
        /// </summary>
        public IsIO(IsIO.IO Value)
        {
            this.Value = Value;
            this.DefaultValue = "";
        }

        public IsIO(IsIO.IO Value, string DefaultValue)
        {
            this.Value = Value;
            this.DefaultValue = DefaultValue;
        }

        public string DefaultValue { get; set; }

        public enum IO
        {
            Both = 0,
            Insert = 1,
            Update = 2
        }

        public IO Value { get; }
    }
}
