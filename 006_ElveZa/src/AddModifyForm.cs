/*
 * The dialog MainConfig opens to add or modify the data-system login of one console: serial number
 * (fixed when ModifyOnly), database, user name and password. OK copies the fields into Credentials.
 */
using System;
using System.Windows.Forms;

namespace ElveZa
{
	public class AddModifyForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lb_SerialNumber;
		private System.Windows.Forms.Label lb_Database;
		private System.Windows.Forms.Label lb_UserName;
		private System.Windows.Forms.Label lb_Password;
		private System.Windows.Forms.TextBox tb_SerialNumber;
		private System.Windows.Forms.TextBox tb_Database;
		private System.Windows.Forms.TextBox tb_UserName;
		private System.Windows.Forms.TextBox tb_Password;
		private System.Windows.Forms.Button bt_OK;
		private System.Windows.Forms.Button bt_Cancel;
		/// <summary>
		/// Starts as a fresh, empty object, so OK has somewhere to write even when Credentials is
		/// never assigned; the boxes then start empty.
		/// </summary>
		private LCCEmpowerCredentials credentials = new LCCEmpowerCredentials();

		public AddModifyForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// When true the serial number of the credentials cannot be changed.
		/// </summary>
		public bool ModifyOnly
		{
			// ModifyOnly keeps no flag of its own and simply mirrors the text box, so it can be
			// set before or after Credentials.
			get { return tb_SerialNumber.ReadOnly; }
			set { tb_SerialNumber.ReadOnly = value; }
		}

		/// <summary>
		/// The credentials shown in the fields; OK writes the fields back into them.
		/// </summary>
		public LCCEmpowerCredentials Credentials
		{
			get { return credentials; }
			set
			{
				// The caller's object itself is kept, not a copy, so OK edits it in place; a null
				// value throws on the next line.
				credentials = value;
				tb_SerialNumber.Text = credentials.LCCSerialNumber;
				tb_Database.Text = credentials.Database;
				tb_UserName.Text = credentials.UserName;
				tb_Password.Text = credentials.Password;
			}
		}

		private void InitializeComponent()
		{
			this.lb_SerialNumber = new System.Windows.Forms.Label();
			this.lb_Database = new System.Windows.Forms.Label();
			this.lb_UserName = new System.Windows.Forms.Label();
			this.lb_Password = new System.Windows.Forms.Label();
			this.tb_SerialNumber = new System.Windows.Forms.TextBox();
			this.tb_Database = new System.Windows.Forms.TextBox();
			this.tb_UserName = new System.Windows.Forms.TextBox();
			this.tb_Password = new System.Windows.Forms.TextBox();
			this.bt_OK = new System.Windows.Forms.Button();
			this.bt_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// labels
			//
			this.lb_SerialNumber.Location = new System.Drawing.Point(12, 15);
			this.lb_SerialNumber.Size = new System.Drawing.Size(100, 20);
			this.lb_SerialNumber.Text = "Serial number:";
			this.lb_Database.Location = new System.Drawing.Point(12, 45);
			this.lb_Database.Size = new System.Drawing.Size(100, 20);
			this.lb_Database.Text = "Database:";
			this.lb_UserName.Location = new System.Drawing.Point(12, 75);
			this.lb_UserName.Size = new System.Drawing.Size(100, 20);
			this.lb_UserName.Text = "User name:";
			this.lb_Password.Location = new System.Drawing.Point(12, 105);
			this.lb_Password.Size = new System.Drawing.Size(100, 20);
			this.lb_Password.Text = "Password:";
			//
			// text boxes
			//
			this.tb_SerialNumber.Location = new System.Drawing.Point(115, 12);
			this.tb_SerialNumber.Name = "tb_SerialNumber";
			this.tb_SerialNumber.Size = new System.Drawing.Size(180, 20);
			this.tb_Database.Location = new System.Drawing.Point(115, 42);
			this.tb_Database.Name = "tb_Database";
			this.tb_Database.Size = new System.Drawing.Size(180, 20);
			this.tb_UserName.Location = new System.Drawing.Point(115, 72);
			this.tb_UserName.Name = "tb_UserName";
			this.tb_UserName.Size = new System.Drawing.Size(180, 20);
			this.tb_Password.Location = new System.Drawing.Point(115, 102);
			this.tb_Password.Name = "tb_Password";
			this.tb_Password.PasswordChar = '*';
			this.tb_Password.Size = new System.Drawing.Size(180, 20);
			//
			// bt_OK
			//
			this.bt_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bt_OK.Location = new System.Drawing.Point(139, 140);
			this.bt_OK.Name = "bt_OK";
			this.bt_OK.Size = new System.Drawing.Size(75, 23);
			this.bt_OK.Text = "OK";
			this.bt_OK.Click += new System.EventHandler(this.bt_OK_Click);
			//
			// bt_Cancel
			//
			this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bt_Cancel.Location = new System.Drawing.Point(220, 140);
			this.bt_Cancel.Name = "bt_Cancel";
			this.bt_Cancel.Size = new System.Drawing.Size(75, 23);
			this.bt_Cancel.Text = "Cancel";
			//
			// AddModifyForm
			//
			this.AcceptButton = this.bt_OK;
			this.CancelButton = this.bt_Cancel;
			this.ClientSize = new System.Drawing.Size(310, 175);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lb_SerialNumber, this.lb_Database, this.lb_UserName, this.lb_Password,
				this.tb_SerialNumber, this.tb_Database, this.tb_UserName, this.tb_Password,
				this.bt_OK, this.bt_Cancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddModifyForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Login";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Both the OK button and Enter (AcceptButton) run this before the dialog closes with OK.
		/// Cancel never reaches it, so the object stays unchanged. Nothing is checked, so an empty
		/// serial number is accepted.
		/// </summary>
		private void bt_OK_Click(object sender, System.EventArgs e)
		{
			credentials.LCCSerialNumber = tb_SerialNumber.Text;
			credentials.Database = tb_Database.Text;
			credentials.UserName = tb_UserName.Text;
			credentials.Password = tb_Password.Text;
		}
	}
}
