/*
 * Flat record of the Clas-prefixed classification fields, the same set that opens
 * DimDefinitionsAssign.
 */
using System;

namespace DordeTec.Lorvomex.Common.Model
{
    public class DimClasifications
    { 

        public int ClasId { get;  set; }

        public Guid ClasGuid { get;  set; }

        public int ClasClasificationsDefId { get;  set; }

        public string ClasTypeName { get;  set; }

        public string ClasTableName { get;  set; }
        public string ClasTableNamePrefix { get;  set; }
    
    }
}
