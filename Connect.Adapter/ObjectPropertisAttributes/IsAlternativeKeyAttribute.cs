/*
 * Marks a property or field with a boolean alternative-key flag fixed at construction. It is
 * repeatable and not inherited.
 */
namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class IsAlternativeKeyAttribute : System.Attribute
    {
        public IsAlternativeKeyAttribute(bool Value)
        {
            this.Value = Value;
        }

        public bool Value { get; private set; }
    }
}
