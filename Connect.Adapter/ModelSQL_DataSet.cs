/*
 * Keeps one DataSet in a static property, so every instance of this class reads and changes the
 * same data. The constructor creates that set only when none exists yet. AddModel replaces the set
 * as a whole, and AddTable and AddRelation add to it. Getable returns a copy of one table inside a
 * fresh DataSet, while GetModel returns the shared set itself. AddRelation and Getable catch their
 * failures, store the error in the instance's own Exception property and return false.
 */
using System;
using System.Linq;
using System.Data;

namespace Connect.Adapter
{
    internal class ModelSQL_DataSet
    {

        /// <summary>
        /// Static, so a set replaced through one instance is the set that every other instance
        /// sees.
        /// </summary>
        private static DataSet _DataSet { get; set; }
        public Exception Exception { get; private set; }




        public ModelSQL_DataSet()
        {
            // Only the first construction creates the set; later instances reuse it, including one
            // installed by AddModel.
            if (_DataSet == null)
            {
                _DataSet = new DataSet();
            }
        }



        /// <summary>
        /// Add Random DataSet to the Memory.
        /// </summary>
        public bool AddModel (System.Data.DataSet dataSet)
        {
            // A null argument leaves the current set untouched and returns false.
            if (dataSet != null)
            {
                _DataSet = dataSet;
                return true;
            }
            else
            {
                return false;
            }            
        }




        /// <summary>
        /// Add New Table to Model.
        /// </summary>
        public bool AddTable (DataTable table)
        {
            // A table whose name is already in the set is rejected with false instead of being
            // added.
            if(_DataSet.Tables.Contains(table.TableName))
            {
                return false;
            }
            else 
            { 
                _DataSet.Tables.Add(table);
                return true;
            }
        }




        /// <summary>
        /// Add Foreign Key to Table.
        /// </summary>
        public bool AddRelation (string RelationName,string PrimaryKey_Table,string PrimareKeyColumn,string ForeignKey_Table,string ForeigKey_Column)
        {
            try
            {
                // If the table or column name is not found, the lookups yield null and the Add
                // call throws; the catch below turns that into false.
                DataColumn colPrimary = _DataSet.Tables[PrimaryKey_Table].Columns[PrimareKeyColumn];


                DataColumn colForeign = _DataSet.Tables[ForeignKey_Table].Columns[ForeigKey_Column];

                _DataSet.Relations.Add(RelationName, colPrimary, colForeign);

                return true;
            }
            catch (Exception ex)
            {
                Exception = ex;
                return false;
            }
        }

      


        /// <summary> 
        /// Return a Copy of Table in Model. 
        /// </summary>
        public bool Getable(string TableName, out DataSet dataSet)
        {
            dataSet = new DataSet();
            try
            {
                // Copy duplicates both the schema and the rows, so changes to the returned table
                // do not reach the shared model; on failure the caller still receives an empty
                // DataSet.
                dataSet.Tables.Add(_DataSet.Tables[TableName].Copy());
                return true;
            }
            catch (Exception ex)
            {
                Exception = ex;
                return false;
            }
        }




        /// <summary>
        /// Returns the shared instance rather than a copy, so a caller's edits change the model for
        /// every instance.
        /// </summary>
        public DataSet GetModel()
        {
            return _DataSet;

        }
    }
}
