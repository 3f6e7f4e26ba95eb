/*
 * Gives a property or field its SQL column name, stored exactly as passed, null included. It may
 * be repeated and is not inherited.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class SqlNameColumnAttribute : System.Attribute
    {
        public SqlNameColumnAttribute(string Value)
        {
            this.Value = Value;
        }

        /// <summary>
        /// Contains a text value.
        /// </summary>
        public string Value { get; private set; }
    }
}
