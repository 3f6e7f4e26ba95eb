/*
 * Flattens a DimDefinitionsAssign into the values used to read and write an extended field: column
 * names, symbol, title, CLR type, dictionary flag and a SqlDbType each for the key column and the
 * value column. Only the ref constructor copies values; the parameterless one leaves every
 * property at its default beside an empty definition.
 */
using Connect.Adapter.Extensions.SharedExtensions;
using System;
using System.Data;

namespace DordeTec.Lorvomex.Common.Model
{
    /// <summary>
    /// Definition klasa
    /// </summary>
    public class ExtendedFieldsDefinition
    {
        /// <summary>
        /// Default Construktor
        /// </summary>
        public ExtendedFieldsDefinition()
        {
            // On a new instance Definition is still null, so this always assigns a fresh empty
            // DimDefinitionsAssign.
            this.Definition = this.Definition ?? new DimDefinitionsAssign();
        }





        /// <param name="Definition"></param>
        public ExtendedFieldsDefinition(ref DimDefinitionsAssign Definition)
        {
            // A null argument is replaced by an empty definition whose DimCLRType is null, so the
            // types fall back to int and string.
            this.Definition = Definition ?? new DimDefinitionsAssign();

            this.DictionaryId = this.Definition.ElementKindId;
            // The flag set here is overwritten by Definition.IsDictionary below, which applies the
            // same positive-id test, so the result does not change.
            if (this.DictionaryId.HasValue && this.DictionaryId.Value > 0)
            {
                this.IsDictionary = true;
            }
            this.ColumnName = this.Definition.DimColumn;
            this.DictionaryId = this.Definition.ElementKindId;
            this.ExtendedName = this.Definition.DimSymbol;
            this.ExtendedTitle = this.Definition.DimName;
            this.ObjectType = this.Definition.r_CLRType;
            this.ColumnNameValue = this.Definition.DimValColumn;
            this.IsDictionary = this.Definition.IsDictionary;
            // Both SQL types come from the GetTypeByDataColumn extension; with a blank DimCLRType
            // the key column maps from int and the value column from string.
            this.sqlTypeName = this.Definition.r_CLRType.GetTypeByDataColumn();
            this.sqlTypeNameValue = this.Definition.r_CLRTypeValue.GetTypeByDataColumn();
        }


        #region Field
        /// <summary>
        /// Wskazówka do definicji w tabeli cIdentityOptionsDef w przypadku gdy jest to słownik
        /// </summary>
        public DimDefinitionsAssign Definition { get; private set; }

        /// <summary>
        /// Definition.Guid.Value()
        /// </summary>
        public Guid DefinitionGuid { get { return Definition.Guid.HasValue ? Definition.Guid.Value : System.Guid.Empty; } }




        /// <summary>
        /// ID definicji
        /// </summary>
        public int? DictionaryId { get; set; }


        /// <summary>
        /// typCLR
        /// </summary>
        public Type ObjectType { get; set; }

        public string ColumnName { get;  set; }

        /// <summary>
        /// Column read from DimValColumn, paired with sqlTypeNameValue as its type.
        /// </summary>
        public string ColumnNameValue { get;  set; }


        public string ExtendedName { get; set; }


        public string ExtendedTitle { get; set; }

        public bool IsDictionary { get; set; }

        /// <summary>
        /// SQL type of the ColumnName column, taken from r_CLRType.
        /// </summary>
        public SqlDbType  sqlTypeName { get; set; }

        public SqlDbType sqlTypeNameValue { get; set; }
        #endregion
    }
}
