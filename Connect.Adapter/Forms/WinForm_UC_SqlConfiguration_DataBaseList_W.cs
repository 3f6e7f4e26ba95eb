/*
 * Dialog window that hosts the database-list control and reports the chosen database name. The
 * caller sets ExtensionDB and calls LoadView with a connection before showing the window, and on
 * Load these are passed on to the inner control. When the control raises IsSavedChanged from
 * either its Save or its Close button, SendSelected copies the control's SelectedName into
 * IsSelectedName and closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Connect.Adapter.Forms
{
    public class WinForm_UC_SqlConfiguration_DataBaseList_W : Form
    {

        private WinForm_UC_SqlConfiguration_DataBaseList winForm_UC_SqlConfiguration_DataBaseList1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public WinForm_UC_SqlConfiguration_DataBaseList_W()
        {
            InitializeComponent();
            // Starts empty so that Load only passes a filter list to the control when the caller
            // has filled it.
            ExtensionDB = new List<ExtensionTSQL_DB>();
        }
        private SqlConnection Conn { get; set; }
        public event EventHandler IsSelectedNameChanged;
        public void LoadView(SqlConnection Conn)
        {

            this.Conn = Conn;
        }
        protected virtual void OnIsSelectedChanged()
        {
            // No event fires for a null name: closing the control without a Save leaves its
            // SelectedName null, as the designer set it. An empty string from a Save with nothing
            // selected still fires.
            if (_SelectedName != null && IsSelectedNameChanged != null)
                IsSelectedNameChanged(this, EventArgs.Empty);
        }
        public string IsSelectedName
        {
            get { return _SelectedName; }
            set
            {
                this._SelectedName = value;
                OnIsSelectedChanged();
            }
        }
        public List<ExtensionTSQL_DB> ExtensionDB { get; set; }
        private void WinForm_UC_SqlConfiguration_DataBaseList_W_Load(object sender, EventArgs e)
        {
            this.winForm_UC_SqlConfiguration_DataBaseList1.IsSavedChanged += SendSelected;

            ExtensionDB = ExtensionDB ?? new List<ExtensionTSQL_DB>();
            // When this list is empty, the control keeps its own ExtensionDB, which the designer
            // sets to null and LoadView replaces with an empty list, so no filter applies.
            if (ExtensionDB.Count() > 0)
            {
                this.winForm_UC_SqlConfiguration_DataBaseList1.ExtensionDB = ExtensionDB;
            }

            // Conn is whatever LoadView on this window stored; if that was never called, the
            // control receives null.
            this.winForm_UC_SqlConfiguration_DataBaseList1.LoadView(this.Conn);
        }



        private string _SelectedName { get; set; }
        private void SendSelected(object sender, EventArgs e)
        {
            var list = (WinForm_UC_SqlConfiguration_DataBaseList)sender;
            // IsSelectedName is set before Close, so IsSelectedNameChanged handlers run while the
            // window is still open.
            IsSelectedName = list.SelectedName;
            Close();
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
            this.winForm_UC_SqlConfiguration_DataBaseList1 = new Connect.Adapter.Forms.WinForm_UC_SqlConfiguration_DataBaseList();
            this.SuspendLayout();
            // 
            // winForm_UC_SqlConfiguration_DataBaseList1
            // 
            this.winForm_UC_SqlConfiguration_DataBaseList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.winForm_UC_SqlConfiguration_DataBaseList1.ExtensionDB = null;
            this.winForm_UC_SqlConfiguration_DataBaseList1.IsSaved = false;
            this.winForm_UC_SqlConfiguration_DataBaseList1.Location = new System.Drawing.Point(0, 0);
            this.winForm_UC_SqlConfiguration_DataBaseList1.Name = "winForm_UC_SqlConfiguration_DataBaseList1";
            this.winForm_UC_SqlConfiguration_DataBaseList1.SelectedName = null;
            this.winForm_UC_SqlConfiguration_DataBaseList1.Size = new System.Drawing.Size(533, 133);
            this.winForm_UC_SqlConfiguration_DataBaseList1.TabIndex = 0;
            // 
            // WinForm_UC_SqlConfiguration_DataBaseList_W
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(533, 133);
            this.Controls.Add(this.winForm_UC_SqlConfiguration_DataBaseList1);
            this.Name = "WinForm_UC_SqlConfiguration_DataBaseList_W";
            this.Text = "Wybor bazy danych";
            this.Load += new System.EventHandler(this.WinForm_UC_SqlConfiguration_DataBaseList_W_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
