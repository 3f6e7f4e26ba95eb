using System;

namespace DordeTec.Lorvomex.Common.Model
{
    /// <summary>
    /// Wartość powiązana z definicją
    /// </summary>
    public class ExtendedField
    {
        /// <summary>
        /// Default Construktor
        /// </summary>
        public ExtendedField()
        {
            // Always makes a fresh empty definition, as Definition is unset at this point.
            this.Definition = this.Definition ?? new ExtendedFieldsDefinition();
        }

        /// <param name="Definition"></param>
        public ExtendedField(ref ExtendedFieldsDefinition Definition)
        {
            // A null argument yields an empty definition, so Definition is never null after
            // construction.
            this.Definition = Definition ?? new ExtendedFieldsDefinition();
        }



        #region Field
        /// <summary>
        /// Wskazówka do definicji w tabeli cIdentityOptionsDef w przypadku gdy jest to słownik
        /// </summary>
        public ExtendedFieldsDefinition Definition { get; private set; }

        /// <summary>
        /// id wiazane z csElements
        /// </summary>
        public int? ElementId { get; set; }

        /// <summary>
        /// wartość rozszerzena
        /// string  StringValue
        /// </summary>
        public Object Value { get; set; }


        /// <summary>
        /// wartość rozszerzena
        /// </summary>
        public string StringValue { get; set; }

        #endregion

    }
}
