/*
 * Collects SqlParameter objects in a dictionary keyed by parameter name, and hands them out as an
 * array or merges them into a SqlCommand. A value can be added as a ready parameter, with an
 * explicit or named SqlDbType, with a type obtained through ObjectAttributesExtension, or from a
 * list of AdvFilter items whose names may get numeric suffixes. The logic sits in protected
 * virtual members, and the explicit IParameters members forward to them. Dispose drops the
 * dictionary, so any later call fails.
 */
using Connect.Adapter.Extensions.DataColumnExtension;
using Connect.Adapter.Extensions.ObjectAttributesExtension;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Connect.Adapter.SQL
{
    public class Parameters : IParameters, IDisposable
    {
        public IParameters GetInterface ()
        {
            return this;
        }




        #region Local And Protected Members | Namespace abstract atributes and methods.

        /// <summary>
        /// Dictionary.Add throws on a duplicate parameter name, so each name can be added only once
        /// until it is removed or the store is cleared.
        /// </summary>
        protected virtual void Add(SqlParameter value)
        {
            LocalDictionary.Add(value.ParameterName, value);
        }

        public System.Data.SqlDbType GetSqlDbType (string DbType)
        {
            // Parsing ignores case, so "nvarchar" gives SqlDbType.NVarChar, and an unknown name
            // throws.
            return (System.Data.SqlDbType)Enum.Parse(typeof(System.Data.SqlDbType), DbType, true);
        }

        public string GetSqlDbTypeName(System.Data.SqlDbType DbType)
        {
            // Returns null for a value that is not defined in SqlDbType.
            return Enum.GetName(typeof(System.Data.SqlDbType), DbType);
        }


        protected virtual void Add(string ParameterName, System.Data.SqlDbType DbType, object Value)
        {
            SqlParameter parameter = new SqlParameter();

            parameter.ParameterName = ParameterName;
            parameter.SqlDbType = DbType;
            parameter.Value = Value.GetDBValue<object>();

            LocalDictionary.Add(ParameterName, parameter);
        }

        protected virtual void Add(string ParameterName, object Value)
        {

            // The type and the length limit both come from ObjectAttributesExtension, applied to
            // the value itself.
            SqlDbType dbType = ObjectAttributesExtension.GetAttribute_SqlTypeAttribute(Value);

            int? stringLenght = ObjectAttributesExtension.GetAttribute_LenghString(Value);

            // Only a limit above 0 triggers cutting, so with a limit of 5 "abcdefg" becomes
            // "abcde", and a null or 0 limit leaves the value unchanged.
            if (HasMaxLength(stringLenght))
            {
                try
                {
                    // Longer strings are cut to the limit. A non-string value throws the cast
                    // error, which is swallowed.
                    if (((String)Value).Length > (Int32)stringLenght) { Value = ((String)Value).Substring(0, (Int32)stringLenght); }
                }
                catch (Exception)
                {

                }
            }
            this.Add(ParameterName, dbType, Value);
        }



        private bool HasMaxLength (int? stringLenght)
        {
            if (stringLenght.HasValue && stringLenght > 0)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// The type name goes through GetSqlDbType, so unknown names throw before anything is
        /// stored.
        /// </summary>
        protected virtual void Add(string ParameterName, string DbType, object Value)
        {
            this.Add(ParameterName, GetSqlDbType(DbType), Value);
        }
        

        protected virtual void Remove(string ParameterName)
        {
            LocalDictionary.Remove(ParameterName);
        }


        /// <summary>
        /// Each index is written exactly once, so the parallel fill does not race; Get overwrites
        /// every slot afterwards, and a size of 0 gives an empty array.
        /// </summary>
        protected virtual SqlParameter[] GetArray(int size)
        {
            SqlParameter[] Value = new SqlParameter[size];

            System.Threading.Tasks.Parallel.For( 0, size, index => 
            {
                Value[index] = new SqlParameter();
            });

            return Value;
        }




        protected virtual Dictionary<string, SqlParameter> LocalDictionary { get; set; }




        /// <summary>
        /// Parallel.ForEach passes each entry's position in the enumeration, so every entry lands
        /// in its own slot and the array follows the dictionary's enumeration order. The elements
        /// are the stored SqlParameter objects themselves.
        /// </summary>
        protected virtual SqlParameter[] Get()
        {
            SqlParameter[] Value = this.GetArray(this.LocalDictionary.Count);

            System.Threading.Tasks.Parallel.ForEach(LocalDictionary, (KValue, state, index) =>
            {
                Value[index] = KValue.Value;
            });

            return Value;
        }


        /// <summary>
        /// An empty store leaves the command unchanged; otherwise the stored objects themselves
        /// join the command's collection.
        /// </summary>
        protected virtual SqlCommand MergeCommand (SqlCommand command)
        {
            SqlParameter[] parameterCollection = Get();

            if(parameterCollection.Length > 0)
            {
                command.Parameters.AddRange(parameterCollection);
            }
            

            return command;
        }




        protected virtual void Clear ()
        {
            LocalDictionary.Clear();
        }


        protected virtual int Count
        {            
            get { return LocalDictionary.Count; }
        }
        #endregion




        #region Contructor
        public Parameters ()
        {
            LocalDictionary = new Dictionary<string, SqlParameter>();
        }
        #endregion




        #region Namespace InterFace Methods.

        void IParameters.Add(SqlParameter value)
        {
            this.Add(value);
        }
        void IParameters.Add(string ParameterName, System.Data.SqlDbType DbType, object Value)
        {
            this.Add(ParameterName, DbType, Value);
        }
        /// <summary>
        /// The parameter name and type come from the column through the DataColumnExtension
        /// methods.
        /// </summary>
        void IParameters.Add(DataColumn colDataColumn, object Value)
        {
            this.Add(colDataColumn.GetSqlParamPrefix(), colDataColumn.GetSqlType(), Value);
        }
        void IParameters.Add(List<AdvFilter> filter, bool Iteration)
        {
            this.Add(filter, Iteration);
        }

        void IParameters.Remove(string ParameterName)
        {
            this.Remove(ParameterName);
        }
        void IParameters.Add(string ParameterName, object Value)
        {
            this.Add(ParameterName, Value);
        }
        SqlParameter[] IParameters.Get()
        {
            return this.Get();
        }
        SqlCommand IParameters.MergeCommand(SqlCommand command)
        {
            return this.MergeCommand(command);
        }
        void IParameters.Clear()
        {
            this.Clear();
        }
        int IParameters.Count()
        {
            return this.Count;
        }

        /// <summary>
        /// With Iteration set, filters A, B and C where B has a custom value add A1 and C3, because
        /// B is skipped but still uses index 2. An item marked IsParameterValue gets no suffix and
        /// uses no index. Without Iteration, the names carry no suffix, so two filters on the same
        /// column throw on the duplicate key. Items with a DataTypeTsql use that type name; the
        /// others use the attribute-based overload.
        /// </summary>
        private void Add(List<AdvFilter> filter, bool Iteration)
        {
            int index = 1;
            foreach (AdvFilter item in filter)
            {
                // Items with a custom value are skipped, but they still use up an index, so the
                // suffixes match the numbers GetWhere_AdvFilter(true) writes into the text.
                string suffix = Iteration && !item.IsParameterValue ? index.ToString() : "";
                if (!item.HasCustomOnValue)
                {
                    if (!item.DataTypeTsql_HasValue)
                    {
                        this.Add(item.ColumnNameParameter + suffix, item.Value);
                    }
                    else
                    {
                        this.Add(item.ColumnNameParameter + suffix, item.DataTypeTsql,  item.Value);
                    }
                }                
                if (!item.IsParameterValue) index++;
            }
        }
        #endregion





        #region Dispose IDisposable and Private Members.

        private bool disposedValue = false;

        /// <summary>
        /// Only Dispose(true) clears the dictionary reference, after which Add, Get, Count and
        /// Clear throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    LocalDictionary = null;
                }
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
