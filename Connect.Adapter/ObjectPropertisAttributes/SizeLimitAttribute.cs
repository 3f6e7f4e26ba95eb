/*
 * Gives a property or field an integer size limit. Value is nullable, but the only constructor
 * always sets it.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class SizeLimitAttribute : System.Attribute
    {
        public SizeLimitAttribute(int Value)
        {
            this.Value = Value;
        }

        public System.Nullable<int> Value { get; }
    }
}
