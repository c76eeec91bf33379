/*
 * Runs the whole update loop from the Start button. Falcon's data comes from a text file named by
 * F4SHAREDMEM_FILE, and each write to the device is read back from the log named by
 * DIRECTOUTPUT_LOG. The test sets up two MFD pages and three lights and waits for the expected
 * lines. It then changes the file and waits for the display to follow, and finally deletes the
 * file, stops, and checks that nothing more is written.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Falcon4X52ProMFD;
using Xunit;

public class UpdateLoopTests
{
	[Fact]
	public void StartShowsFalconOnTheMfdAndLedsUntilStop()
	{
		Window w = new Window();
		string falcon = Path.Combine( w.folder, "falcon.txt" );
		string log = Path.Combine( w.folder, "directoutput.log" );
		Func<string, bool> logged = line => File.Exists( log ) && File.ReadAllText( log ).Contains( line );
		// Yaw 1.5708 rad shows as HDG 90, and z of -12000 shows as ALT 12000.
		File.WriteAllLines( falcon, new[] { "kias = 350", "z = -12000", "yaw = 1.5708", "gearPos = 1" } );
		Environment.SetEnvironmentVariable( "F4SHAREDMEM_FILE", falcon );
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_LOG", log );
		w.Box( "pageCount" ).SelectedIndex = 1;
		// Page 2 shows three horizon rows: level flight gives a blank row 0 and an all-ground row
		// 2.
		Form1.mfdPages[1].set( 69, 70, 71, "", "", "" );
		Form1.lights[0].set( "on", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0, 0, "off", 0 );
		Form1.lights[2].set( "green", 0, 21, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0 );
		Form1.lights[3].set( "yellow", 0, 21, "unchanged", 0, 21, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0, 0, "red", 0 );

		w.Get<Button>( "startButton" ).PerformClick();
		Assert.Equal( "Stop", w.Get<Button>( "startButton" ).Text );
		// Waits up to five seconds for the first pass to reach page 2 and for the status to read
		// Running before the remaining lines are checked.
		Assert.True( w.WaitFor( () => logged( "device 1 page 1 line 2" ) && w.Status == "Running" ) );
		string[] expected =
		{
			"device 1 page 0 added \"Page 1\" active",
			"device 1 page 1 added \"Page 2\"",
			"device 1 page 0 line 0 = \"KIAS         350\"",
			"device 1 page 0 line 1 = \"ALT        12000\"",
			"device 1 page 0 line 2 = \"HDG           90\"",
			"device 1 page 1 line 0 = \"                \"",
			"device 1 page 1 line 2 = \"################\"",
			"device 1 page 0 led 0 = 1",
			"device 1 page 1 led 0 = 1",
			"device 1 page 0 led 3 = 1",
			"device 1 page 0 led 4 = 0",
			"device 1 page 0 led 15 = 1",
			"device 1 page 0 led 16 = 0",
		};
		foreach( string line in expected )
		{
			Assert.True( logged( line ), line );
		}
		// No write to LED 1 is expected with these light settings.
		Assert.False( logged( "led 1 " ) );

		// Falcon's data changes: the MFD and the LEDs follow.
		File.WriteAllLines( falcon, new[] { "kias = 400", "z = -12000", "yaw = 1.5708", "gearPos = 0", "pitch = 0.1745" } );
		Assert.True( w.WaitFor( () => logged( "device 1 page 0 line 0 = \"KIAS         400\"" ) ) );
		Assert.True( w.WaitFor( () => logged( "device 1 page 0 led 4 = 1" ) && logged( "device 1 page 1 line 1 = \"                \"" ) ) );

		// Falcon gone, then Stop.
		File.Delete( falcon );
		Assert.True( w.WaitFor( () => w.Status == "Waiting for Falcon..." ) );
		w.Get<Button>( "startButton" ).PerformClick();
		Assert.Equal( "Start", w.Get<Button>( "startButton" ).Text );
		Assert.Equal( "Stopped", w.Status );
		int length = File.ReadAllLines( log ).Length;
		File.WriteAllLines( falcon, new[] { "kias = 450" } );
		// After Stop, a fresh Falcon file left for 400 ms must add no lines to the log.
		System.Threading.Thread.Sleep( 400 );
		Assert.Equal( length, File.ReadAllLines( log ).Length );
		w.Close();
	}

	[Fact]
	public void StartWithoutDeviceSaysSo()
	{
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_DEVICES", "0" );
		Window w = new Window();
		w.Get<Button>( "startButton" ).PerformClick();
		Assert.Equal( "No Saitek device selected", w.Status );
		Assert.Equal( "Start", w.Get<Button>( "startButton" ).Text );
		// Environment variables are process-wide, so the device count is cleared for the tests
		// that follow.
		Environment.SetEnvironmentVariable( "DIRECTOUTPUT_DEVICES", null );
		w.Close();
	}
}
