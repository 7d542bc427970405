/*
 * Shows a label with a small LED image beside it. Setting CurrentLEDState, directly or through the
 * integer Selection, picks a GIF name for that state and loads it from the assembly's embedded
 * resources into the picture box. The constructor shows the image for the starting state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Drawing;

namespace ElveZa.CompactUtilities
{
	public class LEDStatusControl : System.Windows.Forms.UserControl
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbl_2;
		private ControllerPictureBox pbox_2;

		LEDState _CurrentLEDState;

		Assembly  _Assembly;
		Stream imgStream;
		#endregion Fields

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The LED image and its stream, made by UpdateLEDStates.
				Image img = pbox_2.Image;
				pbox_2.Image = null;
				if (img != null) img.Dispose();
				imgStream.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Dispose

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbl_2 = new System.Windows.Forms.Label();
			this.pbox_2 = new ControllerPictureBox(components);
			this.SuspendLayout();
			// 
			// lbl_2
			// 
			this.lbl_2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lbl_2.ForeColor = System.Drawing.Color.Navy;
			this.lbl_2.Location = new System.Drawing.Point(14, 16);
			this.lbl_2.Name = "lbl_2";
			this.lbl_2.Size = new System.Drawing.Size(50, 20);
			this.lbl_2.Text = "Running";
			this.lbl_2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pbox_2
			// 
			this.pbox_2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbox_2.Location = new System.Drawing.Point(54, 3);
			this.pbox_2.Name = "pbox_2";
			this.pbox_2.Size = new System.Drawing.Size(10, 10);
			this.pbox_2.TransparencyColor = System.Drawing.Color.White;
			this.pbox_2.TransparencyEnabled = true;
			// 
			// _LEDStatusControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(223)), ((System.Byte)(238)));
			this.Controls.Add(this.lbl_2);
			this.Controls.Add(this.pbox_2);
			this.Name = "LEDStatusControl";
			this.Size = new System.Drawing.Size(67, 35);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		#region Constructor
		public LEDStatusControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// For Korean support
			if(CultureInfo.CurrentCulture.Name.StartsWith("ko"))
				lbl_2.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 8F, System.Drawing.FontStyle.Regular);

			// set up images
			_Assembly = Assembly.GetExecutingAssembly();		

			// Loads the image for the zero value of _CurrentLEDState before any state has been
			// set.
			UpdateLEDStates();
		}
		#endregion Constructor

		#region Properties
		public override string Text
		{
			// Text reads and writes the label's text rather than the control's own.
			get	{ return lbl_2.Text; }
			set { lbl_2.Text = value; }
		}

		public LEDState CurrentLEDState
		{
			get	{ return _CurrentLEDState; }
			set
			{
				// The image is reloaded only when the state actually changes.
				if( _CurrentLEDState != value )
				{
					_CurrentLEDState = value;
					UpdateLEDStates();
				}
			}
		}

		public int Selection
		{
			// An integer view of CurrentLEDState; a value with no named state reaches the default
			// branch of UpdateLEDStates and shows the off image.
			get { return (int)CurrentLEDState; }
			set
			{
				try
				{
					CurrentLEDState = (LEDState)value;
				}
				catch
				{
					CurrentLEDState = LEDState.Off;
				}
			}
		}

		#endregion Properties

		#region Graphical Update

		void UpdateLEDStates()
		{
			string resourceName;

			switch( _CurrentLEDState )
			{
				case LEDState.Off:
					resourceName = "OffLED.gif";
					break;
				case LEDState.Green:
					resourceName = "GreenLED.gif";
					break;
				case LEDState.FlashingGreen:
					resourceName = "GreenFlashingLED.gif";
					break;
				case LEDState.Red:
					resourceName = "RedLED.gif";
					break;
				case LEDState.FlashingRed:
					resourceName = "RedFlashingLED.gif";
					break;
				default:
					resourceName = "OffLED.gif";
					break;
			}

			// Resource names are "ElveZa.Images." followed by the file name. The stream
			// stays open in imgStream because GDI+ needs the stream behind a Bitmap to remain open
			// while the image is in use; the image and stream it replaces are released.
			Image oldImg = pbox_2.Image;
			Stream oldStream = imgStream;
			imgStream = _Assembly.GetManifestResourceStream( "ElveZa.Images." + resourceName );
			Bitmap img = new Bitmap( imgStream );
			pbox_2.Image = img;
			if( oldImg != null ) oldImg.Dispose();
			if( oldStream != null ) oldStream.Dispose();
		}

		#endregion Graphical Update
}
}
