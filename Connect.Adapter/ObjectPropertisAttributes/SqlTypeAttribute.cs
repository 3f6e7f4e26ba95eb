/*
 * Attribute holding one SqlDbType fixed at construction. Without AttributeUsage, the default usage
 * rules apply.
 */
using System.Data;
namespace Connect.Adapter.ObjectPropertisAttributes
{
    public class SqlTypeAttribute : System.Attribute
    {
        public SqlTypeAttribute(SqlDbType Value)
        {
            this.Value = Value;
        }

        public SqlDbType Value { get; }
    }
}
