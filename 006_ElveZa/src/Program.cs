using System;
using System.Windows.Forms;

namespace ElveZa
{
	static class Program
	{
		/// <summary>
		/// Runs the configuration window.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainConfig());
		}
	}
}
