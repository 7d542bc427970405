/*
 * The controller's message box: a top-most strip across the screen with the message above an
 * accept/cancel prompt, answered with the green-circle or red-square key. With OK both keys close
 * it with OK; with YesNo the green circle answers Yes and the red square No.
 */
using System.Drawing;
using System.Windows.Forms;
using ElveZa.CompactUtilities;

namespace ElveZa
{
	public enum ControllerMessageBoxButtons
	{
		OK,
		YesNo
	}

	public class ControllerMessageBox : BaseForm
	{
		private ControllerMessageBoxButtons _Buttons;
		private Label lbl_Message;
		private AcknowledgeMenuPanel amp_Keys;

		private ControllerMessageBox(string text, ControllerMessageBoxButtons buttons)
		{
			_Buttons = buttons;
			// YesNo passes the localized cancel prompt to the key panel; OK passes an empty
			// string, since the red square then gives OK as well.
			InitializeComponent(buttons == ControllerMessageBoxButtons.YesNo ? StandardResources.GetString("AckMenu_Cancel") : string.Empty);
			lbl_Message.Text = text;
		}

		public static DialogResult Show(string text)
		{
			return Show(text, ControllerMessageBoxButtons.OK);
		}

		public static DialogResult Show(string text, ControllerMessageBoxButtons buttons)
		{
			// ShowDialog blocks until a key handler sets DialogResult, which closes the modal box;
			// the using block disposes it once the result has been read.
			using (ControllerMessageBox box = new ControllerMessageBox(text, buttons))
			{
				return box.ShowDialog();
			}
		}

		public override void KeyPressGreenCircle()
		{
			// For example, the green circle answers Yes in a YesNo box and OK in an OK box.
			DialogResult = (_Buttons == ControllerMessageBoxButtons.YesNo) ? DialogResult.Yes : DialogResult.OK;
		}

		public override void KeyPressRedSquare()
		{
			// An OK box returns OK for either key, so its caller cannot tell the two keys apart.
			DialogResult = (_Buttons == ControllerMessageBoxButtons.YesNo) ? DialogResult.No : DialogResult.OK;
		}

		private void InitializeComponent(string cancelstring)
		{
			this.lbl_Message = new System.Windows.Forms.Label();
			this.amp_Keys = new AcknowledgeMenuPanel(StandardResources.GetString("AckMenu_Accept"), cancelstring);
			this.SuspendLayout();
			// 
			// lbl_Message
			// 
			this.lbl_Message.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lbl_Message.ForeColor = System.Drawing.Color.Navy;
			this.lbl_Message.Location = new System.Drawing.Point(10, 10);
			this.lbl_Message.Name = "lbl_Message";
			this.lbl_Message.Size = new System.Drawing.Size(300, 70);
			this.lbl_Message.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// amp_Keys
			// 
			this.amp_Keys.Location = new System.Drawing.Point(0, 80);
			this.amp_Keys.Name = "amp_Keys";
			this.amp_Keys.Size = new System.Drawing.Size(320, 40);
			// 
			// ControllerMessageBox
			// 
			this.ClientSize = new System.Drawing.Size(320, 120);
			this.Controls.Add(this.lbl_Message);
			this.Controls.Add(this.amp_Keys);
			this.Location = new System.Drawing.Point(0, 60);
			this.Name = "ControllerMessageBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ControllerMessageBox";
			this.ResumeLayout(false);
		}
	}
}
