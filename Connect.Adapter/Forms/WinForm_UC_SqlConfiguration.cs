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
            var result = new SqlConnectionStringBuilder(builder.ConnectionString);
            var fields = new Dictionary<string, string> { { "Data Source", txt_Server.Text }, { "User ID", txt_User.Text }, { "Password", txt_Password.Text }, { "Initial Catalog", DataBase } };
            foreach (var item in fields)
            {
                // An empty field leaves its keyword out of the string.
                if (string.IsNullOrEmpty(item.Value))
                    result.Remove(item.Key);
                else
                    result[item.Key] = item.Value;
            }
            return result.ConnectionString;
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
            tableLayoutPanel1 = new TableLayoutPanel();
            lbl_Server = new Label();
            txt_Server = new TextBox();
            lbl_User = new Label();
            txt_User = new TextBox();
            lbl_Password = new Label();
            txt_Password = new TextBox();
            lbl_DataBase = new Label();
            txt_DataBase = new TextBox();
            btn_DataBase = new Button();
            lbl_Status = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btn_Save = new Button();
            Btn_Close = new Button();
            btn_Test = new Button();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            tableLayoutPanel1.Controls.Add(lbl_Server, 0, 0);
            tableLayoutPanel1.Controls.Add(txt_Server, 1, 0);
            tableLayoutPanel1.Controls.Add(lbl_User, 0, 1);
            tableLayoutPanel1.Controls.Add(txt_User, 1, 1);
            tableLayoutPanel1.Controls.Add(lbl_Password, 0, 2);
            tableLayoutPanel1.Controls.Add(txt_Password, 1, 2);
            tableLayoutPanel1.Controls.Add(lbl_DataBase, 0, 3);
            tableLayoutPanel1.Controls.Add(txt_DataBase, 1, 3);
            tableLayoutPanel1.Controls.Add(btn_DataBase, 2, 3);
            tableLayoutPanel1.Controls.Add(lbl_Status, 1, 4);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 5);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(20);
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lbl_Server
            // 
            lbl_Server.Anchor = AnchorStyles.Left;
            lbl_Server.AutoSize = true;
            lbl_Server.Name = "lbl_Server";
            lbl_Server.TabIndex = 0;
            lbl_Server.Text = "Serwer";
            // 
            // txt_Server
            // 
            txt_Server.Dock = DockStyle.Fill;
            txt_Server.Name = "txt_Server";
            txt_Server.TabIndex = 1;
            // 
            // lbl_User
            // 
            lbl_User.Anchor = AnchorStyles.Left;
            lbl_User.AutoSize = true;
            lbl_User.Name = "lbl_User";
            lbl_User.TabIndex = 2;
            lbl_User.Text = "Użytkownik";
            // 
            // txt_User
            // 
            txt_User.Dock = DockStyle.Fill;
            txt_User.Name = "txt_User";
            txt_User.TabIndex = 3;
            // 
            // lbl_Password
            // 
            lbl_Password.Anchor = AnchorStyles.Left;
            lbl_Password.AutoSize = true;
            lbl_Password.Name = "lbl_Password";
            lbl_Password.TabIndex = 4;
            lbl_Password.Text = "Hasło";
            // 
            // txt_Password
            // 
            txt_Password.Dock = DockStyle.Fill;
            txt_Password.Name = "txt_Password";
            txt_Password.TabIndex = 5;
            txt_Password.UseSystemPasswordChar = true;
            // 
            // lbl_DataBase
            // 
            lbl_DataBase.Anchor = AnchorStyles.Left;
            lbl_DataBase.AutoSize = true;
            lbl_DataBase.Name = "lbl_DataBase";
            lbl_DataBase.TabIndex = 6;
            lbl_DataBase.Text = "Baza danych";
            // 
            // txt_DataBase
            // 
            txt_DataBase.Dock = DockStyle.Fill;
            txt_DataBase.Name = "txt_DataBase";
            txt_DataBase.TabIndex = 7;
            // 
            // btn_DataBase
            // 
            btn_DataBase.AutoSize = true;
            btn_DataBase.Name = "btn_DataBase";
            btn_DataBase.TabIndex = 8;
            btn_DataBase.Text = "Wybierz bazę";
            btn_DataBase.UseVisualStyleBackColor = true;
            btn_DataBase.Click += btn_DataBase_Click;
            // 
            // lbl_Status
            // 
            tableLayoutPanel1.SetColumnSpan(lbl_Status, 2);
            lbl_Status.Dock = DockStyle.Fill;
            lbl_Status.Name = "lbl_Status";
            lbl_Status.TabIndex = 9;
            // 
            // flowLayoutPanel1
            // 
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 3);
            flowLayoutPanel1.Controls.Add(btn_Save);
            flowLayoutPanel1.Controls.Add(Btn_Close);
            flowLayoutPanel1.Controls.Add(btn_Test);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.TabIndex = 10;
            // 
            // btn_Save
            // 
            btn_Save.AutoSize = true;
            btn_Save.Name = "btn_Save";
            btn_Save.TabIndex = 2;
            btn_Save.Text = "Zapisz";
            btn_Save.UseVisualStyleBackColor = true;
            btn_Save.Click += btn_Save_Click;
            // 
            // Btn_Close
            // 
            Btn_Close.AutoSize = true;
            Btn_Close.Name = "Btn_Close";
            Btn_Close.TabIndex = 1;
            Btn_Close.Text = "Anuluj";
            Btn_Close.UseVisualStyleBackColor = true;
            Btn_Close.Click += Btn_Close_Click;
            // 
            // btn_Test
            // 
            btn_Test.AutoSize = true;
            btn_Test.Name = "btn_Test";
            btn_Test.TabIndex = 0;
            btn_Test.Text = "Testuj połączenie";
            btn_Test.UseVisualStyleBackColor = true;
            btn_Test.Click += btn_Test_Click;
            // 
            // WinForm_UC_SqlConfiguration
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "WinForm_UC_SqlConfiguration";
            Size = new Size(729, 392);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);

        }

        #endregion
    }
}
