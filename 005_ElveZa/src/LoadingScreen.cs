/*
 * Shows a borderless startup form with a status label that callers update while the controller
 * loads.
 */
#region Instrument Using Statements

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using ElveZa.CompactUtilities;

#endregion Instrument Using Statements

namespace ElveZa
{
    public partial class LoadingScreen : Form
    {
        public LoadingScreen()
        {
            InitializeComponent();
            #region look and feel changes
            // korean does not like the tahoma style font
            if ( CultureInfo.CurrentCulture.Name.StartsWith("ko") )
            {
                lbl_Loading.Font = new Font(FontFamily.GenericSansSerif,10.0f, FontStyle.Italic );
            }
            #endregion
        }
        /// <summary>
        /// Refresh repaints the label at once, so each status appears even before the message loop
        /// redraws; under X a new window is painted only once its events are handled, which
        /// DoEvents does.
        /// </summary>
        public void SetLoadingText(string text)
        {
            lbl_Loading.Text = text;
            lbl_Loading.Refresh();
            Application.DoEvents();
        }
    }
}
