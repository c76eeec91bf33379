using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Falcon4X52ProMFD;

[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

// Opens the program's window as Main does, in a folder of its own, and reaches its controls by name.
public class Window
{
	public Form1 form;
	public string folder;

	public Window() : this( Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), "f4x52-" + Guid.NewGuid() ) ).FullName )
	{
	}

	public Window( string folder )
	{
		this.folder = folder;
		// settings.cfg and the log go to the current directory. That directory and Globals.form
		// belong to the whole process, so tests run one at a time.
		Directory.SetCurrentDirectory( folder );
		// onDeviceChange posts to Globals.form, so it must point at this window.
		Globals.form = form = new Form1();
		form.Show();
		// Lets the form's load handlers run before the test reads any control.
		Application.DoEvents();
	}

	public T Get<T>( string name )
	{
		// A name with no matching private field throws a NullReferenceException here.
		return (T)typeof( Form1 ).GetField( name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( form );
	}

	public ComboBox Box( string name )
	{
		return Get<ComboBox>( name );
	}

	public string Status
	{
		get { return Get<Label>( "statusLabel" ).Text; }
	}

	// Pumps the window's messages until done() holds, for at most five seconds.
	public bool WaitFor( Func<bool> done )
	{
		DateTime end = DateTime.Now.AddSeconds( 5 );
		while( !done() && DateTime.Now < end )
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep( 20 );
		}
		// Checked once more so that a condition met on the last pass still counts.
		return done();
	}

	public void Close()
	{
		form.Close();
		Application.DoEvents();
	}
}
