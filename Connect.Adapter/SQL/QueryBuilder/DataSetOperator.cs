/*
 * Internal holder for a table name, two string-keyed dictionaries, a CommandType and a protected
 * DataTable. All setters are private or protected and there is no constructor, so the dictionaries
 * stay null unless code inside the class assigns them.
 */
using System.Collections.Generic;
using System.Data;

namespace Connect.Adapter.SQL.QueryBuilder
{
    internal class DataSetOperator
    {
        public string TableName { get; private set; }
        public Dictionary<string, string> DemandColumns { get; private set; }
        public Dictionary<string,string> Operators { get; private set; }
        public CommandType CommandType { get; private set; }

        protected DataTable Table { get; set; }
    }
}
