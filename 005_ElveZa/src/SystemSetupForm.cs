/*
 * Modal picker that MainForm shows when the host offers more than one system. Systems must be
 * assigned before the form loads, because assigning it fills the list; Load then selects the first
 * entry and starts a one-second countdown. Pressing Enter returns the highlighted name in
 * SelectedSystem. If the countdown reaches zero, it returns an empty string, which MainForm
 * replaces with the host's last system.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
namespace ElveZa
{
    public class SystemSetupForm : System.Windows.Forms.Form
    {
		#region Variables
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private ControllerPictureBox controllerPictureBox1;
        private ControllerPictureBox controllerPictureBox2;
        private hhPanel panel1;

        private string[] _Systems;
        private string _SelectedSystem;
        /// <summary>
        /// Starting value in seconds. Each one-second tick removes one, so the form closes after
        /// about 45 seconds without Enter.
        /// </summary>
        private int _Countdown = 45;
        private string resTimeLeft = Resources.GetString("SysSetupForm_TimeLeft");
		#endregion
		#region Other Form Code
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemSetupForm));
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.timer1 = new System.Windows.Forms.Timer();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.controllerPictureBox2 = new ElveZa.ControllerPictureBox(this.components);
            this.controllerPictureBox1 = new ElveZa.ControllerPictureBox(this.components);
            this.panel1 = new ElveZa.hhPanel();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Name = "listBox1";
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // controllerPictureBox2
            // 
            resources.ApplyResources(this.controllerPictureBox2, "controllerPictureBox2");
            this.controllerPictureBox2.Name = "controllerPictureBox2";
            this.controllerPictureBox2.TransparencyColor = System.Drawing.Color.White;
            this.controllerPictureBox2.TransparencyEnabled = true;
            // 
            // controllerPictureBox1
            // 
            resources.ApplyResources(this.controllerPictureBox1, "controllerPictureBox1");
            this.controllerPictureBox1.Name = "controllerPictureBox1";
            this.controllerPictureBox1.TransparencyColor = System.Drawing.Color.White;
            this.controllerPictureBox1.TransparencyEnabled = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // SystemSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.controllerPictureBox2);
            this.Controls.Add(this.controllerPictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemSetupForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SystemSetupForm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SystemSetupForm_KeyUp);
            this.ResumeLayout(false);

		}
		#endregion
        #region Properties
        public int Countdown
        {
            get
            {
                return _Countdown;
            }
            set
            {
                _Countdown = value;
            }
        }

        public string[] Systems
        {
            get
            {
                return _Systems;
            }
            set
            {
                _Systems = null;
                // Assigning Systems refills the list box at once.
                _Systems = value;
                this.PopulateSystems();
            }
        }

        public string SelectedSystem
        {
            get
            {
                return _SelectedSystem;
            }
            set
            {
                _SelectedSystem = value;
            }
        }
        #endregion
        #region Main Form Code
        public SystemSetupForm()
        {
            InitializeComponent();
            // Shows the starting count before the first tick. A Countdown value set later is shown
            // only from the next tick onward.
            this.label1.Text = string.Format(resTimeLeft, this._Countdown);
            // hack for Korean fonts
            try
            {
                // For Korean cultures, the two labels and the list switch to the generic
                // sans-serif font, keeping their size and style.
                if (CultureInfo.CurrentCulture.Name.StartsWith("ko"))
                {
                    this.label1.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, this.label1.Font.Size, this.label1.Font.Style);
                    this.label2.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, this.label2.Font.Size, this.label2.Font.Style);
                    this.listBox1.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, this.listBox1.Font.Size, this.listBox1.Font.Style);
                }
            }
            catch { }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this._Countdown--;
            this.label1.Text = string.Format(resTimeLeft, this._Countdown);

            // Using <= 0 also closes the form on the first tick if Countdown was set to zero or
            // below, because 0 becomes -1.
            if (this._Countdown <= 0)
            {
                this._SelectedSystem = string.Empty;
                this.timer1.Enabled = false;
                this.Close();
            }
        }

        private void SystemSetupForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                // Enter takes whatever entry is highlighted; stopping the timer keeps a pending
                // tick from overwriting the choice.
                this._SelectedSystem = this.listBox1.SelectedItem as string;
                this.timer1.Enabled = false;
                this.Close();
            }
        }

        private void SystemSetupForm_Load(object sender, EventArgs e)
        {
            // Throws when Systems was never assigned. Setting SelectedIndex to 0 also needs at
            // least one entry in the list.
            if (this._Systems == null)
                throw new Exception("System is not initialized");

            this.listBox1.SelectedIndex = 0;
            this.listBox1.Focus();
            this.timer1.Enabled = true;
        }

		private void PopulateSystems()
		{
            this.listBox1.Items.Clear();
			for(int i=0;i<_Systems.Length;i++)
			{
                this.listBox1.Items.Add(this._Systems[i]);
			}
		}

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            // The ellipse is sized to the form's Width and Height, not the panel's.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(33, 217, 33)))
                e.Graphics.FillEllipse(brush, 0, 0, Width, Height);
        }
		#endregion

    }

    internal class hhPanel : System.Windows.Forms.Panel
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush greenBrush = new SolidBrush(Color.FromArgb(33, 217, 33));
            int size = 6;
            // Centres a 12-pixel circle: a 40x30 panel gives ellX 14 and ellY 9, so the circle
            // spans 14–26 by 9–21.
            int ellX = (this.Width / 2) - size;
            int ellY = (this.Height / 2) - size;
            Rectangle cir = new Rectangle(ellX, ellY, (2 * size), (2 * size));
            e.Graphics.FillEllipse(greenBrush, cir);
            greenBrush.Dispose();
            base.OnPaint(e);
        }
    }
}
