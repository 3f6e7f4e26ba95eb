using Connect.Adapter.SQL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Connect.Adapter.Forms
{
    /// <summary>
    /// User control that edits the server, the SQL login, the password and the database of a
    /// connection string. With Selection_DataBase on, the database can be picked from the server's
    /// list. Save or cancel sets IsSaved and raises IsSavedChanged; after a save GetConnection
    /// returns a connection built from the fields.
    /// </summary>
    public class WinForm_UC_SqlConfiguration : UserControl
    {
        private bool _IsSaved;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label lbl_Server;
        private Label lbl_User;
        private Label lbl_Password;
        private Label lbl_DataBase;
        private Label lbl_Status;
        private TextBox txt_Server;
        private TextBox txt_User;
        private TextBox txt_Password;
        private TextBox txt_DataBase;
        private Button btn_DataBase;
        private Button btn_Test;
        private Button btn_Save;
        private Button Btn_Close;

        public List<ExtensionTSQL_DB> ExtensionDB { get; set; }
        /// <summary>
        /// Keeps the other keywords of the given string (port, encryption, timeouts); the fields
        /// overwrite only their own.
        /// </summary>
        private SqlConnectionStringBuilder builder { get; set; }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WinForm_UC_SqlConfiguration()
        {
            InitializeComponent();
            builder = new SqlConnectionStringBuilder();
            Selection_DataBase(false);
        }

        /// <summary>
        /// Spreads the connection string into the fields. The connection is never opened here.
        /// </summary>
        public void ConnectionToFields(SqlConnection connection)
        {
            builder = new SqlConnectionStringBuilder(connection?.ConnectionString ?? "");
            txt_Server.Text = builder.DataSource;
            txt_User.Text = builder.UserID;
            txt_Password.Text = builder.Password;
            txt_DataBase.Text = builder.InitialCatalog;
        }

        /// <summary>
        /// Shows the button that opens the database list.
        /// </summary>
        public void Selection_DataBase(bool value)
        {
            btn_DataBase.Visible = value;
        }

        /// <summary>
        /// Built anew on every call: the fields over the other keywords of the given string.
        /// </summary>
        private string FieldsToConnectionString(string DataBase)
        {
            var rtnv = new SqlConnectionStringBuilder(builder.ConnectionString);
            var fields = new Dictionary<string, string> { { "Data Source", txt_Server.Text }, { "User ID", txt_User.Text }, { "Password", txt_Password.Text }, { "Initial Catalog", DataBase } };
            foreach (var item in fields)
            {
                // An empty field leaves its keyword out of the string.
                if (string.IsNullOrEmpty(item.Value))
                    rtnv.Remove(item.Key);
                else
                    rtnv[item.Key] = item.Value;
            }
            return rtnv.ConnectionString;
        }

        /// <summary>
        /// Null until saved; after a save a new connection built from the fields.
        /// </summary>
        public SqlConnection GetConnection()
        {
            if (!IsSaved)
                return null;
            return new SqlConnection(FieldsToConnectionString(txt_DataBase.Text));
        }

        public event EventHandler IsSavedChanged;
        protected virtual void OnIsSavedChanged()
        {
            if (IsSavedChanged != null)
                IsSavedChanged(this, EventArgs.Empty);
        }
        public bool IsSaved
        {
            get { return _IsSaved; }
            // Every assignment raises IsSavedChanged, even when the value is unchanged.
            private set
            {
                _IsSaved = value;
                OnIsSavedChanged();
            }
        }

        private void btn_DataBase_Click(object sender, EventArgs e)
        {
            // The list connects to the server without a database, so a name not yet on the server
            // does not stop the lookup.
            var list = new WinForm_UC_SqlConfiguration_DataBaseList_W();
            list.ExtensionDB = ExtensionDB;
            list.LoadView(new SqlConnection(FieldsToConnectionString(null)));
            list.IsSelectedNameChanged += (s, a) =>
            {
                // An empty name means nothing was chosen in the list.
                if (list.IsSelectedName != "")
                    txt_DataBase.Text = list.IsSelectedName;
            };
            list.ShowDialog(FindForm());
            list.Dispose();
        }

        private void btn_Test_Click(object sender, EventArgs e)
        {
            // The tested connection is opened and loses its password, so it is closed here and
            // never handed on.
            using (var connection = new SqlConnection(FieldsToConnectionString(txt_DataBase.Text)))
            {
                IConnectionExtension cnv = new ConnectionExtension();
                lbl_Status.Text = cnv.TryOpenConnection(connection, out Exception ex) ? "Połączenie poprawne" : ex.Message;
            }
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            IsSaved = true;
        }

        private void Btn_Close_Click(object sender, EventArgs e)
        {
            IsSaved = false;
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lbl_Server = new System.Windows.Forms.Label();
            this.txt_Server = new System.Windows.Forms.TextBox();
            this.lbl_User = new System.Windows.Forms.Label();
            this.txt_User = new System.Windows.Forms.TextBox();
            this.lbl_Password = new System.Windows.Forms.Label();
            this.txt_Password = new System.Windows.Forms.TextBox();
            this.lbl_DataBase = new System.Windows.Forms.Label();
            this.txt_DataBase = new System.Windows.Forms.TextBox();
            this.btn_DataBase = new System.Windows.Forms.Button();
            this.lbl_Status = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btn_Save = new System.Windows.Forms.Button();
            this.Btn_Close = new System.Windows.Forms.Button();
            this.btn_Test = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tableLayoutPanel1.Controls.Add(this.lbl_Server, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txt_Server, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbl_User, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txt_User, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lbl_Password, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txt_Password, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lbl_DataBase, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.txt_DataBase, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.btn_DataBase, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.lbl_Status, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 5);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(20);
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lbl_Server
            // 
            this.lbl_Server.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbl_Server.AutoSize = true;
            this.lbl_Server.Name = "lbl_Server";
            this.lbl_Server.TabIndex = 0;
            this.lbl_Server.Text = "Serwer";
            // 
            // txt_Server
            // 
            this.txt_Server.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Server.Name = "txt_Server";
            this.txt_Server.TabIndex = 1;
            // 
            // lbl_User
            // 
            this.lbl_User.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbl_User.AutoSize = true;
            this.lbl_User.Name = "lbl_User";
            this.lbl_User.TabIndex = 2;
            this.lbl_User.Text = "Użytkownik";
            // 
            // txt_User
            // 
            this.txt_User.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_User.Name = "txt_User";
            this.txt_User.TabIndex = 3;
            // 
            // lbl_Password
            // 
            this.lbl_Password.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbl_Password.AutoSize = true;
            this.lbl_Password.Name = "lbl_Password";
            this.lbl_Password.TabIndex = 4;
            this.lbl_Password.Text = "Hasło";
            // 
            // txt_Password
            // 
            this.txt_Password.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.TabIndex = 5;
            this.txt_Password.UseSystemPasswordChar = true;
            // 
            // lbl_DataBase
            // 
            this.lbl_DataBase.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbl_DataBase.AutoSize = true;
            this.lbl_DataBase.Name = "lbl_DataBase";
            this.lbl_DataBase.TabIndex = 6;
            this.lbl_DataBase.Text = "Baza danych";
            // 
            // txt_DataBase
            // 
            this.txt_DataBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_DataBase.Name = "txt_DataBase";
            this.txt_DataBase.TabIndex = 7;
            // 
            // btn_DataBase
            // 
            this.btn_DataBase.AutoSize = true;
            this.btn_DataBase.Name = "btn_DataBase";
            this.btn_DataBase.TabIndex = 8;
            this.btn_DataBase.Text = "Wybierz bazę";
            this.btn_DataBase.UseVisualStyleBackColor = true;
            this.btn_DataBase.Click += new System.EventHandler(this.btn_DataBase_Click);
            // 
            // lbl_Status
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.lbl_Status, 2);
            this.lbl_Status.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.TabIndex = 9;
            // 
            // flowLayoutPanel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 3);
            this.flowLayoutPanel1.Controls.Add(this.btn_Save);
            this.flowLayoutPanel1.Controls.Add(this.Btn_Close);
            this.flowLayoutPanel1.Controls.Add(this.btn_Test);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // btn_Save
            // 
            this.btn_Save.AutoSize = true;
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.TabIndex = 2;
            this.btn_Save.Text = "Zapisz";
            this.btn_Save.UseVisualStyleBackColor = true;
            this.btn_Save.Click += new System.EventHandler(this.btn_Save_Click);
            // 
            // Btn_Close
            // 
            this.Btn_Close.AutoSize = true;
            this.Btn_Close.Name = "Btn_Close";
            this.Btn_Close.TabIndex = 1;
            this.Btn_Close.Text = "Anuluj";
            this.Btn_Close.UseVisualStyleBackColor = true;
            this.Btn_Close.Click += new System.EventHandler(this.Btn_Close_Click);
            // 
            // btn_Test
            // 
            this.btn_Test.AutoSize = true;
            this.btn_Test.Name = "btn_Test";
            this.btn_Test.TabIndex = 0;
            this.btn_Test.Text = "Testuj połączenie";
            this.btn_Test.UseVisualStyleBackColor = true;
            this.btn_Test.Click += new System.EventHandler(this.btn_Test_Click);
            // 
            // WinForm_UC_SqlConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "WinForm_UC_SqlConfiguration";
            this.Size = new System.Drawing.Size(729, 392);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
