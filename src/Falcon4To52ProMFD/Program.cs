/*
 * Creates a Form1, stores it in Globals.form, then runs it as the application's main window.
 */
using System;
using System.Windows.Forms;


namespace Falcon4X52ProMFD
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Globals.form = new Form1();
			Application.Run( Globals.form );
		}
	}
}
