/*
 * Joins a classification's fields with one dimension definition: symbol, name, CLR type name,
 * active and visible flags, dictionary kind and the key and value column names.
 * ExtendedFieldsDefinition copies these and reads the resolved types from r_CLRType and
 * r_CLRTypeValue.
 */
using System;

namespace DordeTec.Lorvomex.Common.Model
{
    public class DimDefinitionsAssign
    {


        public int ClasId { get;  set; }

        public Guid ClasGuid { get;  set; }

        public int ClasClasificationsDefId { get;  set; }

        public string ClasTypeName { get;  set; }

        public string ClasTableName { get;  set; }
        public string ClasTableNamePrefix { get; set; }





        public  string DimSymbol { get;  set; }


        public string DimName { get;  set; }


        public Guid DimGuid { get;  set; }


        public Guid? Guid { get;  set; }


        public Guid? ElementKindGuid { get;  set; }



        public int? ElementKindId { get;  set; }



        public  string DimCLRType { get;  set; }



        public  bool DimActive { get;  set; }



        public  bool DimVisible { get;  set; }


        public Type r_CLRType
        {
            get
            {
                // A blank DimCLRType falls back to int here but to string in r_CLRTypeValue; a
                // name that does not resolve returns null because throwOnError is false.
                if (string.IsNullOrWhiteSpace(this.DimCLRType))
                    return typeof(int);
                else
                    return Type.GetType(this.DimCLRType,false);
                  
            }
        }


        public Type r_CLRTypeValue
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.DimCLRType))
                    return typeof(string);
                else
                    return Type.GetType(this.DimCLRType,false);
            }
        }



        /// <summary>
        /// True only when ElementKindId is set and positive; null, 0 or a negative id counts as not
        /// a dictionary.
        /// </summary>
        public bool IsDictionary { get { return ElementKindId.HasValue && ElementKindId.Value > 0 ? true : false; } }


        public string DimColumn { get;  set; }


        public string DimValColumn { get;  set; }




    }
}
