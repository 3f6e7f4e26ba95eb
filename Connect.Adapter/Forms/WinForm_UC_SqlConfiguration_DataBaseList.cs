/*
 * Lists the online user databases reachable through a SQL Server connection and lets the user pick
 * one from a combo box. The host passes the connection to LoadView, and the list is only read when
 * the refresh button calls GetList. When ExtensionDB holds entries, GetList keeps only databases
 * whose database-level extended properties match one of them, then binds the result to the combo
 * box. Save stores the displayed name in SelectedName and sets IsSaved to true, while Close sets
 * it to false, and both raise IsSavedChanged for the host.
 */
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Connect.Adapter.Forms
{
    public class WinForm_UC_SqlConfiguration_DataBaseList : UserControl
    {
        /// <summary>
        /// Backing field for IsSaved; it is only written through the property, so every change
        /// raises IsSavedChanged.
        /// </summary>
        private bool _IsSaved;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btn_Save;
        private Button Btn_Close;
        private FlowLayoutPanel flowLayoutPanel2;
        private ComboBox comboBox1;
        private Button button1;
        private Panel panel1;
        private Label label1;

        /// <summary>
        /// Filter entries: when non-empty, GetList keeps only databases carrying at least one
        /// matching property, and when empty, every listed database is kept.
        /// </summary>
        public List<ExtensionTSQL_DB> ExtensionDB { get; set; }
        /// <summary>
        /// Set only by LoadView and used by every query, so LoadView must run before the refresh
        /// button is clicked.
        /// </summary>
        private SqlConnection connection { get; set; }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WinForm_UC_SqlConfiguration_DataBaseList()
        {
            InitializeComponent();
            // Starts as an empty table so the combo box has something to bind to if the first
            // query fails or returns no rows.
            DataBaseList = new DataTable();
        }





        /// <summary>
        /// Stores the connection and replaces a null ExtensionDB with an empty list; it runs no
        /// query, because the list is read only when the refresh button calls GetList.
        /// </summary>
        public void LoadView(SqlConnection connection)
        {
            ExtensionDB = ExtensionDB ?? new List<ExtensionTSQL_DB>();
            #region isLoaded

            this.connection = connection;
            #endregion
        }

        private DataTable DataBaseList { get; set; }

        private void GetList()
        {
            #region sql
            // Skips the four system databases and keeps only those whose state is 0 (ONLINE),
            // sorted by name so the combo box is alphabetical.
            var SQL = @"select * from sys.databases where name not in ('Master','TempDB','model','Msdb') and state=0 order by name";
            var cmd = new Command();
            var adapter = new SQL.Readers.Adapter();
            #endregion
            // resolve is tested as the success flag, and e supplies the message shown when it is
            // false.
            var dt = adapter.SQL_GetFrom(cmd.GetText(SQL), connection, out bool resolve, out Exception e, out bool _, out int Count);
            if (resolve)
            {
                #region check
                ExtensionDB = ExtensionDB.NewIfEmpty() ;
                // When Count is zero, DataBaseList keeps its previous contents, so the combo box
                // still shows the last list (empty on the first call).
                if (Count > 0)
                {
                    if(ExtensionDB.Count()>0)
                    {
                        #region add
                        // Clone copies only the columns, giving an empty table with the same
                        // schema to receive the rows that pass the filter.
                        DataBaseList = dt.Clone();
                        foreach (DataRow item in dt.Rows)
                        {
                            bool matched =false;
                            // Runs one query per database against that database's
                            // sys.extended_properties through the shared connection.
                            var extlist = ReadExtendedPropertis((string)item["Name"]);
                            foreach (var filter in ExtensionDB)
                            {
                               // Both name and value are compared after ToLower, so the test
                               // ignores case; for example, a filter of Env=Prod keeps a database
                               // with env=PROD and drops one with Env=Test.
                               var matches = extlist.Where(v => v.ExtendedPropertisName.ToLower()==filter.ExtendedPropertisName.ToLower()
                               && v.ExtendedPropertisValue.ToLower()==filter.ExtendedPropertisValue.ToLower()
                               ).ToList();
                                if(matches.Count()>0)
                                {
                                    matched = true;
                                }
                            }
                            // A database is added once even when several filter entries match,
                            // because matched is only ever set.
                            if(matched)
                            DataBaseList.Rows.Add(item.ItemArray);
                        }
                        #endregion
                    }
                    else
                    {
                        // With no filter, the query result table is used directly rather than
                        // copied.
                        DataBaseList = dt;
                    }
                }
                #endregion
            }
            else
            {
                // On failure the message is shown, but the combo box is still rebound below to the
                // previous DataBaseList.
                MessageBox.Show(e.Message);
            }
            // Binding to DefaultView with display member "name" shows each row's name column;
            // btn_Save_Click reads that text back through GetItemText.
            comboBox1.DataSource = DataBaseList.DefaultView;
            comboBox1.DisplayMember = "name";
            comboBox1.Refresh();
        }

        /// <summary>
        /// Returns the database-level properties (class 0) of one database, with column aliases
        /// matching the ExtendedPropertisName and ExtendedPropertisValue members that GetList
        /// compares. The name is wrapped in brackets with any ] doubled, so it stays one quoted
        /// identifier. When ExtensionDB is empty, the query is skipped and an empty list is
        /// returned.
        /// </summary>
        private List<ExtensionTSQL_DB> ReadExtendedPropertis(string DataBaseName)
        {
            string SQL = $"SELECT value ExtendedPropertisValue,name ExtendedPropertisName FROM [{DataBaseName?.Replace("]", "]]")}].sys.extended_properties  where class=0";
            #region rs
            var result = new List<ExtensionTSQL_DB>();
            ExtensionDB = ExtensionDB.NewIfEmpty();
            if (ExtensionDB.Count() > 0)
            {
                var rs = new GetDataFor<ExtensionTSQL_DB>(connection).Get(SQL);
                result = rs.Object;
            }
            return result;
            #endregion
        }
        /// <summary>
        /// Works like the other overload but narrows the result to one property name and value,
        /// passed as NVarChar parameters so those two values are never spliced into the SQL text.
        /// </summary>
        private List<ExtensionTSQL_DB> ReadExtendedPropertis(string DataBaseName, string ExtendedPropertisName, string ExtendedPropertisValue)
        {
            string SQL = $"SELECT value ExtendedPropertisValue,name ExtendedPropertisName FROM [{DataBaseName?.Replace("]", "]]")}].sys.extended_properties  where class=0 and [name]=@name and [value]=@value";
            #region rs
            var result = new List<ExtensionTSQL_DB>();
            var cmd = new Command();
            var adapter = new SQL.Readers.Adapter();
            IParameters ip = new Parameters();
            ip.Add("@name", SqlDbType.NVarChar, ExtendedPropertisName);
            ip.Add("@value", SqlDbType.NVarChar, ExtendedPropertisValue);

            ExtensionDB = ExtensionDB.NewIfEmpty();
            if (ExtensionDB.Count() > 0)
            {
                var rs = new GetDataFor<ExtensionTSQL_DB>(connection).Get(ip,SQL);
                result = rs.Object;
            }
            return result;
            #endregion
        }


        public string SelectedName { get; set; }
        public event EventHandler IsSavedChanged;
        protected virtual void OnIsSavedChanged()
        {
            if (IsSavedChanged != null)
                IsSavedChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// The setter raises IsSavedChanged on every assignment, even when the value is unchanged,
        /// so hosts see each Save and Close click.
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
        private void btn_Save_Click(object sender, EventArgs e)
        {
            // Gives the displayed name of the chosen row, or an empty string when nothing is
            // selected (Mono's GetItemText throws on a null item).
            SelectedName = comboBox1.SelectedItem == null ? "" : comboBox1.GetItemText(comboBox1.SelectedItem);
            // IsSaved is set after SelectedName because the event handlers read SelectedName.
            IsSaved = true;
        }
        private void Btn_Close_Click(object sender, EventArgs e)
        {
            // Close also raises IsSavedChanged, with IsSaved false and SelectedName left as it
            // was.
            IsSaved = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            GetList();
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
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btn_Save = new Button();
            Btn_Close = new Button();
            flowLayoutPanel2 = new FlowLayoutPanel();
            comboBox1 = new ComboBox();
            button1 = new Button();
            panel1 = new Panel();
            label1 = new Label();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 2);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel2, 1, 1);
            tableLayoutPanel1.Controls.Add(panel1, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            tableLayoutPanel1.Size = new Size(536, 134);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(btn_Save);
            flowLayoutPanel1.Controls.Add(Btn_Close);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new Point(33, 103);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(480, 28);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // btn_Save
            // 
            btn_Save.Location = new Point(402, 3);
            btn_Save.Name = "btn_Save";
            btn_Save.Size = new Size(75, 23);
            btn_Save.TabIndex = 3;
            btn_Save.Text = "Wybierz";
            btn_Save.UseVisualStyleBackColor = true;
            btn_Save.Click += btn_Save_Click;
            // 
            // Btn_Close
            // 
            Btn_Close.Location = new Point(321, 3);
            Btn_Close.Name = "Btn_Close";
            Btn_Close.Size = new Size(75, 23);
            Btn_Close.TabIndex = 5;
            Btn_Close.Text = "Zamknij";
            Btn_Close.UseVisualStyleBackColor = true;
            Btn_Close.Click += Btn_Close_Click;
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.Controls.Add(comboBox1);
            flowLayoutPanel2.Controls.Add(button1);
            flowLayoutPanel2.Dock = DockStyle.Fill;
            flowLayoutPanel2.Location = new Point(33, 35);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new Size(480, 62);
            flowLayoutPanel2.TabIndex = 2;
            // 
            // comboBox1
            // 
            comboBox1.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new Point(3, 3);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(464, 26);
            comboBox1.TabIndex = 0;
            // 
            // button1
            // 
            button1.Location = new Point(3, 35);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 1;
            button1.Text = "Odśwież";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(label1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(33, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(480, 26);
            panel1.TabIndex = 3;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 0);
            label1.Name = "label1";
            label1.Size = new Size(49, 13);
            label1.TabIndex = 0;
            label1.Text = "Lista baz";
            // 
            // WinForm_UC_SqlConfiguration_DataBaseList
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "WinForm_UC_SqlConfiguration_DataBaseList";
            Size = new Size(536, 134);
            tableLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
