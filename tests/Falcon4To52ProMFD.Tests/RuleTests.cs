/*
 * Checks Form1's rule code one call at a time, with no window shown. mfdString turns a FlightData
 * into one MFD line of up to 16 characters, checkCondition decides whether an LED condition holds,
 * and setLightValues turns a colour and a blink phase into two LED states. Each test fills a
 * FlightData by hand with only the fields its case needs. It compares the result with an exact
 * string, so padding and cutting are checked too.
 */
using System;
using System.Drawing;
using F4SharedMem;
using Falcon4X52ProMFD;
using Xunit;

public class RuleTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new RuleTests for every test, so each test gets its own Form1, which Dispose
	/// releases.
	/// </summary>
	Form1 form = new Form1();

	public void Dispose()
	{
		form.Dispose();
	}

	unsafe string Line( FlightData fd, int option, string label = null, Bitmap hrzn = null )
	{
		// The buffer holds 16 display characters plus a terminating null. new string(char*) stops
		// at the first null, so a shorter line comes back short, as "just text" does.
		char* str = stackalloc char[17];
		form.mfdString( str, fd, hrzn, option, label ?? Form1.optionLabels[option] );
		return new string( str );
	}

	[Fact]
	public void MfdStringPutsTheValueRightOfThePrefix()
	{
		FlightData fd = new FlightData();
		// Yaw is in radians: -1 degree wraps to 359, and 359.6 degrees rounds to 360, which wraps
		// to 0.
		fd.yaw = (float)( -1 * Math.PI / 180 );
		Assert.Equal( "HDG          359", Line( fd, 1 ) );
		fd.yaw = (float)( 359.6 * Math.PI / 180 );
		Assert.Equal( "HDG            0", Line( fd, 1 ) );
		fd.xDot = 0;
		fd.yDot = -100;
		// A velocity of xDot 0 and yDot -100 gives a track of 270 and a ground speed shown as 59.
		Assert.Equal( "GTRK         270", Line( fd, 16 ) );
		Assert.Equal( "GS            59", Line( fd, 8 ) );

		fd.gearPos = 0;
		Assert.Equal( "GEAR          UP", Line( fd, 31 ) );
		fd.gearPos = 0.5f;
		Assert.Equal( "GEAR      MOVING", Line( fd, 31 ) );
		fd.gearPos = 1;
		Assert.Equal( "GEAR        DOWN", Line( fd, 31 ) );

		fd.total = 3000;
		Assert.Equal( "ENDUR      --:--", Line( fd, 24 ) );
		fd.fuelFlow = 2400;
		// 3000 of fuel at a flow of 2400 an hour lasts 1.25 hours, shown as 1:15; with a flow of
		// zero the line shows --:--.
		Assert.Equal( "ENDUR       1:15", Line( fd, 24 ) );

		fd.DEDLines[1] = "UHF  292.30   STPT  5 ";
		// Both the DED line and a prefix longer than 16 characters are cut at 16.
		Assert.Equal( "UHF  292.30   ST", Line( fd, 60 ) );
		Assert.Equal( "A long prefix te", Line( fd, 5, "A long prefix text" ) );
		Assert.Equal( "just text", Line( fd, 0, "just text" ) );
		fd.ChaffCount = 30;
		fd.FlareCount = 15;
		Assert.Equal( "C/F        30/15", Line( fd, 38 ) );

		fd.RwrObjectCount = 2;
		fd.lethality[0] = 1;
		fd.lethality[2] = 1;
		fd.selected[1] = 1;
		fd.bearing[1] = (float)( -Math.PI / 2 );
		// Only the first RwrObjectCount contacts count. lethality[2] lies past the two contacts,
		// so one is lethal, and the selected contact at -π/2 shows a bearing of 270.
		Assert.Equal( "LETHAL         1", Line( fd, 56 ) );
		Assert.Equal( "SEL          270", Line( fd, 58 ) );
	}

	[Fact]
	public void HorizonLinesShowGroundAsHash()
	{
		using( Bitmap hrzn = new Bitmap( 16, 3 ) )
		{
			using( Graphics g = Graphics.FromImage( hrzn ) )
			{
				g.Clear( Color.White );
				g.FillRectangle( Brushes.Black, 0, 1, 4, 2 );
				g.FillRectangle( Brushes.Black, 12, 2, 4, 1 );
			}
			FlightData fd = new FlightData();
			// Options 69 to 71 each read one row of the 16×3 bitmap, with a black pixel giving
			// '#'. Row 0 is all white, row 1 holds the left block, and row 2 holds both blocks.
			Assert.Equal( "                ", Line( fd, 69, null, hrzn ) );
			Assert.Equal( "####            ", Line( fd, 70, null, hrzn ) );
			Assert.Equal( "####        ####", Line( fd, 71, null, hrzn ) );
		}
	}

	[Fact]
	public void CheckConditionReadsBitsContactsAndThresholds()
	{
		FlightData fd = new FlightData();
		Assert.False( form.checkCondition( fd, 0 ) );
		Assert.False( form.checkCondition( fd, 1 ) );
		// Bits 0 and 26 set make conditions 1 and 4 hold, but not 5.
		fd.lightBits = 0x1 | 1 << 26;
		Assert.True( form.checkCondition( fd, 1 ) );
		Assert.True( form.checkCondition( fd, 4 ) );
		Assert.False( form.checkCondition( fd, 5 ) );

		// RWR: only the first RwrObjectCount contacts count.
		fd.selected[3] = 1;
		fd.lethality[3] = 1;
		fd.missileActivity[3] = 1;
		fd.RwrObjectCount = 3;
		Assert.False( form.checkCondition( fd, 11 ) );
		Assert.False( form.checkCondition( fd, 12 ) );
		Assert.False( form.checkCondition( fd, 13 ) );
		fd.RwrObjectCount = 4;
		Assert.True( form.checkCondition( fd, 11 ) );
		Assert.True( form.checkCondition( fd, 12 ) );
		Assert.True( form.checkCondition( fd, 13 ) );
		fd.RwrObjectCount = 0;
		fd.lightBits2 = 0x02;
		// Condition 13 also holds through lightBits2 alone, with no contacts at all.
		Assert.True( form.checkCondition( fd, 13 ) );

		fd.gearPos = 0.01f;
		Assert.False( form.checkCondition( fd, 19 ) );
		// A gear just off zero fails condition 19 and meets 20. The limit for condition 38 lies
		// between 400, which fails, and 451, which holds.
		Assert.True( form.checkCondition( fd, 20 ) );
		fd.kias = 400;
		Assert.False( form.checkCondition( fd, 38 ) );
		fd.kias = 451;
		Assert.True( form.checkCondition( fd, 38 ) );
		fd.ChaffCount = 10;
		Assert.True( form.checkCondition( fd, 25 ) );
		Assert.False( form.checkCondition( fd, 26 ) );
	}

	unsafe string Values( SaitekLight light, string color, int blink, int currSleep )
	{
		bool val1, val2;
		// Passes the addresses of two locals to receive the two LED states and packs them as
		// "first second" digits.
		form.setLightValues( light, color, blink, currSleep, &val1, &val2 );
		return ( val1 ? "1" : "0" ) + ( val2 ? "1" : "0" );
	}

	[Fact]
	public void SetLightValuesGivesRedGreenAndBlinks()
	{
		SaitekLight twoColor = new SaitekLight( 1, 2 );
		SaitekLight oneColor = new SaitekLight( 0, -1 );
		Assert.Equal( "10", Values( twoColor, "red", 0, 125 ) );
		Assert.Equal( "01", Values( twoColor, "green", 0, 125 ) );
		Assert.Equal( "11", Values( twoColor, "yellow", 0, 125 ) );
		Assert.Equal( "00", Values( twoColor, "off", 0, 125 ) );
		Assert.Equal( "10", Values( oneColor, "on", 0, 125 ) );
		Assert.Equal( "00", Values( oneColor, "red", 0, 125 ) );

		// Blink slow is 500 ms on, 500 ms off; blink fast 125 ms.
		Assert.Equal( "11", Values( twoColor, "yellow", 1, 375 ) );
		Assert.Equal( "00", Values( twoColor, "yellow", 1, 500 ) );
		Assert.Equal( "10", Values( oneColor, "on", 3, 250 ) );
		Assert.Equal( "00", Values( oneColor, "on", 3, 375 ) );
	}
}
