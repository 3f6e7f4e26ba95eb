/*
 * Gives a class its SQL table name, stored as passed. It may appear several times on one class,
 * and subclasses do not inherit it.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class SqlNameTableAttribute : System.Attribute
    {
        public SqlNameTableAttribute(string Value)
        {
            this.Value = Value;
        }

        /// <summary>
        /// Contains a text value.
        /// </summary>
        public string Value { get; private set; }
    }
}
