/*
 * Shows a fixed dialog for correcting the host server database connection, prefilled from a stored
 * connection string. The constructor parses that string, builds the controls, then copies its
 * values into them; if the string can't be read, the dialog starts empty with Windows
 * authentication selected. OK builds a string from the fields and tests it, and only when the test
 * passes does it replace the held connection and close with DialogResult.OK. Cancel closes without
 * touching it, so Connection still returns the stored value.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

using SourceCode.Install.Common;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Asks for the host server database connection when the stored one can't be opened. The
    /// server, database and login are prefilled from the stored connection; OK is taken only
    /// when the entered connection opens. Cancel keeps the stored connection.
    /// </summary>
    public class DatabaseConnectionPopup : Form
    {
        /// <summary>
        /// Replaced only by a passing OK; otherwise it stays what the constructor parsed or fell
        /// back to.
        /// </summary>
        private SqlConnectionStringBuilder _connection;

        private TextBox txtServer;
        private TextBox txtDatabase;
        private RadioButton rbWindows;
        private RadioButton rbSql;
        private TextBox txtUser;
        private TextBox txtPassword;
        private Button btnOk;
        private Button btnCancel;

        public DatabaseConnectionPopup(string connectionString)
        {
            try
            {
                _connection = new SqlConnectionStringBuilder(connectionString ?? string.Empty);
            }
            catch (Exception ex)
            {
                // The builder throws on a malformed string, for example one with an unknown
                // keyword.
                SC_Trace.Write("Stored connection string can't be read: {0}", ex.Message);
                _connection = new SqlConnectionStringBuilder();
                _connection.IntegratedSecurity = true;
            }
            // Must run before FillFields, which writes into the controls this creates; reversed,
            // FillFields would hit null fields.
            InitializeComponent();
            FillFields();
        }

        /// <summary>
        /// The connection entered (or the stored one when the dialog was cancelled); ToString
        /// gives the connection string.
        /// </summary>
        public SqlConnectionStringBuilder Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// Runs the same test as OK, but only traces a failure and shows nothing.
        /// </summary>
        public bool TestConnection(string connectionString)
        {
            DatabaseFunctions dbFunctions = new DatabaseFunctions();
            if (dbFunctions.TestServerConnection(connectionString))
            {
                return true;
            }
            SC_Trace.Write("Connection test failed: {0}", dbFunctions.Dbexception);
            return false;
        }

        #region Private
        private void InitializeComponent()
        {
            Text = "Database connection";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 230);

            txtServer = AddField("SQL Server:", 15);
            txtDatabase = AddField("Database:", 45);

            rbWindows = new RadioButton { Text = "Windows authentication", Location = new Point(15, 78), AutoSize = true };
            rbSql = new RadioButton { Text = "SQL authentication", Location = new Point(190, 78), AutoSize = true };
            rbWindows.CheckedChanged += (s, e) => EnableLogin();
            Controls.Add(rbWindows);
            Controls.Add(rbSql);

            txtUser = AddField("User name:", 110);
            txtPassword = AddField("Password:", 140);
            txtPassword.UseSystemPasswordChar = true;

            btnOk = new Button { Text = "OK", Location = new Point(200, 190), Size = new Size(75, 25) };
            btnCancel = new Button { Text = "Cancel", Location = new Point(290, 190), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOk.Click += BtnOkClick;
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private TextBox AddField(string label, int top)
        {
            // The label sits 3 px lower so its text lines up with the box.
            Controls.Add(new Label { Text = label, Location = new Point(15, top + 3), AutoSize = true });
            TextBox box = new TextBox { Location = new Point(120, top), Size = new Size(245, 20) };
            Controls.Add(box);
            return box;
        }

        private void FillFields()
        {
            txtServer.Text = _connection.DataSource;
            txtDatabase.Text = _connection.InitialCatalog;
            // Setting Checked to the value it already has raises no CheckedChanged, so EnableLogin
            // is also called directly at the end.
            rbWindows.Checked = _connection.IntegratedSecurity;
            rbSql.Checked = !_connection.IntegratedSecurity;
            txtUser.Text = _connection.UserID;
            txtPassword.Text = _connection.Password;
            EnableLogin();
        }

        private void EnableLogin()
        {
            txtUser.Enabled = rbSql.Checked;
            txtPassword.Enabled = rbSql.Checked;
        }

        private string EnteredConnection()
        {
            // Server and database are trimmed; user and password are passed as typed. With Windows
            // chosen, the login fields are ignored even if they hold text.
            return rbSql.Checked
                ? DatabaseFunctions.GenerateConnectionString(txtServer.Text.Trim(), txtDatabase.Text.Trim(), txtUser.Text, txtPassword.Text)
                : DatabaseFunctions.GenerateConnectionString(txtServer.Text.Trim(), txtDatabase.Text.Trim());
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            string entered = EnteredConnection();
            DatabaseFunctions dbFunctions = new DatabaseFunctions();
            if (!dbFunctions.TestServerConnection(entered))
            {
                // The dialog stays open so the entry can be corrected or cancelled.
                MsgBox.Show(this, "Could not connect to the database: " + dbFunctions.Dbexception, MsgBoxType.Failure);
                return;
            }
            // The tested string itself becomes the new connection, so Connection returns exactly
            // what opened.
            _connection = new SqlConnectionStringBuilder(entered);
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
    }
}
