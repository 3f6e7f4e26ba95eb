/*
 * Attribute holding either a forced CLR type or a Parent flag. Each constructor sets one and
 * leaves the other at its default.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    public class SqlForcDataType : System.Attribute
    {
        public SqlForcDataType(System.Type Value)
        {
            this.Value = Value;
        }
        public SqlForcDataType(bool Parent)
        {
            this.Parent = Parent;

        }

        public bool Parent { get; }

        public System.Type Value { get; private set; }

    }
}
