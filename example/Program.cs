using Connect.Adapter.Forms;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// Lists the sales documents of a database with their buyer and lines. The connection string
    /// is the argument; without one the connection dialog asks for the server and database.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string connectionString = args.Length > 0 ? args[0] : null;
            if (connectionString == null)
            {
                var dialog = new WinForm_W_SqlConfiguration { Selection_DataBase = true };
                dialog.ShowDialog();
                if (!dialog.IsSaved) return 1;
                connectionString = dialog.ConnectionString;
            }
            Helper.ContextRepository.Register("Default", new SqlConnection(connectionString));

            var sales = new DordeTec.Lorvomex.SalesDocument.ViewModel();
            sales.Load(new List<AdvFilter>(), true, true);
            foreach (var document in sales.SalesDocuments)
            {
                Console.WriteLine(document.Header.DocumentNumber + "  buyer: " + document.Buyer.Header?.Name);
                foreach (var line in document.Positions)
                    Console.WriteLine("  " + line.OrdinalNumber + ". " + line.ProductShortcut + "  " + line.Quantity + " x " + line.Price);
            }
            return 0;
        }
    }
}
