/*
 * Attribute whose settable properties carry per-column mapping settings: identity, new-id and
 * primary-key flags, default values for insert, update or both, a sequential flag, the SQL column
 * name and type, and a forced CLR type. It may be applied to any target, several times, and is not
 * inherited.
 */
using System.Data;

namespace Connect.Adapter.ObjectPropertisAttributes
{
    [System.AttributeUsage(System.AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public class DataColumn : System.Attribute
    {

        public bool DColumn_IsIdentity { get; set; }   // defaul = false

        public bool DColumn_IsNewId { get; set; }

        public bool DColumn_IsPrimaryKey { get; set; }

        public string DColumn_Insert_DefaultValue { get; set; }

        public string DColumn_Update_DefaultValue { get; set; }

        public string DColumn_InsertUpdate_DefaultValue { get; set; }

        public enum IO_InsertUpdate
        {
            Both = 0,
            Insert = 1,
            Update = 2
        }

        /// <summary>
        /// An unset value reads as Both, because Both is the zero member.
        /// </summary>
        public IO_InsertUpdate DColumn_GenerateInsertUpdate { get; set; }   //0= Both, 1= Insert, 2= Update

        public bool DColumn_IsSequentialAttribute { get; set; }

        public string DColumn_SqlColumnName { get; set; }

        public SqlDbType DColumn_SqlType { get; set; }

        public System.Type DColumn_SqlTypeForce { get; set; }

        public bool DColumn_SqlTypeForceFromParent { get; set; }

    }
}
