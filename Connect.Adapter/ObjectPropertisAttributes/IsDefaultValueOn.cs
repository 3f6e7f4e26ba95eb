/*
 * Attribute that tags a property or field with the operation it applies to, insert or update, plus
 * an optional default value string.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class IsDefaultValueOn : System.Attribute
    {
        /// <summary>
        /// This overload leaves DefaultValue null, unlike IsIO, which sets it to an empty string.
        /// </summary>
        public IsDefaultValueOn(IsDefaultValueOn.IO Value)
        {
            this.Value = Value;
        }

        public IsDefaultValueOn(IsDefaultValueOn.IO Value, string DefaultValue)
        {
            this.Value = Value;
            this.DefaultValue = DefaultValue;
        }

        public string DefaultValue { get; set; }

        public enum IO
        {
            Insert = 0,
            Update = 1
        }

        public IO Value { get; }
    }
}
