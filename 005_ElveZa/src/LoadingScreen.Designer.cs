using System.Drawing;

namespace ElveZa
{
    partial class LoadingScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadingScreen));
            this.lbl_Loading = new System.Windows.Forms.Label();
            this.controllerPictureBox1 = new ElveZa.ControllerPictureBox(this.components);
            this.SuspendLayout();
            // 
            // lbl_Loading
            // 
            this.lbl_Loading.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Loading.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lbl_Loading.Location = new System.Drawing.Point(4, 192);
            this.lbl_Loading.Name = "lbl_Loading";
            this.lbl_Loading.Size = new System.Drawing.Size(311, 20);
            this.lbl_Loading.Text = "Loading:";
            this.lbl_Loading.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // controllerPictureBox1
            // 
            this.controllerPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("controllerPictureBox1.Image")));
            this.controllerPictureBox1.Location = new System.Drawing.Point(5, 34);
            this.controllerPictureBox1.Name = "controllerPictureBox1";
            this.controllerPictureBox1.Size = new System.Drawing.Size(308, 72);
            this.controllerPictureBox1.TransparencyColor = System.Drawing.Color.White;
            this.controllerPictureBox1.TransparencyEnabled = true;
            // 
            // LoadingScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(223)))), ((int)(((byte)(238)))));
            this.ClientSize = new System.Drawing.Size(318, 215);
            this.ControlBox = false;
            this.Controls.Add(this.controllerPictureBox1);
            this.Controls.Add(this.lbl_Loading);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadingScreen";
            this.Text = "LoadingScreen";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lbl_Loading;
        private ElveZa.ControllerPictureBox controllerPictureBox1;



    }
}
