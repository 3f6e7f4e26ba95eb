/*
 * Drives the SQL connection dialog end to end against the shared SQL Server fixture. Each test
 * builds its forms inside OnStaThread, which waits up to 60 seconds, disposes every form still
 * open and rethrows any exception on the test thread. Modal child windows are handled by
 * DriveDialog: a WinForms timer started before the modal opens ticks inside the modal's message
 * loop, finds the visible window, acts on it and closes it. Controls are reached by their designer
 * names through Find, so renaming a control in the forms breaks these tests.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.Forms;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Backend.Tests.ConnectAdapter.Forms
{
    /// <summary>
    /// The connection dialog as a caller shows it (under Xvfb): its fields, the database list it
    /// opens, save and cancel. The forms run on an STA thread of their own, bounded in time.
    /// </summary>
    [Collection("SqlServer")]
    public class SqlConfigurationDialogTests
    {
        /// <summary>
        /// Supplies connection strings for FormsDbA and FormsDbB and runs SQL against them.
        /// </summary>
        readonly SqlServerFixture fixture;

        public SqlConfigurationDialogTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Runs body on a new thread set to STA, which WinForms controls are created on; the body's
        /// exception is kept in error and rethrown after Join with its original stack trace.
        /// </summary>
        static void OnStaThread(Action body)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                // Forms left open by the body are disposed in finally, even when the body throws.
                try { body(); }
                catch (Exception e) { error = e; }
                finally { foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose(); }
            }) { IsBackground = true };
            // The apartment state has to be set before Start; IsBackground keeps a hung thread
            // from holding the process open after the timeout.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A timeout fails the test without rethrowing, and the thread is left running.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the dialog did not return within 60 s");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Searches the whole control tree; Single throws when the name matches no control or more
        /// than one.
        /// </summary>
        static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

        /// <summary>
        /// Runs open, which shows a modal T, and drives that window from a timer ticking inside its
        /// ShowDialog loop; the window is closed afterwards, so ShowDialog always returns.
        /// </summary>
        static void DriveDialog<T>(Action open, Action<T> drive) where T : Form
        {
            Exception error = null;
            bool shown = false;
            // The timer is created and started before open, so its ticks are processed by the
            // modal's own message loop once ShowDialog starts.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Ticks before the modal appears find no visible T and return, so the timer keeps
                // polling every 50 ms.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Stopped before drive runs, so a drive that pumps messages itself cannot re-enter
                // this handler.
                timer.Stop();
                shown = true;
                try { drive(form); }
                catch (Exception ex) { error = ex; }
                // Closed even when drive throws, which lets ShowDialog inside open return.
                form.Close();
            };
            timer.Start();
            open();
            timer.Dispose();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            // If open returned without ever showing a T, shown stays false and the test fails
            // here.
            Assert.True(shown, typeof(T).Name + " was not shown");
        }

        [Fact]
        public void PicksTheDatabaseFromTheFilteredListAndHandsBackItsConnectionString()
        {
            // Both databases get the same extended property name with different values; the filter
            // added below uses lower-case text and the test expects only FormsDbA, so the match is
            // expected to ignore case.
            fixture.Execute(fixture.ConnectionString("FormsDbA"), "INSERT INTO sys.extended_properties (name, value) VALUES (N'Lorvomex', N'ERP')");
            fixture.Execute(fixture.ConnectionString("FormsDbB"), "INSERT INTO sys.extended_properties (name, value) VALUES (N'Lorvomex', N'Other')");
            // Starts from FormsDbB's string without user and password, so the credentials reach
            // the dialog only through the text boxes filled below.
            var given = new SqlConnectionStringBuilder(fixture.ConnectionString("FormsDbB"));
            string password = given.Password;
            given.Remove("User ID");
            given.Remove("Password");

            List<string> offered = null;
            string status = null, connectionString = null;
            bool saved = false;
            OnStaThread(() =>
            {
                var window = new WinForm_W_SqlConfiguration(given.ConnectionString) { Selection_DataBase = true };
                window.AddExtensionDB(new ExtensionTSQL_DB { ExtendedPropertisName = "lorvomex", ExtendedPropertisValue = "erp" });
                window.Show();
                Find<TextBox>(window, "txt_User").Text = "sa";
                Find<TextBox>(window, "txt_Password").Text = password;

                // The database list is modal and must be driven through DriveDialog; button1 fills
                // the combo before the first entry is chosen and saved.
                DriveDialog<WinForm_UC_SqlConfiguration_DataBaseList_W>(() => Find<Button>(window, "btn_DataBase").PerformClick(), list =>
                {
                    Find<Button>(list, "button1").PerformClick();
                    var combo = Find<ComboBox>(list, "comboBox1");
                    // GetItemText gives each item's displayed text, whatever object the combo
                    // holds.
                    offered = combo.Items.Cast<object>().Select(combo.GetItemText).ToList();
                    combo.SelectedIndex = 0;
                    Find<Button>(list, "btn_Save").PerformClick();
                });
                // The tested connection loses its password once open; the saved one must keep it.
                Find<Button>(window, "btn_Test").PerformClick();
                // The status label is read right after the test button, before saving.
                status = Find<Label>(window, "lbl_Status").Text;
                Find<Button>(window, "btn_Save").PerformClick();
                connectionString = window.ConnectionString;
                saved = window.IsSaved;
            });

            // FormsDbA is the only database offered, even though the dialog opened on FormsDbB.
            Assert.Equal(new[] { "FormsDbA" }, offered);
            Assert.Equal("Połączenie poprawne", status);
            Assert.True(saved);
            // The saved string keeps the server, takes the chosen database and the typed user and
            // password, and has Encrypt off.
            var result = new SqlConnectionStringBuilder(connectionString);
            Assert.Equal(given.DataSource, result.DataSource);
            Assert.Equal("FormsDbA", result.InitialCatalog);
            Assert.Equal("sa", result.UserID);
            Assert.Equal(password, result.Password);
            Assert.False(result.Encrypt);
        }

        [Fact]
        public void ChoosingBeforeTheListLoadsKeepsTheDatabaseField()
        {
            string database = null;
            OnStaThread(() =>
            {
                // Saving the list window without pressing button1 leaves its combo unfilled; the
                // database field must keep the name from the given connection string.
                var window = new WinForm_W_SqlConfiguration(fixture.ConnectionString("FormsDbA")) { Selection_DataBase = true };
                window.Show();
                DriveDialog<WinForm_UC_SqlConfiguration_DataBaseList_W>(() => Find<Button>(window, "btn_DataBase").PerformClick(),
                    list => Find<Button>(list, "btn_Save").PerformClick());
                database = Find<TextBox>(window, "txt_DataBase").Text;
            });

            Assert.Equal("FormsDbA", database);
        }

        [Fact]
        public void CancelLeavesTheConnectionStringAndIsSavedAlone()
        {
            string given = fixture.ConnectionString("FormsDbA"), connectionString = null;
            // saved starts as true, so the later false assertion shows IsSaved was actually read
            // as false.
            bool saved = true, closed = false;
            OnStaThread(() =>
            {
                var window = new WinForm_W_SqlConfiguration(given);
                window.FormClosed += (s, e) => closed = true;
                window.Show();
                // This edit to the database field must be dropped when Btn_Close is pressed.
                Find<TextBox>(window, "txt_DataBase").Text = "FormsDbB";
                Find<Button>(window, "Btn_Close").PerformClick();
                connectionString = window.ConnectionString;
                saved = window.IsSaved;
            });

            Assert.True(closed);
            Assert.False(saved);
            // The connection string must equal the given one exactly, not merely point at the same
            // database.
            Assert.Equal(given, connectionString);
        }
    }
}
