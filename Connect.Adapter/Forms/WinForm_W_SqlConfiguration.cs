/*
 * Dialog window that edits a SQL Server connection string by hosting a WinForm_UC_SqlConfiguration
 * created on Load. The caller supplies the starting ConnectionString, the Selection_DataBase flag
 * and database filters through AddExtensionDB before showing the window, because Load reads them
 * only once. When the inner control raises IsSavedChanged, OnClose copies the resulting connection
 * string and saved state back and closes the window. The caller then reads ConnectionString and
 * IsSaved, or listens to IsSavedChanged.
 */
using Connect.Adapter.SQL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Connect.Adapter.Forms
{

    public class WinForm_W_SqlConfiguration : Form
    {
        private bool _IsSaved;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public WinForm_W_SqlConfiguration()
        {
            InitializeComponent();
        }
        public WinForm_W_SqlConfiguration(string ConnectionString)
        {
            InitializeComponent();
            this.ConnectionString = ConnectionString;
        }
        /// <summary>
        /// Przekazwanie stanu zmiany form  
        /// </summary>
        #region IsCloseChanged
        public event EventHandler IsSavedChanged;
        protected virtual void OnIsSavedChanged()
        {
            if (IsSavedChanged != null)
                IsSavedChanged(this, EventArgs.Empty);
        }



        #endregion
        public bool Selection_DataBase { get; set; }
        /// <summary>
        /// The setter raises IsSavedChanged on each assignment, even when the value is unchanged.
        /// </summary>
        public bool IsSaved
        {
            get { return _IsSaved; }
            set
            {
                _IsSaved = value;
                OnIsSavedChanged();
            }
        }

        #region Add string to View
        internal List<ExtensionTSQL_DB> ExtensionDB { get; set; }
        /// <summary>
        /// List.Remove drops the first entry equal to the argument under the type's Equals, so
        /// adding the same entry twice leaves a single copy, moved to the end.
        /// </summary>
        public void AddExtensionDB(ExtensionTSQL_DB extension)
        {
            ExtensionDB = ExtensionDB ?? new List<ExtensionTSQL_DB>();
            ExtensionDB.Remove(extension);
            ExtensionDB.Add(extension);
        }

        #endregion

        private void WinForm_W_SqlConfiguration_Load(object sender, EventArgs e)
        {

            ExtensionDB = ExtensionDB ?? new List<ExtensionTSQL_DB>();
            WinForm_UC_SqlConfiguration winForm_UC_SqlConfiguration = new WinForm_UC_SqlConfiguration() { Dock = DockStyle.Fill };
            #region LoadConnection
            ConnectionExtension cnv = new ConnectionExtension();
            // Only a connection string that passes validation fills the control's fields;
            // otherwise ConnectionString is blanked, so a rejected value is not handed back when
            // OnClose finds no connection.
            if (cnv.ValidateConnectionString(ConnectionString))
            {
                winForm_UC_SqlConfiguration.ConnectionToFields(new SqlConnection(this.ConnectionString));
            }
            else
            {
                ConnectionString = "";
            }
            #endregion
            winForm_UC_SqlConfiguration.Selection_DataBase(Selection_DataBase);
            winForm_UC_SqlConfiguration.IsSavedChanged += OnClose;
            // Passes the same list instance, so the control works with this window's filters
            // rather than a copy.
            winForm_UC_SqlConfiguration.ExtensionDB = ExtensionDB;
            this.Controls.Add(winForm_UC_SqlConfiguration);
        }

        public string ConnectionString { get; set; }
        /// <summary>
        /// When GetConnection returns null, ConnectionString and IsSaved keep their earlier values
        /// (IsSaved defaults to false); the window closes in either case.
        /// </summary>
        private void OnClose(object sender, EventArgs e)
        {
            var configuration = (WinForm_UC_SqlConfiguration)sender;
            var connection = configuration.GetConnection();
            if (connection != null)
            {
                ConnectionString = connection.ConnectionString;
                // IsSaved is set after ConnectionString so that IsSavedChanged listeners read the
                // new string.
                IsSaved = configuration.IsSaved;
            }
            this.Close();
        }

        private void WinForm_W_SqlConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // WinForm_W_SqlConfiguration
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new Size(729, 392);
            Name = "WinForm_W_SqlConfiguration";
            Text = "Konfigurator polaczenia z serwerem bazy danych";
            FormClosing += WinForm_W_SqlConfiguration_FormClosing;
            Load += WinForm_W_SqlConfiguration_Load;
            ResumeLayout(false);
        }

        #endregion
    }
}
