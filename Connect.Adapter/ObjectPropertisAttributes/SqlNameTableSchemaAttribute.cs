/*
 * Gives a class its table's SQL schema name, stored as passed. It may appear several times on one
 * class, and subclasses do not inherit it.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class SqlNameTableSchemaAttribute : System.Attribute
    {
        public SqlNameTableSchemaAttribute(string Value)
        {
            this.Value = Value;
        }

        /// <summary>
        /// Contains a text value.
        /// </summary>
        public string Value { get; private set; }
    }
}
