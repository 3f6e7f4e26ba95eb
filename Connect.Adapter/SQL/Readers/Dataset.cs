/*
 * Fills a DataSet, or an array of DataTables, from a SqlCommand through SqlDataAdapter. Each
 * method builds a new SqlConnection from the given connection's connection string, applies
 * MsSQLSetConnectionGlobal, attaches it to the command and sets the timeout to zero. Get catches
 * exceptions and returns them through an out parameter. The two Get_Range overloads let exceptions
 * from Fill reach the caller, and they read a row window given by a start position and a maximum
 * count.
 */
using Connect.Adapter.Extensions.SharedExtensions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Connect.Adapter.SQL.Readers
{
    class Dataset
    {
      



    public DataSet Get(SqlCommand sqlCommand, SqlConnection connection, out Exception exception,out int ObjectsCount)
        {

            // Only the connection string is used, so the state of the caller's connection is not
            // touched. SqlDataAdapter.Fill opens a closed connection itself and closes it again
            // afterwards.
            SqlConnection conn = new SqlConnection(connection.ConnectionString);
            // The exception starts as a new, message-less Exception rather than null, so callers
            // cannot test for null to detect success.
            exception = new Exception();
            ObjectsCount = 0;

            conn.MsSQLSetConnectionGlobal();
            sqlCommand.Connection = conn;
            // A CommandTimeout of 0 makes the command wait with no time limit.
            sqlCommand.CommandTimeout = 0;


            DataSet dataset = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = sqlCommand;
            try
            {
                adapter.Fill(dataset);
                // This counts the tables in the DataSet, not the rows; it stays 0 if Fill throws.
                ObjectsCount = dataset.Tables.Count;
            }
            catch (Exception e)
            {
                exception = e;


            }

            return dataset;





        }

        public DataSet Get_Range(SqlCommand sqlCommand, SqlConnection connection,int  Start, int MaxRow, string sourcetabel, out Exception exception,out int ObjectsCount)
        {

            SqlConnection conn = new SqlConnection(connection.ConnectionString);
            exception = new Exception();
            ObjectsCount = 0;
            conn.MsSQLSetConnectionGlobal();
            sqlCommand.Connection = conn;
            sqlCommand.CommandTimeout = 0;


            DataSet dataset = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = sqlCommand;
            
                // Fill skips the first Start rows and loads at most MaxRow rows into a table named
                // sourcetabel. For example, Start 20 and MaxRow 10 load rows 21 to 30. Exceptions
                // are not caught here, and ObjectsCount stays 0.
                adapter.Fill(dataset, Start, MaxRow, sourcetabel);

          

            return dataset;
        }

        public DataTable[] Get_Range(SqlCommand sqlCommand, SqlConnection connection, int Start, int MaxRow, DataTable [] sourcetabel,out Exception exception)
        {
          SqlConnection  conn = new SqlConnection(connection.ConnectionString);
          exception = new Exception();

            conn.MsSQLSetConnectionGlobal();
            sqlCommand.Connection = conn;
            sqlCommand.CommandTimeout = 0;

           DataSet Dataset = new DataSet();
           SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = sqlCommand;
            // This Fill overload fills the given tables in place, and the same array is returned.
            adapter.Fill(Start,MaxRow,sourcetabel);
        
            return  sourcetabel;
        }










        

    }

}
