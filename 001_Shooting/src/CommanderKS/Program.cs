using System;
using System.Windows.Forms;

namespace CommanderKS
{
	static class Program
	{
		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Command-line arguments are handed unchanged to the main form.
			Application.Run(new frmMono(args));
		}
	}
}
