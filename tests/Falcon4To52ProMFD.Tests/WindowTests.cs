/*
 * Drives the settings window through its combo boxes and text boxes, as a user would. Each choice
 * must land in Form1's static mfdPages and lights tables and come back when its page or LED is
 * chosen again. Closing the window must write settings.cfg into the current folder, and a new
 * window there must load it, while a missing file or a cancelled save changes nothing. The device
 * list must follow DIRECTOUTPUT_DEVICES and the driver's device-change callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Falcon4X52ProMFD;
using Xunit;

public class WindowTests
{
	[Fact]
	public void WindowOpensWithListsFilledAndDefaultsSet()
	{
		Window w = new Window();
		// The lists offer 77 MFD line choices, 39 LED conditions and up to 10 pages.
		Assert.Equal( 77, w.Box( "mfd1" ).Items.Count );
		Assert.Equal( 39, w.Box( "cond9" ).Items.Count );
		Assert.Equal( 10, w.Box( "pageCount" ).Items.Count );
		Assert.Equal( new object[] { "Page 1" }, w.Box( "pageNum" ).Items.Cast<object>() );
		Assert.Equal( new object[] { "X52 Pro 1" }, w.Box( "saitekDevice" ).Items.Cast<object>() );
		Assert.Equal( 2, w.Box( "mfdFreq" ).SelectedIndex );
		Assert.Equal( "Indicated Airspeed", w.Box( "mfd1" ).Text );
		Assert.Equal( "KIAS", w.Get<TextBox>( "mfd1pre" ).Text );
		Assert.Equal( "Stopped", w.Status );
		w.Close();
	}

	[Fact]
	public unsafe void PageKeepsItsLinesWhenChosenAgain()
	{
		Window w = new Window();
		// Index 2 means three pages, so the page list then holds three entries.
		w.Box( "pageCount" ).SelectedIndex = 2;
		Assert.Equal( 3, w.Box( "pageNum" ).Items.Count );
		w.Box( "pageNum" ).SelectedIndex = 1;
		// Choosing option 6 fills the prefix box with its default label. Editing the box is then
		// stored in page 2's entry as a char array.
		w.Box( "mfd2" ).SelectedIndex = 6;
		Assert.Equal( "MACH", w.Get<TextBox>( "mfd2pre" ).Text );
		w.Get<TextBox>( "mfd2pre" ).Text = "M";
		Assert.Equal( 6, Form1.mfdPages[1].mfd2 );
		Assert.Equal( "M", new string( Form1.mfdPages[1].mfd2pre ) );

		w.Box( "pageNum" ).SelectedIndex = 0;
		// Page 1 keeps its own second line, ALT at index 4, untouched by the edits to page 2.
		Assert.Equal( 4, w.Box( "mfd2" ).SelectedIndex );
		Assert.Equal( "ALT", w.Get<TextBox>( "mfd2pre" ).Text );
		w.Box( "pageNum" ).SelectedIndex = 1;
		Assert.Equal( 6, w.Box( "mfd2" ).SelectedIndex );
		Assert.Equal( "M", w.Get<TextBox>( "mfd2pre" ).Text );

		// Fewer pages keep a page that is still there.
		w.Box( "pageCount" ).SelectedIndex = 0;
		Assert.Equal( 0, w.Box( "pageNum" ).SelectedIndex );
		w.Close();
	}

	[Fact]
	public void LedKeepsItsRulesWhenChosenAgain()
	{
		Window w = new Window();
		w.Box( "ledName" ).SelectedIndex = 1;
		// LED 1 offers five colours and LED 0 offers three, so the colour list is rebuilt whenever
		// the LED changes.
		Assert.Equal( 5, w.Box( "defaultColor" ).Items.Count );
		w.Box( "defaultColor" ).SelectedIndex = 2;
		w.Box( "cond1" ).SelectedIndex = 5;
		w.Box( "cond1color" ).SelectedIndex = 4;
		w.Box( "cond1blink" ).SelectedIndex = 2;
		// The list shows capitalised names such as "Green", while the table stores lower-case
		// ones.
		Assert.Equal( "green", Form1.lights[1].default_color );
		Assert.Equal( 5, Form1.lights[1].cond1 );
		Assert.Equal( "red", Form1.lights[1].color1 );
		Assert.Equal( 2, Form1.lights[1].blink1 );

		w.Box( "ledName" ).SelectedIndex = 0;
		Assert.Equal( 3, w.Box( "defaultColor" ).Items.Count );
		Assert.Equal( 0, w.Box( "cond1" ).SelectedIndex );
		w.Box( "ledName" ).SelectedIndex = 1;
		Assert.Equal( "Green", w.Box( "defaultColor" ).Text );
		Assert.Equal( 5, w.Box( "cond1" ).SelectedIndex );
		Assert.Equal( "Red", w.Box( "cond1color" ).Text );
		Assert.Equal( 2, w.Box( "cond1blink" ).SelectedIndex );
		w.Close();
	}

	[Fact]
	public unsafe void SettingsAreSavedOnCloseAndLoadedAtStart()
	{
		Window w = new Window();
		// The settings to save are the Falcon type, a 1000 ms refresh at mfdFreq index 3, and two
		// pages. They also include page 2's third line and first prefix, and LED 10's default
		// colour and ninth rule.
		w.Box( "falconType" ).SelectedIndex = 3;
		w.Box( "mfdFreq" ).SelectedIndex = 3;
		w.Box( "pageCount" ).SelectedIndex = 1;
		w.Box( "pageNum" ).SelectedIndex = 1;
		w.Box( "mfd3" ).SelectedIndex = 59;
		w.Get<TextBox>( "mfd1pre" ).Text = "SPEED";
		w.Box( "ledName" ).SelectedIndex = 10;
		w.Box( "defaultColor" ).SelectedIndex = 2;
		w.Box( "cond9" ).SelectedIndex = 38;
		w.Box( "cond9color" ).SelectedIndex = 1;
		w.Box( "cond9blink" ).SelectedIndex = 3;
		w.Box( "pageNum" ).SelectedIndex = 0;
		w.Close();
		// Close writes the file into the current folder, which Window set to its own temporary
		// folder.
		Assert.True( File.Exists( Path.Combine( w.folder, "settings.cfg" ) ) );

		// A second window opened in the same folder reads the file at start.
		Window again = new Window( w.folder );
		Assert.Equal( 3, again.Box( "falconType" ).SelectedIndex );
		Assert.Equal( 1000, again.form.mfdSleep() );
		Assert.Equal( 2, again.form.mfdPageCount() );
		Assert.Equal( 59, Form1.mfdPages[1].mfd3 );
		Assert.Equal( "SPEED", new string( Form1.mfdPages[1].mfd1pre ) );
		Assert.Equal( "", new string( Form1.mfdPages[1].mfd3pre ) );
		Assert.Equal( "KIAS", new string( Form1.mfdPages[0].mfd1pre ) );
		// Index 2 of LED 10's colour list is "on" and index 1 of its rule colours is "off".
		Assert.Equal( "on", Form1.lights[10].default_color );
		Assert.Equal( 38, Form1.lights[10].cond9 );
		Assert.Equal( "off", Form1.lights[10].color9 );
		Assert.Equal( 3, Form1.lights[10].blink9 );
		Assert.Equal( "red", Form1.lights[1].color1 );
		// The page and LED shown at close also come back: page 1 and LED 10, named Fire.
		Assert.Equal( 0, again.Box( "pageNum" ).SelectedIndex );
		Assert.Equal( "Fire", again.Box( "ledName" ).Text );

		// A file that is not there changes nothing.
		again.form.loadSettings( again.form.stringToCharArray( "missing.cfg" ) );
		Assert.Equal( 3, again.Box( "falconType" ).SelectedIndex );
		Assert.Equal( 59, Form1.mfdPages[1].mfd3 );

		// "Save Settings..." cancelled writes nothing.
		File.Delete( Path.Combine( w.folder, "settings.cfg" ) );
		// The timer ticks on the UI thread while the dialog opened by saveButton runs its own
		// message loop. It closes the first modal form it finds, so that PerformClick can return
		// without a file being chosen.
		Timer cancel = new Timer();
		cancel.Tick += delegate
		{
			foreach( Form dialog in Application.OpenForms )
			{
				if( dialog.Modal )
				{
					dialog.Close();
					break;
				}
			}
		};
		cancel.Start();
		again.Get<Button>( "saveButton" ).PerformClick();
		cancel.Stop();
		Assert.False( File.Exists( Path.Combine( w.folder, "settings.cfg" ) ) );
		again.Close();
	}

	[Fact]
	public void DeviceListFollowsTheDriverAndStartDrivesTheChosenDevice()
	{
		// DIRECTOUTPUT_DEVICES sets how many devices the driver reports, and the list names them
		// X52 Pro 1 upward.
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_DEVICES", "2" );
		Window w = new Window();
		string log = Path.Combine( w.folder, "directoutput.log" );
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_LOG", log );
		Assert.Equal( new object[] { "X52 Pro 1", "X52 Pro 2" }, w.Box( "saitekDevice" ).Items.Cast<object>() );
		Assert.Equal( 0, w.Box( "saitekDevice" ).SelectedIndex );
		w.Box( "saitekDevice" ).SelectedIndex = 1;

		// A device plugged in: the driver's callback refreshes the list and the choice stays.
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_DEVICES", "3" );
		// Calls the driver's device-change callback directly, with true for a device added;
		// WaitFor pumps messages until the list has been refreshed.
		Globals.deviceChange( IntPtr.Zero, true, IntPtr.Zero );
		Assert.True( w.WaitFor( () => w.Box( "saitekDevice" ).Items.Count == 3 ) );
		Assert.Equal( 1, w.Box( "saitekDevice" ).SelectedIndex );

		w.Get<Button>( "startButton" ).PerformClick();
		// List index 1 is driven as device 2, and the second click stops the loop.
		Assert.True( w.WaitFor( () => File.Exists( log ) && File.ReadAllText( log ).Contains( "device 2 page 0 added \"Page 1\" active" ) ) );
		w.Get<Button>( "startButton" ).PerformClick();

		// The chosen device unplugged: the first is chosen.
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_DEVICES", "1" );
		// false reports a device removed; with only one device left, the selection falls back to
		// index 0.
		Globals.deviceChange( IntPtr.Zero, false, IntPtr.Zero );
		Assert.True( w.WaitFor( () => w.Box( "saitekDevice" ).Items.Count == 1 ) );
		Assert.Equal( 0, w.Box( "saitekDevice" ).SelectedIndex );
		// Cleared so that later tests see the default single device.
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_DEVICES", null );
		w.Close();
	}
}
