/*
 * Bridges flight data from Falcon 4 shared memory to an X52 Pro's three-line MFD and its LEDs, and
 * gives the user a window to configure both. The user's choices in the combo boxes are copied into
 * the static tables mfdPages (one set of three lines per page) and lights (a default plus nine
 * condition rules per LED). Start captures those settings and launches updateLoop on a background
 * thread. Every 125 ms that loop reads a FlightData snapshot, picks each LED's state, and every
 * chosen interval formats the MFD lines with mfdString and pushes them to the device through
 * Globals.DirectOutput_*. Settings are written to and read from a plain text file by saveSettings
 * and loadSettings, with settings.cfg loaded on start and saved on close.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using F4SharedMem;


namespace Falcon4X52ProMFD
{
	public partial class Form1 : System.Windows.Forms.Form
	{

		/// <summary>
		/// Set once DirectOutput_Initialize returns 0, and cleared again after Deinitialize on
		/// closing, so the library is initialised at most once per run.
		/// </summary>
		public static bool saitekInitialized = false;
		/// <summary>
		/// When true, Form1_FormClosing writes the current configuration to settings.cfg.
		/// </summary>
		public static bool autoSave = true;
		/// <summary>
		/// Sizes optionLabelPointers. It equals the entry count of optionNames and optionLabels (0
		/// to 76), which mfdString's index branches also follow.
		/// </summary>
		public static int optionCount = 77;
		/// <summary>
		/// Option indices used for every page before a settings file is loaded: 5, 4 and 1 are
		/// "Indicated Airspeed", "Altitude" and "Heading" in optionNames.
		/// </summary>
		public static int defaultMfd1 = 5;
		public static int defaultMfd2 = 4;
		public static int defaultMfd3 = 1;
		/// <summary>
		/// Equals the number of entries in conditionNames, whose positions are the indices
		/// checkCondition handles (0 to 38).
		/// </summary>
		public static int conditionCount = 39;
		/// <summary>
		/// One record per MFD page. Its length (10) also fills the page count combo with "1" to
		/// "10" in Form1_Load.
		/// </summary>
		public static SaitekPage[] mfdPages = new SaitekPage[10];
		/// <summary>
		/// One entry per ledName item, in the same order, built in Form1_Load.
		/// </summary>
		public static SaitekLight[] lights = new SaitekLight[11];
		/// <summary>
		/// Guard flags that the page and LED pickers clear while they copy a stored record into the
		/// controls, so the change events fired along the way do not write half-loaded values back.
		/// </summary>
		public static bool allowUpdatePage = true;
		public static bool allowUpdateLed = true;
		public delegate void UpdateSaitekDevicesHandler();
		public UpdateSaitekDevicesHandler updateSaitekDevicesDelegate;
		private System.Windows.Forms.ComboBox defaultColor;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox cond1blink;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox ledName;
		private System.Windows.Forms.ComboBox defaultBlink;
		private System.Windows.Forms.ComboBox cond9blink;
		private System.Windows.Forms.ComboBox cond8blink;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.ComboBox cond9;
		private System.Windows.Forms.ComboBox cond9color;
		private System.Windows.Forms.ComboBox cond8;
		private System.Windows.Forms.ComboBox cond8color;
		private System.Windows.Forms.ComboBox cond7blink;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ComboBox cond7;
		private System.Windows.Forms.ComboBox cond7color;
		private System.Windows.Forms.ComboBox cond6blink;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.ComboBox cond6;
		private System.Windows.Forms.ComboBox cond6color;
		private System.Windows.Forms.ComboBox cond5blink;
		private System.Windows.Forms.ComboBox cond4blink;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ComboBox cond5;
		private System.Windows.Forms.ComboBox cond5color;
		private System.Windows.Forms.ComboBox cond4;
		private System.Windows.Forms.ComboBox cond4color;
		private System.Windows.Forms.ComboBox cond3blink;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox cond3;
		private System.Windows.Forms.ComboBox cond3color;
		private System.Windows.Forms.ComboBox cond2blink;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox cond2;
		private System.Windows.Forms.ComboBox cond2color;
		private System.Windows.Forms.Button loadButton;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.ComboBox cond1;
		private System.Windows.Forms.ComboBox cond1color;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.ComboBox pageNum;
		private System.Windows.Forms.ComboBox falconType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox pageGroup;
		private System.Windows.Forms.ComboBox pageCount;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox mfdGroup;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox mfd3pre;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox mfd2pre;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox mfd1pre;
		private System.Windows.Forms.GroupBox ledGroup;
		private System.Windows.Forms.ComboBox mfd2;
		private System.Windows.Forms.ComboBox mfd1;
		private System.Windows.Forms.ComboBox mfd3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox mfdFreq;
		private System.Windows.Forms.ComboBox saitekDevice;
		private System.Windows.Forms.Label label17;
		private System.ComponentModel.Container components;
		
		/// <summary>
		/// Display names for the MFD line choices. Each position is the index that mfdString
		/// switches on.
		/// </summary>
		public static String[] optionNames =
		{
			"None", "Heading", "Pitch", "Bank", "Altitude", "Indicated Airspeed", "Mach", "True Airspeed",
			"Ground Speed", "Vertical Speed", "G Load", "Angle of Attack", "Sideslip", "Flight Path Angle",
			"Air Track", "Drift", "Ground Track", "Wind Offset", "Total Fuel", "Internal Fuel", "External Fuel",
			"Forward Fuel", "Aft Fuel", "Fuel Flow", "Endurance", "Fuel Range", "EPU Fuel", "RPM", "FTIT",
			"Nozzle", "Oil Pressure", "Gear", "Nose Gear", "Left Gear", "Right Gear", "Speed Brake", "Chaff",
			"Flares", "Chaff / Flares", "Pitch Trim", "Roll Trim", "Yaw Trim", "UFC TACAN", "AUX TACAN",
			"Beacon Distance", "Beacon Bearing", "Desired Course", "Course Deviation", "Desired Heading",
			"Heading Error", "Localizer Course", "ILS Horizontal", "ILS Vertical", "Airbase Distance",
			"Airbase Bearing", "RWR Contacts", "Lethal Contacts", "Missiles", "Selected Contact",
			"DED Line 1", "DED Line 2", "DED Line 3", "DED Line 4", "DED Line 5",
			"PFL Line 1", "PFL Line 2", "PFL Line 3", "PFL Line 4", "PFL Line 5",
			"Horizon Line 1", "Horizon Line 2", "Horizon Line 3", "Head Pitch", "Head Roll", "Head Yaw",
			"Altitude (m)", "Airspeed (km/h)"
		};
		/// <summary>
		/// Short prefixes matching optionNames by position. The DED, PFL and horizon entries are
		/// empty so those lines get all 16 characters for their value.
		/// </summary>
		public static String[] optionLabels =
		{
			"", "HDG", "PITCH", "BANK", "ALT", "KIAS", "MACH", "KTAS", "GS", "VVI", "G", "AOA", "BETA", "FPA",
			"TRK", "DRIFT", "GTRK", "WIND", "FUEL", "INT", "EXT", "FWD", "AFT", "FF", "ENDUR", "RANGE", "EPU",
			"RPM", "FTIT", "NOZ", "OIL", "GEAR", "NOSE", "LEFT", "RIGHT", "SPDBRK", "CHAFF", "FLARE", "C/F",
			"PTRIM", "RTRIM", "YTRIM", "TCN", "AUX", "DME", "BRG", "CRS", "CDI", "DH", "HDGERR", "LOC", "ILSH",
			"ILSV", "BASE", "BSBRG", "RWR", "LETHAL", "MSL", "SEL", "", "", "", "", "", "", "", "", "", "",
			"", "", "", "HEADP", "HEADR", "HEADY", "ALTM", "KMH"
		};
		/// <summary>
		/// Unmanaged UTF-16 copies of optionLabels, made on first use by optionLabel and then
		/// reused.
		/// </summary>
		static IntPtr[] optionLabelPointers = new IntPtr[optionCount];
		/// <summary>
		/// Names shown in the nine condition boxes. Each position is the index checkCondition
		/// tests.
		/// </summary>
		public static String[] conditionNames =
		{
			"None", "Master Caution", "ALT", "Config", "ECM", "Fuel Low", "Oil", "Engine Fault", "Avionics",
			"Flight Control System", "ECM Power", "RWR Target Selected", "RWR Lethal Threat", "Missile Launch",
			"Afterburner", "Speed Brake Open", "Speed Brake > 1/3", "Speed Brake > 2/3", "Speed Brake Full",
			"Gear Up", "Gear In Transit", "Gear Down", "AOA High", "AOA Low", "AOA On Speed", "Chaff <= 10",
			"Chaff Out", "Flares <= 10", "Flares Out", "Fuel <= 1600", "Fuel <= 800", "Fuel Empty",
			"KIAS < 350", "KIAS < 300", "KIAS < 250", "KIAS > 450", "KIAS > 500", "KIAS > 550",
			"KIAS Outside 350-450"
		};
		/// <summary>
		/// A 16x3 black-and-white artificial horizon drawn by updateLoop and read pixel by pixel by
		/// mfdString for the horizon options.
		/// </summary>
		Bitmap hrzn;
		Graphics hrznGraphics;
		SolidBrush skyBrush, groundBrush;
		/// <summary>
		/// Handle of the device picked in the combo. IntPtr.Zero means none, and startButton_Click
		/// refuses to start in that case.
		/// </summary>
		IntPtr saitekDeviceHandle = IntPtr.Zero;
		System.Threading.Thread updateThread;
		/// <summary>
		/// Written by the UI thread and polled by updateLoop on its own thread. It is volatile so
		/// the loop sees the stop request.
		/// </summary>
		volatile bool running = false;
		
		
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		

		
		
		/// <summary>
		/// Maps the falconType combo to a reader format. Indices 2 and 4 both give OPENFALCON, and
		/// any other value, including -1 when nothing is selected, gives ALLIEDFORCE.
		/// </summary>
		public FalconDataFormats falconFormat()
		{
			if( falconType.SelectedIndex == 0 )
			{
				return FalconDataFormats.ALLIEDFORCE;
			}
			else if( falconType.SelectedIndex == 1 )
			{
				return FalconDataFormats.FREEFALCON4;
			}
			else if( falconType.SelectedIndex == 2 )
			{
				return FalconDataFormats.OPENFALCON;
			}
			else if( falconType.SelectedIndex == 3 )
			{
				return FalconDataFormats.BMS4;
			}
			else if( falconType.SelectedIndex == 4 )
			{
				return FalconDataFormats.OPENFALCON;
			}
			else
			{
				return FalconDataFormats.ALLIEDFORCE;
			}
		}

		
		/// <summary>
		/// Converts the update-frequency choice to milliseconds. Every result is a multiple of 125,
		/// which updateLoop's `currSleep % sleep == 0` test needs in order to ever match. An
		/// unknown index gives 500.
		/// </summary>
		public int mfdSleep()
		{
			if( mfdFreq.SelectedIndex == 0 )
			{
				return 125;
			}
			else if( mfdFreq.SelectedIndex == 1 )
			{
				return 250;
			}
			else if( mfdFreq.SelectedIndex == 2 )
			{
				return 500;
			}
			else if( mfdFreq.SelectedIndex == 3 )
			{
				return 1000;
			}
			else if( mfdFreq.SelectedIndex == 4 )
			{
				return 2000;
			}
			else
			{
				return 500;
			}
		}

		
		/// <summary>
		/// Inverse of mfdSleep, used when loading a saved interval. Any value not listed falls back
		/// to index 2 (500 ms).
		/// </summary>
		public int mfdSleepIndex(int ms)
		{
			if( ms == 125 )
			{
				return 0;
			}
			else if( ms == 250 )
			{
				return 1;
			}
			else if( ms == 500 )
			{
				return 2;
			}
			else if( ms == 1000 )
			{
				return 3;
			}
			else if( ms == 2000 )
			{
				return 4;
			}
			else
			{
				return 2;
			}
		}

		
		/// <summary>
		/// The pageCount items are "1" to "10", so index 0 means one page. With no selection (-1)
		/// this returns 0.
		/// </summary>
		public int mfdPageCount()
		{
			return pageCount.SelectedIndex + 1;
		}

		
		/// <summary>
		/// Copies labelStr to unmanaged UTF-16, calls the char* overload, then frees the copy. This
		/// is only sound because that overload copies the label into a managed string before
		/// returning.
		/// </summary>
		public unsafe void mfdString( char* str, F4SharedMem.FlightData fd, Bitmap hrzn, int index, String labelStr )
		{
			IntPtr ip = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(labelStr);
			
			mfdString( str, fd, hrzn, index, (char*)ip.ToPointer() );

			System.Runtime.InteropServices.Marshal.FreeHGlobal(ip);
		}

		
		public Single radToDeg( Single rad )
		{
			// Multiplies by 360 / 2π ≈ 57.2958. For example, π/2 gives 90.
			return (Single)(rad * (360 / (2 * Math.PI)));
		}

		
		public Single degToRad( Single deg )
		{
			return (Single) (deg * 2 * Math.PI / 360);
		}

		
		/// <summary>
		/// Returns the unsigned angular gap folded into 0 to π. For example, 0.1 and 6.2 give 6.1,
		/// which is above π, so the result is 2π − 6.1 ≈ 0.183.
		/// </summary>
		public Single radDist( Single rad1, Single rad2 )
		{
			Single dist = rad1 - rad2;
			if( dist < 0 )
			{
				dist = dist * -1;
			}
			while( dist > 2 * Math.PI )
			{
				dist = (Single)(dist - 2 * Math.PI);
			}
			if( dist > Math.PI )
			{
				dist = (Single)((2 * Math.PI) - dist);
			}
			return dist;
		}

		
		/// <summary>
		/// The same folding in degrees. For example, 350 and 10 give 340, which becomes 360 − 340 =
		/// 20.
		/// </summary>
		public Single degDist( Single deg1, Single deg2 )
		{
			Single dist = deg1 - deg2;
			if( dist < 0 )
			{
				dist = dist * -1;
			}
			while( dist > 360 )
			{
				dist = dist - 360;
			}
			if( dist > 180 )
			{
				dist = 360 - dist;
			}
			return dist;
		}

		
		public Single vecLen( Single x, Single y )
		{
			return (Single) Math.Sqrt( y * y + x * x );
		}

		
		/// <summary>
		/// Estimates the heading of the velocity vector in radians. Sideslip and angle of attack
		/// arrive in degrees, so they are converted, rotated by the roll angle and divided by
		/// cos(flight path angle). When that cosine is exactly zero it falls back to the body yaw.
		/// </summary>
		public Single dirInAir( F4SharedMem.FlightData fd )
		{
			if( Math.Cos(fd.gamma) != 0 )
			{
				return (Single)( fd.yaw + ( ( Math.Cos(fd.roll) * degToRad(fd.beta) ) - ( Math.Sin(fd.roll) * degToRad(fd.alpha) ) ) / Math.Cos(fd.gamma) );
			}
			else
			{
				return fd.yaw;
			}
		}

		
		/// <summary>
		/// Returns the half-period in milliseconds of a blink choice (Solid, Slow, Med, Fast). 0
		/// means solid.
		/// </summary>
		public int ledBlinkSleep( int index )
		{
			if( index == 0 )
			{
				return 0;
			}
			else if( index == 1 )
			{
				return 500;
			}
			else if( index == 2 )
			{
				return 250;
			}
			else if( index == 3 )
			{
				return 125;
			}
			else
			{
				return 0;
			}
		}

		
		/// <summary>
		/// Evaluates one condition from conditionNames against a snapshot. Indices 1 to 10 test
		/// single bits of lightBits or lightBits2, and 11 to 13 scan the first RwrObjectCount RWR
		/// entries. The rest compare analog values with thresholds. Index 0 and anything out of
		/// range are false.
		/// </summary>
		public bool checkCondition( F4SharedMem.FlightData fd, int index )
		{
			if( index == 0 )
			{
				return false;
			}
			else if( index == 1 )
			{
				return (fd.lightBits & 0x01) != 0;
			}
			else if( index == 2 )
			{
				return ((fd.lightBits >> 3) & 0x01) != 0;
			}
			else if( index == 3 )
			{
				return ((fd.lightBits >> 6) & 0x01) != 0;
			}
			else if( index == 4 )
			{
				return ((fd.lightBits >> 26) & 0x01) != 0;
			}
			else if( index == 5 )
			{
				return ((fd.lightBits >> 22) & 0x01) != 0;
			}
			else if( index == 6 )
			{
				return ((fd.lightBits >> 8) & 0x01) != 0;
			}
			else if( index == 7 )
			{
				return ((fd.lightBits >> 20) & 0x01) != 0;
			}
			else if( index == 8 )
			{
				return ((fd.lightBits >> 23) & 0x01) != 0;
			}
			else if( index == 9 )
			{
				return ((fd.lightBits >> 18) & 0x01) != 0;
			}
			else if( index == 10 )
			{
				return ((fd.lightBits2 >> 16) & 0x01) != 0;
			}
			else if( index == 11 )
			{
				for( int i = 0; i < fd.RwrObjectCount; i++ )
				{
					if( fd.selected[i] != 0 )
					{
						return true;
					}
				}
				return false;
			}
			else if( index == 12 )
			{
				for( int i = 0; i < fd.RwrObjectCount; i++ )
				{
					if( fd.lethality[i] >= 1 )
					{
						return true;
					}
				}
				return false;
			}
			else if( index == 13 )
			{
				if( ( fd.lightBits2 & 0x02 ) != 0 )
				{
					return true;
				}
				for( int i = 0; i < fd.RwrObjectCount; i++ )
				{
					if( fd.missileActivity[i] != 0 )
					{
						return true;
					}
				}
				return false;
			}
			else if( index == 14 )
			{
				// Nozzle position above 0.2 is treated as afterburner.
				return fd.nozzlePos > 0.2f;
			}
			else if( index == 15 )
			{
				return fd.speedBrake > 0.01f;
			}
			else if( index == 16 )
			{
				return fd.speedBrake > 0.333f;
			}
			else if( index == 17 )
			{
				return fd.speedBrake > 0.667f;
			}
			else if( index == 18 )
			{
				return fd.speedBrake > 0.99f;
			}
			else if( index == 19 )
			{
				// Gear Up, In Transit and Down split gearPos at 0.01 and 0.99, so exactly one of
				// them holds for any value. mfdString's gear option relies on this.
				return fd.gearPos < 0.01f;
			}
			else if( index == 20 )
			{
				return fd.gearPos >= 0.01f && fd.gearPos <= 0.99f;
			}
			else if( index == 21 )
			{
				return fd.gearPos > 0.99f;
			}
			else if( index == 22 )
			{
				return ((fd.lightBits >> 12) & 0x01) != 0;
			}
			else if( index == 23 )
			{
				return ((fd.lightBits >> 14) & 0x01) != 0;
			}
			else if( index == 24 )
			{
				return ((fd.lightBits >> 13) & 0x01) != 0;
			}
			else if( index == 25 )
			{
				// Counts are compared against half units so float noise cannot flip the result.
				// For example, 10 chaff satisfies <= 10.5 but 11 does not, and "out" means below
				// 0.5.
				return fd.ChaffCount <= 10.5f;
			}
			else if( index == 26 )
			{
				return fd.ChaffCount < 0.5f;
			}
			else if( index == 27 )
			{
				return fd.FlareCount <= 10.5f;
			}
			else if( index == 28 )
			{
				return fd.FlareCount < 0.5f;
			}
			else if( index == 29 )
			{
				return fd.total <= 1600.5f;
			}
			else if( index == 30 )
			{
				return fd.total <= 800.5f;
			}
			else if( index == 31 )
			{
				return fd.total < 0.5f;
			}
			else if( index == 32 )
			{
				return fd.kias < 350.0f;
			}
			else if( index == 33 )
			{
				return fd.kias < 300.0f;
			}
			else if( index == 34 )
			{
				return fd.kias < 250.0f;
			}
			else if( index == 35 )
			{
				return fd.kias > 450.0f;
			}
			else if( index == 36 )
			{
				return fd.kias > 500.0f;
			}
			else if( index == 37 )
			{
				return fd.kias > 550.0f;
			}
			else if( index == 38 )
			{
				return fd.kias < 350.0f || fd.kias > 450.0f;
			}
			else
			{
				return false;
			}
		}

		
		/// <summary>
		/// Writes the on/off state for both LEDs of a light. A light whose index2 is at least 0 has
		/// two LEDs: val1 is lit for red or yellow and val2 for green or yellow. Single-LED lights
		/// use val1 only, lit for "on". Blinking lights are dark during odd half-periods.
		/// </summary>
		public unsafe void setLightValues( SaitekLight light, String color, int blink, int currSleep, Boolean* val1, Boolean* val2 )
		{
			// blink == 0 short-circuits before the division, because ledBlinkSleep(0) is 0. For
			// example, with Slow (500 ms) at currSleep 625, 625/500 = 1 is odd, so the LEDs are
			// off. At 1000, 2 is even, so they are on.
			if( blink == 0 || (currSleep / ledBlinkSleep(blink)) % 2 == 0 )
			{
				if( light.index2 >= 0 )
				{
					*val1 = ( color == "red" || color == "yellow" );
					*val2 = ( color == "green" || color == "yellow" );
				}
				else
				{
					*val1 = ( color == "on" );
					*val2 = false;
				}
			}
			else
			{
				*val1 = false;
				*val2 = false;
			}
		}

		
		/// <summary>
		/// Stores the three line choices and label texts into the page picked in pageNum. It is
		/// skipped while pageNum_SelectedIndexChanged is loading that page into the controls.
		/// </summary>
		public void updatePage()
		{
			if( allowUpdatePage && pageNum.SelectedIndex >= 0 )
			{
				mfdPages[pageNum.SelectedIndex].set( mfd1.SelectedIndex, mfd2.SelectedIndex, mfd3.SelectedIndex, mfd1pre.Text, mfd2pre.Text, mfd3pre.Text );
			}
		}

		
		/// <summary>
		/// Copies every LED control into the selected light. Colours are lower-cased because
		/// lightColor, setLightValues and the save format compare lower-case strings.
		/// </summary>
		public void updateLed()
		{
			if( allowUpdateLed && ledName.SelectedIndex >= 0 )
			{
				lights[ledName.SelectedIndex].set
				(
					defaultColor.Text.ToLower(),
					defaultBlink.SelectedIndex,
					cond1.SelectedIndex,
					cond1color.Text.ToLower(),
					cond1blink.SelectedIndex,
					cond2.SelectedIndex,
					cond2color.Text.ToLower(),
					cond2blink.SelectedIndex,
					cond3.SelectedIndex,
					cond3color.Text.ToLower(),
					cond3blink.SelectedIndex,
					cond4.SelectedIndex,
					cond4color.Text.ToLower(),
					cond4blink.SelectedIndex,
					cond5.SelectedIndex,
					cond5color.Text.ToLower(),
					cond5blink.SelectedIndex,
					cond6.SelectedIndex,
					cond6color.Text.ToLower(),
					cond6blink.SelectedIndex,
					cond7.SelectedIndex,
					cond7color.Text.ToLower(),
					cond7blink.SelectedIndex,
					cond8.SelectedIndex,
					cond8color.Text.ToLower(),
					cond8blink.SelectedIndex,
					cond9.SelectedIndex,
					cond9color.Text.ToLower(),
					cond9blink.SelectedIndex
				);
			}
			
			// This enabling logic runs even while allowUpdateLed is false, so the dependent
			// controls stay consistent during a load. Conditions need a default other than
			// Unchanged, colours need a chosen condition, and blink needs a colour other than off.
			defaultBlink.Enabled = (defaultColor.Text.ToLower() != "unchanged" && defaultColor.Text.ToLower() != "off");
			cond1.Enabled = (defaultColor.SelectedIndex > 0);
			cond2.Enabled = (defaultColor.SelectedIndex > 0);
			cond3.Enabled = (defaultColor.SelectedIndex > 0);
			cond4.Enabled = (defaultColor.SelectedIndex > 0);
			cond5.Enabled = (defaultColor.SelectedIndex > 0);
			cond6.Enabled = (defaultColor.SelectedIndex > 0);
			cond7.Enabled = (defaultColor.SelectedIndex > 0);
			cond8.Enabled = (defaultColor.SelectedIndex > 0);
			cond9.Enabled = (defaultColor.SelectedIndex > 0);
			cond1color.Enabled = (cond1.SelectedIndex > 0);
			cond2color.Enabled = (cond2.SelectedIndex > 0);
			cond3color.Enabled = (cond3.SelectedIndex > 0);
			cond4color.Enabled = (cond4.SelectedIndex > 0);
			cond5color.Enabled = (cond5.SelectedIndex > 0);
			cond6color.Enabled = (cond6.SelectedIndex > 0);
			cond7color.Enabled = (cond7.SelectedIndex > 0);
			cond8color.Enabled = (cond8.SelectedIndex > 0);
			cond9color.Enabled = (cond9.SelectedIndex > 0);
			cond1blink.Enabled = ( cond1.SelectedIndex > 0 && cond1color.Text.ToLower() != "off" );
			cond2blink.Enabled = ( cond2.SelectedIndex > 0 && cond2color.Text.ToLower() != "off" );
			cond3blink.Enabled = ( cond3.SelectedIndex > 0 && cond3color.Text.ToLower() != "off" );
			cond4blink.Enabled = ( cond4.SelectedIndex > 0 && cond4color.Text.ToLower() != "off" );
			cond5blink.Enabled = ( cond5.SelectedIndex > 0 && cond5color.Text.ToLower() != "off" );
			cond6blink.Enabled = ( cond6.SelectedIndex > 0 && cond6color.Text.ToLower() != "off" );
			cond7blink.Enabled = ( cond7.SelectedIndex > 0 && cond7color.Text.ToLower() != "off" );
			cond8blink.Enabled = ( cond8.SelectedIndex > 0 && cond8color.Text.ToLower() != "off" );
			cond9blink.Enabled = ( cond9.SelectedIndex > 0 && cond9color.Text.ToLower() != "off" );
		}

		
		/// <summary>
		/// Item order must match lightColor with hasUnchanged set: 0 Unchanged, 1 Off, then either
		/// On or Green, Yellow, Red.
		/// </summary>
		public void buildColorBox( System.Windows.Forms.ComboBox box, bool isBool )
		{
			box.Items.Clear();
			box.Items.Add("Unchanged");
			box.Items.Add("Off");
			if( isBool == true )
			{
				box.Items.Add("On");
			}
			else
			{
				box.Items.Add("Green");
				box.Items.Add("Yellow");
				box.Items.Add("Red");
			}
		}

		
		/// <summary>
		/// Turns a stored colour index back into its lower-case name. With hasUnchanged, index 0 is
		/// "unchanged" and the rest shift down by one. For example, (3, false, true) becomes 2,
		/// which is "yellow", and (2, true, true) becomes 1, which is "on". Indices past the end
		/// give "green".
		/// </summary>
		public String lightColor( int colorIndex, bool isBoolean, bool hasUnchanged )
		{
			if( hasUnchanged )
			{
				if( colorIndex == 0 )
				{
					return "unchanged";
				}
				--colorIndex;
			}
			if( colorIndex == 0 )
			{
				return "off";
			}
			else if( isBoolean )
			{
				return "on";
			}
			else if( colorIndex == 1 )
			{
				return "green";
			}
			else if( colorIndex == 2 )
			{
				return "yellow";
			}
			else if( colorIndex == 3 )
			{
				return "red";
			}
			return "green";
		}

		
		/// <summary>
		/// Returns an unmanaged ANSI copy of str for the SByte* file-name parameters of
		/// saveSettings and loadSettings.
		/// </summary>
		public unsafe SByte* stringToCharArray( String str )
		{
			return (SByte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(str).ToPointer();
		}

		
		/// <summary>
		/// Allocates the unmanaged label only on the first request for that index. Later calls
		/// return the same pointer, so callers must not free it.
		/// </summary>
		public unsafe char* optionLabel( int index )
		{
			if( optionLabelPointers[index] == IntPtr.Zero )
			{
				optionLabelPointers[index] = System.Runtime.InteropServices.Marshal.StringToHGlobalUni( optionLabels[index] );
			}
			return (char*)optionLabelPointers[index].ToPointer();
		}

		
		/// <summary>
		/// Rounds to whole degrees and folds into 0 to 359. For example, -10.4 gives -10, which
		/// becomes 350, and 360.2 gives 0.
		/// </summary>
		public int wrapDegrees( Single deg )
		{
			int d = (int)Math.Round( deg ) % 360;
			return d < 0 ? d + 360 : d;
		}

		
		/// <summary>
		/// Builds one 16-character MFD line into str: the label on the left and the value for
		/// option index on the right. str must hold 17 chars for the terminating NUL. An index with
		/// no branch, such as 0, leaves value empty, so only the label appears.
		/// </summary>
		public unsafe void mfdString( char* str, F4SharedMem.FlightData fd, Bitmap hrzn, int index, char* label )
		{
			String value = "";
			int i, num;

			if( index == 1 )
			{
				value = wrapDegrees( radToDeg( fd.yaw ) ).ToString();
			}
			else if( index == 2 )
			{
				value = radToDeg( fd.pitch ).ToString( "0" );
			}
			else if( index == 3 )
			{
				value = radToDeg( fd.roll ).ToString( "0" );
			}
			else if( index == 4 )
			{
				// Shows the negated z coordinate as altitude. Option 75 applies the same value
				// times 0.3048.
				value = ( -fd.z ).ToString( "0" );
			}
			else if( index == 5 )
			{
				value = fd.kias.ToString( "0" );
			}
			else if( index == 6 )
			{
				value = fd.mach.ToString( "0.00" );
			}
			else if( index == 7 )
			{
				// True airspeed and ground speed use the same 0.5925 factor. For example, vt 500
				// gives 296.
				value = ( fd.vt * 0.5925f ).ToString( "0" );
			}
			else if( index == 8 )
			{
				value = ( vecLen( fd.xDot, fd.yDot ) * 0.5925f ).ToString( "0" );
			}
			else if( index == 9 )
			{
				// Negates zDot and multiplies by 60, turning a per-second rate into a per-minute
				// rate.
				value = ( -fd.zDot * 60 ).ToString( "0" );
			}
			else if( index == 10 )
			{
				value = fd.gs.ToString( "0.0" );
			}
			else if( index == 11 )
			{
				value = fd.alpha.ToString( "0.0" );
			}
			else if( index == 12 )
			{
				value = fd.beta.ToString( "0.0" );
			}
			else if( index == 13 )
			{
				value = radToDeg( fd.gamma ).ToString( "0.0" );
			}
			else if( index == 14 )
			{
				value = wrapDegrees( radToDeg( dirInAir( fd ) ) ).ToString();
			}
			else if( index == 15 )
			{
				// Drift is the folded gap between body yaw and the direction of travel from
				// dirInAir, so it is never negative.
				value = radToDeg( radDist( fd.yaw, dirInAir( fd ) ) ).ToString( "0" );
			}
			else if( index == 16 )
			{
				value = wrapDegrees( radToDeg( (Single)Math.Atan2( fd.yDot, fd.xDot ) ) ).ToString();
			}
			else if( index == 17 )
			{
				value = radToDeg( fd.windOffset ).ToString( "0" );
			}
			else if( index == 18 )
			{
				value = fd.total.ToString( "0" );
			}
			else if( index == 19 )
			{
				value = fd.internalFuel.ToString( "0" );
			}
			else if( index == 20 )
			{
				value = fd.externalFuel.ToString( "0" );
			}
			else if( index == 21 )
			{
				value = fd.fwd.ToString( "0" );
			}
			else if( index == 22 )
			{
				value = fd.aft.ToString( "0" );
			}
			else if( index == 23 )
			{
				value = fd.fuelFlow.ToString( "0" );
			}
			else if( index == 24 )
			{
				// A zero fuel flow would divide by zero, so placeholders are shown instead.
				if( fd.fuelFlow == 0 )
				{
					value = "--:--";
				}
				else
				{
					// Minutes of fuel left, shown as H:MM. For example, total 6000 and fuelFlow
					// 3000 give 120 minutes, shown as "2:00".
					num = (int)( fd.total / fd.fuelFlow * 60 );
					value = ( num / 60 ) + ":" + ( num % 60 ).ToString( "00" );
				}
			}
			else if( index == 25 )
			{
				if( fd.fuelFlow == 0 )
				{
					value = "--";
				}
				else
				{
					// Ground speed, using the same factor as option 8, multiplied by hours of fuel
					// left (total / fuelFlow).
					value = ( vecLen( fd.xDot, fd.yDot ) * 0.5925f * fd.total / fd.fuelFlow ).ToString( "0" );
				}
			}
			else if( index == 26 )
			{
				value = fd.epuFuel.ToString( "0" );
			}
			else if( index == 27 )
			{
				value = fd.rpm.ToString( "0" );
			}
			else if( index == 28 )
			{
				value = ( fd.ftit * 100 ).ToString( "0" );
			}
			else if( index == 29 )
			{
				value = ( fd.nozzlePos * 100 ).ToString( "0" );
			}
			else if( index == 30 )
			{
				value = fd.oilPressure.ToString( "0" );
			}
			else if( index == 31 )
			{
				// Reuses the gear conditions 19 and 20, whose ranges never overlap, so exactly one
				// word is shown.
				if( checkCondition( fd, 19 ) )
				{
					value = "UP";
				}
				else if( checkCondition( fd, 20 ) )
				{
					value = "MOVING";
				}
				else
				{
					value = "DOWN";
				}
			}
			else if( index == 32 )
			{
				value = ( fd.NoseGearPos * 100 ).ToString( "0" );
			}
			else if( index == 33 )
			{
				value = ( fd.LeftGearPos * 100 ).ToString( "0" );
			}
			else if( index == 34 )
			{
				value = ( fd.RightGearPos * 100 ).ToString( "0" );
			}
			else if( index == 35 )
			{
				value = ( fd.speedBrake * 100 ).ToString( "0" );
			}
			else if( index == 36 )
			{
				value = fd.ChaffCount.ToString( "0" );
			}
			else if( index == 37 )
			{
				value = fd.FlareCount.ToString( "0" );
			}
			else if( index == 38 )
			{
				value = fd.ChaffCount.ToString( "0" ) + "/" + fd.FlareCount.ToString( "0" );
			}
			else if( index == 39 )
			{
				value = fd.TrimPitch.ToString( "0.00" );
			}
			else if( index == 40 )
			{
				value = fd.TrimRoll.ToString( "0.00" );
			}
			else if( index == 41 )
			{
				value = fd.TrimYaw.ToString( "0.00" );
			}
			else if( index == 42 )
			{
				value = fd.UFCTChan.ToString();
			}
			else if( index == 43 )
			{
				value = fd.AUXTChan.ToString();
			}
			else if( index == 44 )
			{
				value = fd.distanceToBeacon.ToString( "0.0" );
			}
			else if( index == 45 )
			{
				value = fd.bearingToBeacon.ToString( "0" );
			}
			else if( index == 46 )
			{
				value = fd.desiredCourse.ToString( "0" );
			}
			else if( index == 47 )
			{
				value = fd.courseDeviation.ToString( "0.0" );
			}
			else if( index == 48 )
			{
				value = fd.desiredHeading.ToString( "0" );
			}
			else if( index == 49 )
			{
				// Heading error is the unsigned shortest gap in degrees, so left and right look
				// the same.
				value = degDist( fd.currentHeading, fd.desiredHeading ).ToString( "0" );
			}
			else if( index == 50 )
			{
				value = fd.localizerCourse.ToString( "0" );
			}
			else if( index == 51 )
			{
				value = fd.AdiIlsHorPos.ToString( "0.00" );
			}
			else if( index == 52 )
			{
				value = fd.AdiIlsVerPos.ToString( "0.00" );
			}
			else if( index == 53 )
			{
				// Planar distance between the aircraft's and the airbase's x/y coordinates,
				// divided by 6076. For example, 12152 gives "2.0".
				value = ( vecLen( fd.airbaseX - fd.x, fd.airbaseY - fd.y ) / 6076 ).ToString( "0.0" );
			}
			else if( index == 54 )
			{
				// Atan2 takes the y difference first, matching the ground-track option, and the
				// result is wrapped into 0 to 359.
				value = wrapDegrees( radToDeg( (Single)Math.Atan2( fd.airbaseY - fd.y, fd.airbaseX - fd.x ) ) ).ToString();
			}
			else if( index == 55 )
			{
				value = fd.RwrObjectCount.ToString();
			}
			else if( index == 56 || index == 57 )
			{
				num = 0;
				for( i = 0; i < fd.RwrObjectCount; i++ )
				{
					if( index == 56 ? fd.lethality[i] >= 1 : fd.missileActivity[i] != 0 )
					{
						num++;
					}
				}
				value = num.ToString();
			}
			else if( index == 58 )
			{
				// Uses the bearing of the first selected RWR entry. With none, value stays empty
				// and the line shows only the label.
				for( i = 0; i < fd.RwrObjectCount; i++ )
				{
					if( fd.selected[i] != 0 )
					{
						value = wrapDegrees( radToDeg( fd.bearing[i] ) ).ToString();
						break;
					}
				}
			}
			else if( index >= 59 && index <= 63 )
			{
				value = fd.DEDLines[index - 59];
			}
			else if( index >= 64 && index <= 68 )
			{
				value = fd.PFLLines[index - 64];
			}
			else if( index >= 69 && index <= 71 )
			{
				// Turns one 16-pixel row of the horizon bitmap into text, '#' for dark (ground)
				// pixels and a space for light (sky). Rows 0 to 2 match options 69 to 71.
				for( i = 0; i < 16; i++ )
				{
					value += hrzn.GetPixel( i, index - 69 ).GetBrightness() < 0.5f ? "#" : " ";
				}
			}
			else if( index == 72 )
			{
				value = radToDeg( fd.headPitch ).ToString( "0" );
			}
			else if( index == 73 )
			{
				value = radToDeg( fd.headRoll ).ToString( "0" );
			}
			else if( index == 74 )
			{
				value = radToDeg( fd.headYaw ).ToString( "0" );
			}
			else if( index == 75 )
			{
				value = ( -fd.z * 0.3048f ).ToString( "0" );
			}
			else if( index == 76 )
			{
				value = ( fd.kias * 1.852f ).ToString( "0" );
			}

			String line = new String( label );
			if( value.Length > 0 )
			{
				// Pads the label so the value ends at column 16. For example, "KIAS" and "350"
				// become "KIAS" plus 9 spaces plus "350". If the label and value together exceed
				// 16 characters, no padding is added and the cut below trims the value's tail.
				line = line.PadRight( Math.Max( 0, 16 - value.Length ) ) + value;
			}
			if( line.Length > 16 )
			{
				line = line.Substring( 0, 16 );
			}
			for( i = 0; i < line.Length; i++ )
			{
				str[i] = line[i];
			}
			// After the loop i equals line.Length, at most 16, so the terminator lands within a
			// 17-char buffer.
			str[i] = '\0';
		}

		
		/// <summary>
		/// hrznGraphics doubles as the marker that the horizon objects exist. Nulling it makes a
		/// second call do nothing.
		/// </summary>
		public void CleanupDrawGdi()
		{
			if( hrznGraphics != null )
			{
				hrznGraphics.Dispose();
				skyBrush.Dispose();
				groundBrush.Dispose();
				hrzn.Dispose();
				hrznGraphics = null;
			}
		}

		
		// A light's default (at 0) and its 9 rules (1 to 9) as arrays.
		void ledRules( SaitekLight light, out int[] conds, out String[] colors, out int[] blinks )
		{
			conds = new int[] { 0, light.cond1, light.cond2, light.cond3, light.cond4, light.cond5, light.cond6, light.cond7, light.cond8, light.cond9 };
			colors = new String[] { light.default_color, light.color1, light.color2, light.color3, light.color4, light.color5, light.color6, light.color7, light.color8, light.color9 };
			blinks = new int[] { light.default_blink, light.blink1, light.blink2, light.blink3, light.blink4, light.blink5, light.blink6, light.blink7, light.blink8, light.blink9 };
		}

		
		/// <summary>
		/// Writes the falcon type index, the interval in ms and the page count, then four lines for
		/// every page in mfdPages, not only the active ones. Then it writes one line of 29 integers
		/// per light: colour and blink for the default, then condition, colour and blink for each
		/// of the nine rules.
		/// </summary>
		public unsafe void saveSettings( SByte* fileName )
		{
			System.IO.StreamWriter file = new System.IO.StreamWriter( new String( fileName ) );
			file.WriteLine( falconType.SelectedIndex );
			file.WriteLine( mfdSleep() );
			file.WriteLine( mfdPageCount() );
			foreach( SaitekPage page in mfdPages )
			{
				file.WriteLine( page.mfd1 + " " + page.mfd2 + " " + page.mfd3 );
				file.WriteLine( new String( page.mfd1pre ) );
				file.WriteLine( new String( page.mfd2pre ) );
				file.WriteLine( new String( page.mfd3pre ) );
			}
			foreach( SaitekLight light in lights )
			{
				int[] conds, blinks;
				String[] colors;
				ledRules( light, out conds, out colors, out blinks );
				String line = "";
				for( int i = 0; i < colors.Length; i++ )
				{
					int color = 0;
					// Finds the colour's index by trying lightColor(0..3). The loop stops at 4
					// without testing, so "red" on a two-LED light saves as 4, and so does any
					// colour that matches nothing. For example, default green solid with rule 1 on
					// condition 5 red medium saves as "2 0 5 4 2 ...".
					while( color < 4 && lightColor( color, light.index2 < 0, true ) != colors[i] )
					{
						color++;
					}
					line += ( i > 0 ? conds[i] + " " : "" ) + color + " " + blinks[i] + " ";
				}
				file.WriteLine( line.Trim() );
			}
			file.Close();
		}

		
		/// <summary>
		/// Reads the layout that saveSettings writes, line by line in the same order. A missing
		/// file leaves the settings unchanged. A short or malformed file makes int.Parse or the
		/// array indexing throw.
		/// </summary>
		public unsafe void loadSettings( SByte* fileName )
		{
			String name = new String( fileName );
			if( !System.IO.File.Exists( name ) )
			{
				return;
			}
			String[] lines = System.IO.File.ReadAllLines( name );
			int n = 0;
			falconType.SelectedIndex = int.Parse( lines[n++] );
			mfdFreq.SelectedIndex = mfdSleepIndex( int.Parse( lines[n++] ) );
			int count = int.Parse( lines[n++] );
			foreach( SaitekPage page in mfdPages )
			{
				String[] m = lines[n++].Split( ' ' );
				page.set( int.Parse( m[0] ), int.Parse( m[1] ), int.Parse( m[2] ), lines[n++], lines[n++], lines[n++] );
			}
			foreach( SaitekLight light in lights )
			{
				// v holds the 29 integers in saved order, and each colour index is turned back
				// into a name that depends on whether the light has one LED.
				int[] v = Array.ConvertAll( lines[n++].Split( ' ' ), int.Parse );
				bool isBool = light.index2 < 0;
				light.set
				(
					lightColor( v[0], isBool, true ), v[1],
					v[2], lightColor( v[3], isBool, true ), v[4],
					v[5], lightColor( v[6], isBool, true ), v[7],
					v[8], lightColor( v[9], isBool, true ), v[10],
					v[11], lightColor( v[12], isBool, true ), v[13],
					v[14], lightColor( v[15], isBool, true ), v[16],
					v[17], lightColor( v[18], isBool, true ), v[19],
					v[20], lightColor( v[21], isBool, true ), v[22],
					v[23], lightColor( v[24], isBool, true ), v[25],
					v[26], lightColor( v[27], isBool, true ), v[28]
				);
			}
			// Setting pageCount rebuilds pageNum. The two handlers below are then called directly,
			// because assigning a SelectedIndex that already holds that value raises no change
			// event, and the controls would keep showing stale data.
			pageCount.SelectedIndex = count - 1;
			pageNum.SelectedIndex = 0;
			pageNum_SelectedIndexChanged( this, EventArgs.Empty );
			ledName.SelectedIndex = 0;
			ledName_SelectedIndexChanged( this, EventArgs.Empty );
		}

		
		/// <summary>
		/// Starts the DirectOutput library on first use and registers the device-change callback.
		/// It then re-enumerates devices and refills the combo with one "X52 Pro n" entry per
		/// element of Globals.saitekDevices.
		/// </summary>
		public void updateSaitekDevices()
		{
			if( !saitekInitialized )
			{
				saitekInitialized = ( Globals.DirectOutput_Initialize( "Falcon4X52ProMFD" ) == 0 );
				if( saitekInitialized )
				{
					Globals.DirectOutput_RegisterDeviceChangeCallback( Globals.deviceChange, IntPtr.Zero );
				}
			}
			// Remembers the current handle so the same device stays selected after the list is
			// rebuilt. If it is gone, the first device is chosen, or -1 when the list is empty.
			IntPtr chosen = saitekDeviceHandle;
			Globals.saitekDevices.Clear();
			if( saitekInitialized )
			{
				Globals.DirectOutput_Enumerate( Globals.enumerate, IntPtr.Zero );
			}
			saitekDevice.Items.Clear();
			for( int i = 0; i < Globals.saitekDevices.Count; i++ )
			{
				saitekDevice.Items.Add( "X52 Pro " + ( i + 1 ) );
			}
			int sel = Globals.saitekDevices.IndexOf( chosen );
			if( sel < 0 && Globals.saitekDevices.Count > 0 )
			{
				sel = 0;
			}
			saitekDevice.SelectedIndex = sel;
		}

		
		/// <summary>
		/// Runs on the background thread until running is cleared. Each pass covers one 125 ms
		/// tick: it posts the status, updates LEDs every tick and rewrites the MFD every sleep ms.
		/// It never touches form controls directly.
		/// </summary>
		unsafe void updateLoop( F4SharedMem.Reader reader, IntPtr device, int pages, int sleep )
		{
			// 17 chars: 16 visible characters plus the NUL that mfdString writes.
			char* line = stackalloc char[17];
			bool val1, val2;

			// currSleep is elapsed milliseconds in 125 ms steps. It drives both the blink phase
			// and the MFD interval.
			for( int currSleep = 0; running; currSleep += 125 )
			{
				F4SharedMem.FlightData fd = reader.IsFalconRunning ? reader.GetCurrentData() : null;
				String status = ( fd == null ? "Waiting for Falcon..." : "Running" );
				// Labels belong to the UI thread, so the update is posted. The inner check keeps a
				// late message from overwriting "Stopped" after the loop has been stopped.
				BeginInvoke( (MethodInvoker)delegate
				{
					if( running )
					{
						statusLabel.Text = status;
					}
				} );

				if( fd != null )
				{
					foreach( SaitekLight light in lights )
					{
						// Lights whose default is unchanged are skipped, leaving their LEDs as
						// they were.
						if( light.default_color == "unchanged" )
						{
							continue;
						}
						int[] conds, blinks;
						String[] colors;
						ledRules( light, out conds, out colors, out blinks );
						String color = colors[0];
						int blink = blinks[0];
						// Rules are checked in order 1 to 9 and the first true one wins. Rules
						// whose colour is unchanged are passed over. For example, if rules 2 and 5
						// are both true, rule 2's colour and blink are used. If none match, the
						// default applies.
						for( int i = 1; i < conds.Length; i++ )
						{
							if( conds[i] > 0 && checkCondition( fd, conds[i] ) && colors[i] != "unchanged" )
							{
								color = colors[i];
								blink = blinks[i];
								break;
							}
						}
						setLightValues( light, color, blink, currSleep, &val1, &val2 );
						// LED state is sent to every page.
						for( uint page = 0; page < pages; page++ )
						{
							Globals.DirectOutput_SetLed( device, page, (uint)light.index1, val1 ? 1u : 0u );
							if( light.index2 >= 0 )
							{
								Globals.DirectOutput_SetLed( device, page, (uint)light.index2, val2 ? 1u : 0u );
							}
						}
					}

					// With sleep 500 the MFD updates when currSleep is 0, 500, 1000 and so on,
					// which is every fourth tick.
					if( currSleep % sleep == 0 )
					{
						hrznGraphics.ResetTransform();
						hrznGraphics.FillRectangle( skyBrush, 0, 0, 16, 3 );
						// Centres the drawing on the 16x3 bitmap (8, 1.5) and moves the horizon
						// down one pixel per 10 degrees of pitch. For example, pitch +10° gives y
						// 2.5, so more sky shows.
						hrznGraphics.TranslateTransform( 8, 1.5f + radToDeg( fd.pitch ) / 10 );
						hrznGraphics.RotateTransform( -radToDeg( fd.roll ) );
						// Fills a 64x32 rectangle below the rotated horizon line, large enough to
						// cover the bitmap at any roll.
						hrznGraphics.FillRectangle( groundBrush, -32, 0, 64, 32 );

						for( uint page = 0; page < pages; page++ )
						{
							SaitekPage p = mfdPages[page];
							mfdString( line, fd, hrzn, p.mfd1, p.mfd1pre );
							// The length comes from new String(char*), which stops at the NUL, so
							// it matches the text mfdString just wrote.
							Globals.DirectOutput_SetString( device, page, 0, (uint)new String( line ).Length, line );
							mfdString( line, fd, hrzn, p.mfd2, p.mfd2pre );
							Globals.DirectOutput_SetString( device, page, 1, (uint)new String( line ).Length, line );
							mfdString( line, fd, hrzn, p.mfd3, p.mfd3pre );
							Globals.DirectOutput_SetString( device, page, 2, (uint)new String( line ).Length, line );
						}
					}
				}
				// A stop request is seen within one 125 ms tick, which bounds how long
				// startButton_Click's Join waits.
				System.Threading.Thread.Sleep( 125 );
			}
		}

		/// <summary>
		/// Frees the horizon GDI objects before the base form's disposal, even if cleanup throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				try
				{
					CleanupDrawGdi();
				}
				finally { base.Dispose(true); }
			else
				base.Dispose(false);
	
		}
		
		
		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.startButton = new System.Windows.Forms.Button();
			this.statusLabel = new System.Windows.Forms.Label();
			this.pageNum = new System.Windows.Forms.ComboBox();
			this.falconType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pageGroup = new System.Windows.Forms.GroupBox();
			this.mfd3 = new System.Windows.Forms.ComboBox();
			this.mfd2 = new System.Windows.Forms.ComboBox();
			this.mfd1 = new System.Windows.Forms.ComboBox();
			this.mfd3pre = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.mfd2pre = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.mfd1pre = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.pageCount = new System.Windows.Forms.ComboBox();
			this.mfdGroup = new System.Windows.Forms.GroupBox();
			this.mfdFreq = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.ledGroup = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.defaultBlink = new System.Windows.Forms.ComboBox();
			this.cond9blink = new System.Windows.Forms.ComboBox();
			this.cond8blink = new System.Windows.Forms.ComboBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.cond9 = new System.Windows.Forms.ComboBox();
			this.cond9color = new System.Windows.Forms.ComboBox();
			this.cond8 = new System.Windows.Forms.ComboBox();
			this.cond8color = new System.Windows.Forms.ComboBox();
			this.cond7blink = new System.Windows.Forms.ComboBox();
			this.label14 = new System.Windows.Forms.Label();
			this.cond7 = new System.Windows.Forms.ComboBox();
			this.cond7color = new System.Windows.Forms.ComboBox();
			this.cond6blink = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.cond6 = new System.Windows.Forms.ComboBox();
			this.cond6color = new System.Windows.Forms.ComboBox();
			this.cond5blink = new System.Windows.Forms.ComboBox();
			this.cond4blink = new System.Windows.Forms.ComboBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.cond5 = new System.Windows.Forms.ComboBox();
			this.cond5color = new System.Windows.Forms.ComboBox();
			this.cond4 = new System.Windows.Forms.ComboBox();
			this.cond4color = new System.Windows.Forms.ComboBox();
			this.cond3blink = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.cond3 = new System.Windows.Forms.ComboBox();
			this.cond3color = new System.Windows.Forms.ComboBox();
			this.cond2blink = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.cond2 = new System.Windows.Forms.ComboBox();
			this.cond2color = new System.Windows.Forms.ComboBox();
			this.cond1blink = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.ledName = new System.Windows.Forms.ComboBox();
			this.defaultColor = new System.Windows.Forms.ComboBox();
			this.cond1 = new System.Windows.Forms.ComboBox();
			this.cond1color = new System.Windows.Forms.ComboBox();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.loadButton = new System.Windows.Forms.Button();
			this.saveButton = new System.Windows.Forms.Button();
			this.saitekDevice = new System.Windows.Forms.ComboBox();
			this.label17 = new System.Windows.Forms.Label();
			this.pageGroup.SuspendLayout();
			this.mfdGroup.SuspendLayout();
			this.ledGroup.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// startButton
			// 
			this.startButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.startButton.Location = new System.Drawing.Point(707, 343);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(75, 23);
			this.startButton.TabIndex = 43;
			this.startButton.Text = "Start";
			this.startButton.UseVisualStyleBackColor = true;
			this.startButton.Click += new System.EventHandler(this.startButton_Click);
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ));
			this.statusLabel.Location = new System.Drawing.Point(234, 343);
			this.statusLabel.MinimumSize = new System.Drawing.Size(100, 0);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(246, 23);
			this.statusLabel.TabIndex = 1;
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pageNum
			// 
			this.pageNum.DropDownHeight = 200;
			this.pageNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.pageNum.FormattingEnabled = true;
			this.pageNum.IntegralHeight = false;
			this.pageNum.Location = new System.Drawing.Point(6, 0);
			this.pageNum.Name = "pageNum";
			this.pageNum.Size = new System.Drawing.Size(121, 21);
			this.pageNum.TabIndex = 2;
			this.pageNum.SelectedIndexChanged += new System.EventHandler(this.pageNum_SelectedIndexChanged);
			// 
			// falconType
			// 
			this.falconType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.falconType.FormattingEnabled = true;
			this.falconType.Items.AddRange(new object[] {
			            "Allied Force",
			            "FreeFalcon / BMS2 / RedViper",
			            "BMS3",
			            "BMS4",
			            "OpenFalcon"});
			this.falconType.Location = new System.Drawing.Point(90, 12);
			this.falconType.Name = "falconType";
			this.falconType.Size = new System.Drawing.Size(183, 21);
			this.falconType.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(118, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Number of MFD Pages:";
			// 
			// pageGroup
			// 
			this.pageGroup.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.pageGroup.Controls.Add(this.mfd3);
			this.pageGroup.Controls.Add(this.mfd2);
			this.pageGroup.Controls.Add(this.mfd1);
			this.pageGroup.Controls.Add(this.mfd3pre);
			this.pageGroup.Controls.Add(this.label5);
			this.pageGroup.Controls.Add(this.mfd2pre);
			this.pageGroup.Controls.Add(this.label4);
			this.pageGroup.Controls.Add(this.mfd1pre);
			this.pageGroup.Controls.Add(this.label2);
			this.pageGroup.Controls.Add(this.pageNum);
			this.pageGroup.Location = new System.Drawing.Point(7, 45);
			this.pageGroup.Name = "pageGroup";
			this.pageGroup.Size = new System.Drawing.Size(326, 107);
			this.pageGroup.TabIndex = 3;
			this.pageGroup.TabStop = false;
			// 
			// mfd3
			// 
			this.mfd3.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.mfd3.DropDownHeight = 200;
			this.mfd3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mfd3.FormattingEnabled = true;
			this.mfd3.IntegralHeight = false;
			this.mfd3.Location = new System.Drawing.Point(133, 80);
			this.mfd3.Name = "mfd3";
			this.mfd3.Size = new System.Drawing.Size(181, 21);
			this.mfd3.TabIndex = 8;
			this.mfd3.SelectedIndexChanged += new System.EventHandler(this.mfd3_SelectedIndexChanged);
			// 
			// mfd2
			// 
			this.mfd2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.mfd2.DropDownHeight = 200;
			this.mfd2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mfd2.FormattingEnabled = true;
			this.mfd2.IntegralHeight = false;
			this.mfd2.Location = new System.Drawing.Point(133, 54);
			this.mfd2.Name = "mfd2";
			this.mfd2.Size = new System.Drawing.Size(181, 21);
			this.mfd2.TabIndex = 6;
			this.mfd2.SelectedIndexChanged += new System.EventHandler(this.mfd2_SelectedIndexChanged);
			// 
			// mfd1
			// 
			this.mfd1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.mfd1.DropDownHeight = 200;
			this.mfd1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mfd1.FormattingEnabled = true;
			this.mfd1.IntegralHeight = false;
			this.mfd1.Location = new System.Drawing.Point(133, 28);
			this.mfd1.Name = "mfd1";
			this.mfd1.Size = new System.Drawing.Size(181, 21);
			this.mfd1.TabIndex = 4;
			this.mfd1.SelectedIndexChanged += new System.EventHandler(this.mfd1_SelectedIndexChanged);
			// 
			// mfd3pre
			// 
			this.mfd3pre.Location = new System.Drawing.Point(53, 80);
			this.mfd3pre.Name = "mfd3pre";
			this.mfd3pre.Size = new System.Drawing.Size(74, 20);
			this.mfd3pre.TabIndex = 7;
			this.mfd3pre.TextChanged += new System.EventHandler(this.mfd3pre_TextChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(8, 83);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(39, 13);
			this.label5.TabIndex = 7;
			this.label5.Text = "Line 3:";
			// 
			// mfd2pre
			// 
			this.mfd2pre.Location = new System.Drawing.Point(53, 54);
			this.mfd2pre.Name = "mfd2pre";
			this.mfd2pre.Size = new System.Drawing.Size(74, 20);
			this.mfd2pre.TabIndex = 5;
			this.mfd2pre.TextChanged += new System.EventHandler(this.mfd2pre_TextChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(8, 57);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(39, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "Line 2:";
			// 
			// mfd1pre
			// 
			this.mfd1pre.Location = new System.Drawing.Point(53, 28);
			this.mfd1pre.Name = "mfd1pre";
			this.mfd1pre.Size = new System.Drawing.Size(74, 20);
			this.mfd1pre.TabIndex = 3;
			this.mfd1pre.TextChanged += new System.EventHandler(this.mfd1pre_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 31);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Line 1:";
			// 
			// pageCount
			// 
			this.pageCount.DropDownHeight = 200;
			this.pageCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.pageCount.FormattingEnabled = true;
			this.pageCount.IntegralHeight = false;
			this.pageCount.Location = new System.Drawing.Point(130, 13);
			this.pageCount.Name = "pageCount";
			this.pageCount.Size = new System.Drawing.Size(44, 21);
			this.pageCount.TabIndex = 1;
			this.pageCount.SelectedIndexChanged += new System.EventHandler(this.pageCount_SelectedIndexChanged);
			// 
			// mfdGroup
			// 
			this.mfdGroup.Controls.Add(this.mfdFreq);
			this.mfdGroup.Controls.Add(this.label6);
			this.mfdGroup.Controls.Add(this.label1);
			this.mfdGroup.Controls.Add(this.pageCount);
			this.mfdGroup.Controls.Add(this.pageGroup);
			this.mfdGroup.Location = new System.Drawing.Point(12, 39);
			this.mfdGroup.Name = "mfdGroup";
			this.mfdGroup.Size = new System.Drawing.Size(339, 190);
			this.mfdGroup.TabIndex = 1;
			this.mfdGroup.TabStop = false;
			this.mfdGroup.Text = "MFD";
			// 
			// mfdFreq
			// 
			this.mfdFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mfdFreq.FormattingEnabled = true;
			this.mfdFreq.Items.AddRange(new object[] {
			            "1/8 sec",
			            "1/4 sec",
			            "1/2 sec",
			            "1 sec",
			            "2 sec"});
			this.mfdFreq.Location = new System.Drawing.Point(110, 161);
			this.mfdFreq.Name = "mfdFreq";
			this.mfdFreq.Size = new System.Drawing.Size(80, 21);
			this.mfdFreq.TabIndex = 9;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 164);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(98, 13);
			this.label6.TabIndex = 8;
			this.label6.Text = "Update Frequency:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(10, 15);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(74, 13);
			this.label3.TabIndex = 9;
			this.label3.Text = "Falcon 4 type:";
			// 
			// ledGroup
			// 
			this.ledGroup.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
			            | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.ledGroup.Controls.Add(this.groupBox1);
			this.ledGroup.Location = new System.Drawing.Point(357, 12);
			this.ledGroup.Name = "ledGroup";
			this.ledGroup.Size = new System.Drawing.Size(425, 325);
			this.ledGroup.TabIndex = 10;
			this.ledGroup.TabStop = false;
			this.ledGroup.Text = "LEDs";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
			            | System.Windows.Forms.AnchorStyles.Left )
			            | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.groupBox1.Controls.Add(this.defaultBlink);
			this.groupBox1.Controls.Add(this.cond9blink);
			this.groupBox1.Controls.Add(this.cond8blink);
			this.groupBox1.Controls.Add(this.label16);
			this.groupBox1.Controls.Add(this.label15);
			this.groupBox1.Controls.Add(this.cond9);
			this.groupBox1.Controls.Add(this.cond9color);
			this.groupBox1.Controls.Add(this.cond8);
			this.groupBox1.Controls.Add(this.cond8color);
			this.groupBox1.Controls.Add(this.cond7blink);
			this.groupBox1.Controls.Add(this.label14);
			this.groupBox1.Controls.Add(this.cond7);
			this.groupBox1.Controls.Add(this.cond7color);
			this.groupBox1.Controls.Add(this.cond6blink);
			this.groupBox1.Controls.Add(this.label13);
			this.groupBox1.Controls.Add(this.cond6);
			this.groupBox1.Controls.Add(this.cond6color);
			this.groupBox1.Controls.Add(this.cond5blink);
			this.groupBox1.Controls.Add(this.cond4blink);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.cond5);
			this.groupBox1.Controls.Add(this.cond5color);
			this.groupBox1.Controls.Add(this.cond4);
			this.groupBox1.Controls.Add(this.cond4color);
			this.groupBox1.Controls.Add(this.cond3blink);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.cond3);
			this.groupBox1.Controls.Add(this.cond3color);
			this.groupBox1.Controls.Add(this.cond2blink);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.cond2);
			this.groupBox1.Controls.Add(this.cond2color);
			this.groupBox1.Controls.Add(this.cond1blink);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.ledName);
			this.groupBox1.Controls.Add(this.defaultColor);
			this.groupBox1.Controls.Add(this.cond1);
			this.groupBox1.Controls.Add(this.cond1color);
			this.groupBox1.Location = new System.Drawing.Point(6, 19);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(413, 300);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// defaultBlink
			// 
			this.defaultBlink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.defaultBlink.FormattingEnabled = true;
			this.defaultBlink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.defaultBlink.Location = new System.Drawing.Point(175, 27);
			this.defaultBlink.Name = "defaultBlink";
			this.defaultBlink.Size = new System.Drawing.Size(86, 21);
			this.defaultBlink.TabIndex = 12;
			this.defaultBlink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond9blink
			// 
			this.cond9blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond9blink.FormattingEnabled = true;
			this.cond9blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond9blink.Location = new System.Drawing.Point(315, 270);
			this.cond9blink.Name = "cond9blink";
			this.cond9blink.Size = new System.Drawing.Size(86, 21);
			this.cond9blink.TabIndex = 39;
			this.cond9blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond8blink
			// 
			this.cond8blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond8blink.FormattingEnabled = true;
			this.cond8blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond8blink.Location = new System.Drawing.Point(315, 243);
			this.cond8blink.Name = "cond8blink";
			this.cond8blink.Size = new System.Drawing.Size(86, 21);
			this.cond8blink.TabIndex = 36;
			this.cond8blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(6, 273);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(63, 13);
			this.label16.TabIndex = 46;
			this.label16.Text = "Condition 9:";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(6, 246);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(63, 13);
			this.label15.TabIndex = 58;
			this.label15.Text = "Condition 8:";
			// 
			// cond9
			// 
			this.cond9.DropDownHeight = 200;
			this.cond9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond9.FormattingEnabled = true;
			this.cond9.IntegralHeight = false;
			this.cond9.Location = new System.Drawing.Point(75, 270);
			this.cond9.Name = "cond9";
			this.cond9.Size = new System.Drawing.Size(142, 21);
			this.cond9.TabIndex = 37;
			this.cond9.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond9color
			// 
			this.cond9color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond9color.FormattingEnabled = true;
			this.cond9color.Location = new System.Drawing.Point(223, 270);
			this.cond9color.Name = "cond9color";
			this.cond9color.Size = new System.Drawing.Size(86, 21);
			this.cond9color.TabIndex = 38;
			this.cond9color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond8
			// 
			this.cond8.DropDownHeight = 200;
			this.cond8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond8.FormattingEnabled = true;
			this.cond8.IntegralHeight = false;
			this.cond8.Location = new System.Drawing.Point(75, 243);
			this.cond8.Name = "cond8";
			this.cond8.Size = new System.Drawing.Size(142, 21);
			this.cond8.TabIndex = 34;
			this.cond8.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond8color
			// 
			this.cond8color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond8color.FormattingEnabled = true;
			this.cond8color.Location = new System.Drawing.Point(223, 243);
			this.cond8color.Name = "cond8color";
			this.cond8color.Size = new System.Drawing.Size(86, 21);
			this.cond8color.TabIndex = 35;
			this.cond8color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond7blink
			// 
			this.cond7blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond7blink.FormattingEnabled = true;
			this.cond7blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond7blink.Location = new System.Drawing.Point(315, 216);
			this.cond7blink.Name = "cond7blink";
			this.cond7blink.Size = new System.Drawing.Size(86, 21);
			this.cond7blink.TabIndex = 33;
			this.cond7blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(6, 219);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(63, 13);
			this.label14.TabIndex = 54;
			this.label14.Text = "Condition 7:";
			// 
			// cond7
			// 
			this.cond7.DropDownHeight = 200;
			this.cond7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond7.FormattingEnabled = true;
			this.cond7.IntegralHeight = false;
			this.cond7.Location = new System.Drawing.Point(75, 216);
			this.cond7.Name = "cond7";
			this.cond7.Size = new System.Drawing.Size(142, 21);
			this.cond7.TabIndex = 31;
			this.cond7.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond7color
			// 
			this.cond7color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond7color.FormattingEnabled = true;
			this.cond7color.Location = new System.Drawing.Point(223, 216);
			this.cond7color.Name = "cond7color";
			this.cond7color.Size = new System.Drawing.Size(86, 21);
			this.cond7color.TabIndex = 32;
			this.cond7color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond6blink
			// 
			this.cond6blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond6blink.FormattingEnabled = true;
			this.cond6blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond6blink.Location = new System.Drawing.Point(315, 189);
			this.cond6blink.Name = "cond6blink";
			this.cond6blink.Size = new System.Drawing.Size(86, 21);
			this.cond6blink.TabIndex = 30;
			this.cond6blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(6, 192);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(63, 13);
			this.label13.TabIndex = 50;
			this.label13.Text = "Condition 6:";
			// 
			// cond6
			// 
			this.cond6.DropDownHeight = 200;
			this.cond6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond6.FormattingEnabled = true;
			this.cond6.IntegralHeight = false;
			this.cond6.Location = new System.Drawing.Point(75, 189);
			this.cond6.Name = "cond6";
			this.cond6.Size = new System.Drawing.Size(142, 21);
			this.cond6.TabIndex = 28;
			this.cond6.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond6color
			// 
			this.cond6color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond6color.FormattingEnabled = true;
			this.cond6color.Location = new System.Drawing.Point(223, 189);
			this.cond6color.Name = "cond6color";
			this.cond6color.Size = new System.Drawing.Size(86, 21);
			this.cond6color.TabIndex = 29;
			this.cond6color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond5blink
			// 
			this.cond5blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond5blink.FormattingEnabled = true;
			this.cond5blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond5blink.Location = new System.Drawing.Point(315, 162);
			this.cond5blink.Name = "cond5blink";
			this.cond5blink.Size = new System.Drawing.Size(86, 21);
			this.cond5blink.TabIndex = 27;
			this.cond5blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond4blink
			// 
			this.cond4blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond4blink.FormattingEnabled = true;
			this.cond4blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond4blink.Location = new System.Drawing.Point(315, 135);
			this.cond4blink.Name = "cond4blink";
			this.cond4blink.Size = new System.Drawing.Size(86, 21);
			this.cond4blink.TabIndex = 24;
			this.cond4blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(6, 165);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(63, 13);
			this.label12.TabIndex = 46;
			this.label12.Text = "Condition 5:";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(6, 138);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(63, 13);
			this.label11.TabIndex = 26;
			this.label11.Text = "Condition 4:";
			// 
			// cond5
			// 
			this.cond5.DropDownHeight = 200;
			this.cond5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond5.FormattingEnabled = true;
			this.cond5.IntegralHeight = false;
			this.cond5.Location = new System.Drawing.Point(75, 162);
			this.cond5.Name = "cond5";
			this.cond5.Size = new System.Drawing.Size(142, 21);
			this.cond5.TabIndex = 25;
			this.cond5.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond5color
			// 
			this.cond5color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond5color.FormattingEnabled = true;
			this.cond5color.Location = new System.Drawing.Point(223, 162);
			this.cond5color.Name = "cond5color";
			this.cond5color.Size = new System.Drawing.Size(86, 21);
			this.cond5color.TabIndex = 26;
			this.cond5color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond4
			// 
			this.cond4.DropDownHeight = 200;
			this.cond4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond4.FormattingEnabled = true;
			this.cond4.IntegralHeight = false;
			this.cond4.Location = new System.Drawing.Point(75, 135);
			this.cond4.Name = "cond4";
			this.cond4.Size = new System.Drawing.Size(142, 21);
			this.cond4.TabIndex = 22;
			this.cond4.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond4color
			// 
			this.cond4color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond4color.FormattingEnabled = true;
			this.cond4color.Location = new System.Drawing.Point(223, 135);
			this.cond4color.Name = "cond4color";
			this.cond4color.Size = new System.Drawing.Size(86, 21);
			this.cond4color.TabIndex = 23;
			this.cond4color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond3blink
			// 
			this.cond3blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond3blink.FormattingEnabled = true;
			this.cond3blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond3blink.Location = new System.Drawing.Point(315, 108);
			this.cond3blink.Name = "cond3blink";
			this.cond3blink.Size = new System.Drawing.Size(86, 21);
			this.cond3blink.TabIndex = 21;
			this.cond3blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(6, 111);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(63, 13);
			this.label10.TabIndex = 22;
			this.label10.Text = "Condition 3:";
			// 
			// cond3
			// 
			this.cond3.DropDownHeight = 200;
			this.cond3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond3.FormattingEnabled = true;
			this.cond3.IntegralHeight = false;
			this.cond3.Location = new System.Drawing.Point(75, 108);
			this.cond3.Name = "cond3";
			this.cond3.Size = new System.Drawing.Size(142, 21);
			this.cond3.TabIndex = 19;
			this.cond3.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond3color
			// 
			this.cond3color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond3color.FormattingEnabled = true;
			this.cond3color.Location = new System.Drawing.Point(223, 108);
			this.cond3color.Name = "cond3color";
			this.cond3color.Size = new System.Drawing.Size(86, 21);
			this.cond3color.TabIndex = 20;
			this.cond3color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond2blink
			// 
			this.cond2blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond2blink.FormattingEnabled = true;
			this.cond2blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond2blink.Location = new System.Drawing.Point(315, 81);
			this.cond2blink.Name = "cond2blink";
			this.cond2blink.Size = new System.Drawing.Size(86, 21);
			this.cond2blink.TabIndex = 18;
			this.cond2blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(6, 84);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(63, 13);
			this.label9.TabIndex = 18;
			this.label9.Text = "Condition 2:";
			// 
			// cond2
			// 
			this.cond2.DropDownHeight = 200;
			this.cond2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond2.FormattingEnabled = true;
			this.cond2.IntegralHeight = false;
			this.cond2.Location = new System.Drawing.Point(75, 81);
			this.cond2.Name = "cond2";
			this.cond2.Size = new System.Drawing.Size(142, 21);
			this.cond2.TabIndex = 16;
			this.cond2.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond2color
			// 
			this.cond2color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond2color.FormattingEnabled = true;
			this.cond2color.Location = new System.Drawing.Point(223, 81);
			this.cond2color.Name = "cond2color";
			this.cond2color.Size = new System.Drawing.Size(86, 21);
			this.cond2color.TabIndex = 17;
			this.cond2color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond1blink
			// 
			this.cond1blink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond1blink.FormattingEnabled = true;
			this.cond1blink.Items.AddRange(new object[] {
			            "Solid",
			            "Blink Slow",
			            "Blink Med",
			            "Blink Fast"});
			this.cond1blink.Location = new System.Drawing.Point(315, 54);
			this.cond1blink.Name = "cond1blink";
			this.cond1blink.Size = new System.Drawing.Size(86, 21);
			this.cond1blink.TabIndex = 15;
			this.cond1blink.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(6, 57);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(63, 13);
			this.label8.TabIndex = 14;
			this.label8.Text = "Condition 1:";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 30);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(71, 13);
			this.label7.TabIndex = 13;
			this.label7.Text = "Default Color:";
			// 
			// ledName
			// 
			this.ledName.DropDownHeight = 200;
			this.ledName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ledName.FormattingEnabled = true;
			this.ledName.IntegralHeight = false;
			this.ledName.Items.AddRange(new object[] {
			            "Fire",
			            "A",
			            "B",
			            "Hat2",
			            "D",
			            "E",
			            "Clutch",
			            "T1/T2",
			            "T3/T4",
			            "T5/T6",
			            "Throttle"});
			this.ledName.Location = new System.Drawing.Point(6, 0);
			this.ledName.Name = "ledName";
			this.ledName.Size = new System.Drawing.Size(121, 21);
			this.ledName.TabIndex = 10;
			this.ledName.SelectedIndexChanged += new System.EventHandler(this.ledName_SelectedIndexChanged);
			// 
			// defaultColor
			// 
			this.defaultColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.defaultColor.FormattingEnabled = true;
			this.defaultColor.Location = new System.Drawing.Point(83, 27);
			this.defaultColor.Name = "defaultColor";
			this.defaultColor.Size = new System.Drawing.Size(86, 21);
			this.defaultColor.TabIndex = 11;
			this.defaultColor.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond1
			// 
			this.cond1.DropDownHeight = 200;
			this.cond1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond1.FormattingEnabled = true;
			this.cond1.IntegralHeight = false;
			this.cond1.Location = new System.Drawing.Point(75, 54);
			this.cond1.Name = "cond1";
			this.cond1.Size = new System.Drawing.Size(142, 21);
			this.cond1.TabIndex = 13;
			this.cond1.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// cond1color
			// 
			this.cond1color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cond1color.FormattingEnabled = true;
			this.cond1color.Location = new System.Drawing.Point(223, 54);
			this.cond1color.Name = "cond1color";
			this.cond1color.Size = new System.Drawing.Size(86, 21);
			this.cond1color.TabIndex = 14;
			this.cond1color.SelectedIndexChanged += new System.EventHandler(this.led_SelectedIndexChanged);
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
			            | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
			this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox1.Enabled = false;
			this.richTextBox1.Location = new System.Drawing.Point(12, 235);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.richTextBox1.Size = new System.Drawing.Size(339, 102);
			this.richTextBox1.TabIndex = 11;
			this.richTextBox1.Text = "Falcon 4 to Saitek X52 Pro Utility\nby Belrivex (Alex Morgan)\nversion 1.3\n\nF4S" +
	"haredMemory library by Skywriter of viperpits.org\nSpecial thanks to Greymist of" +
	" saitekforum.com";
			// 
			// loadButton
			// 
			this.loadButton.Location = new System.Drawing.Point(12, 343);
			this.loadButton.Name = "loadButton";
			this.loadButton.Size = new System.Drawing.Size(105, 23);
			this.loadButton.TabIndex = 40;
			this.loadButton.Text = "Load Settings...";
			this.loadButton.UseVisualStyleBackColor = true;
			this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(123, 343);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(105, 23);
			this.saveButton.TabIndex = 41;
			this.saveButton.Text = "Save Settings...";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// saitekDevice
			// 
			this.saitekDevice.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.saitekDevice.DropDownHeight = 200;
			this.saitekDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.saitekDevice.FormattingEnabled = true;
			this.saitekDevice.IntegralHeight = false;
			this.saitekDevice.Location = new System.Drawing.Point(618, 343);
			this.saitekDevice.Name = "saitekDevice";
			this.saitekDevice.Size = new System.Drawing.Size(83, 21);
			this.saitekDevice.TabIndex = 42;
			this.saitekDevice.SelectedIndexChanged += new System.EventHandler(this.saitekDevice_SelectedIndexChanged);
			this.saitekDevice.DropDown += new System.EventHandler(this.saitekDevice_DropDown);
			// 
			// label17
			// 
			this.label17.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(535, 346);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(77, 13);
			this.label17.TabIndex = 44;
			this.label17.Text = "Saitek Device:";
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(794, 378);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.saitekDevice);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.loadButton);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.ledGroup);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.mfdGroup);
			this.Controls.Add(this.falconType);
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.statusLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject("$this.Icon") ) );
			this.Location = new System.Drawing.Point(0, 30);
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Belrivex\'s Falcon 4 to Saitek X52 Pro Utility";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.pageGroup.ResumeLayout(false);
			this.pageGroup.PerformLayout();
			this.mfdGroup.ResumeLayout(false);
			this.mfdGroup.PerformLayout();
			this.ledGroup.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		
		#endregion
		
		
		/// <summary>
		/// Picking an option replaces the line's label with that option's default prefix. The text
		/// change also raises mfd1pre_TextChanged, so updatePage runs for it as well.
		/// </summary>
		unsafe void mfd1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mfd1pre.Text = new string( optionLabel( mfd1.SelectedIndex ) );
			updatePage();
		}
		
		
		unsafe void mfd2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mfd2pre.Text = new string( optionLabel( mfd2.SelectedIndex ) );
			updatePage();
		}
		
		
		unsafe void mfd3_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mfd3pre.Text = new string( optionLabel( mfd3.SelectedIndex ) );
			updatePage();
		}
		
		
		/// <summary>
		/// Loads the chosen page into the controls with updatePage disabled. The option indices are
		/// set first because their handlers overwrite the label boxes with default prefixes. The
		/// stored labels are written afterwards so they win.
		/// </summary>
		unsafe void pageNum_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			allowUpdatePage = false;
			
			if( pageNum.SelectedIndex >= 0 )
			{
				mfd1.SelectedIndex = mfdPages[pageNum.SelectedIndex].mfd1;
				mfd2.SelectedIndex = mfdPages[pageNum.SelectedIndex].mfd2;
				mfd3.SelectedIndex = mfdPages[pageNum.SelectedIndex].mfd3;
				mfd1pre.Text = new string( mfdPages[pageNum.SelectedIndex].mfd1pre );
				mfd2pre.Text = new string( mfdPages[pageNum.SelectedIndex].mfd2pre );
				mfd3pre.Text = new string( mfdPages[pageNum.SelectedIndex].mfd3pre );
			}
			
			allowUpdatePage = true;
		}
		
		
		void led_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			updateLed();
		}
		
		
		void ledName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			allowUpdateLed = false;
			
			// Items 0 (Fire) and 10 (Throttle) are the lights built with a -1 second LED index, so
			// they get the single-LED colour list.
			bool isBool = (ledName.SelectedIndex == 0 || ledName.SelectedIndex == 10);
			// Rebuilding the lists clears their selection. allowUpdateLed being false keeps those
			// intermediate changes from being written into the light.
			buildColorBox( defaultColor, isBool );
			buildColorBox( cond1color, isBool );
			buildColorBox( cond2color, isBool );
			buildColorBox( cond3color, isBool );
			buildColorBox( cond4color, isBool );
			buildColorBox( cond5color, isBool );
			buildColorBox( cond6color, isBool );
			buildColorBox( cond7color, isBool );
			buildColorBox( cond8color, isBool );
			buildColorBox( cond9color, isBool );
			
			if( ledName.SelectedIndex >= 0 )
			{
				// Colours are matched case-insensitively against the item text. If nothing
				// matches, the box is left with no selection.
				for( int i = 0; i < defaultColor.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].default_color.ToLower() == defaultColor.Items[i].ToString().ToLower() )
					{
						defaultColor.SelectedIndex = i;
						break;
					}
				}
				
				defaultBlink.SelectedIndex = lights[ledName.SelectedIndex].default_blink;
				
				cond1.SelectedIndex = lights[ledName.SelectedIndex].cond1;
				cond2.SelectedIndex = lights[ledName.SelectedIndex].cond2;
				cond3.SelectedIndex = lights[ledName.SelectedIndex].cond3;
				cond4.SelectedIndex = lights[ledName.SelectedIndex].cond4;
				cond5.SelectedIndex = lights[ledName.SelectedIndex].cond5;
				cond6.SelectedIndex = lights[ledName.SelectedIndex].cond6;
				cond7.SelectedIndex = lights[ledName.SelectedIndex].cond7;
				cond8.SelectedIndex = lights[ledName.SelectedIndex].cond8;
				cond9.SelectedIndex = lights[ledName.SelectedIndex].cond9;
				
				for( int i = 0; i < cond1color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color1.ToLower() == cond1color.Items[i].ToString().ToLower() )
					{
						cond1color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond2color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color2.ToLower() == cond2color.Items[i].ToString().ToLower() )
					{
						cond2color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond3color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color3.ToLower() == cond3color.Items[i].ToString().ToLower() )
					{
						cond3color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond4color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color4.ToLower() == cond4color.Items[i].ToString().ToLower() )
					{
						cond4color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond5color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color5.ToLower() == cond5color.Items[i].ToString().ToLower() )
					{
						cond5color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond6color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color6.ToLower() == cond6color.Items[i].ToString().ToLower() )
					{
						cond6color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond7color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color7.ToLower() == cond7color.Items[i].ToString().ToLower() )
					{
						cond7color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond8color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color8.ToLower() == cond8color.Items[i].ToString().ToLower() )
					{
						cond8color.SelectedIndex = i;
						break;
					}
				}
				
				for( int i = 0; i < cond9color.Items.Count; i++ )
				{
					if( lights[ledName.SelectedIndex].color9.ToLower() == cond9color.Items[i].ToString().ToLower() )
					{
						cond9color.SelectedIndex = i;
						break;
					}
				}
				
				cond1blink.SelectedIndex = lights[ledName.SelectedIndex].blink1;
				cond2blink.SelectedIndex = lights[ledName.SelectedIndex].blink2;
				cond3blink.SelectedIndex = lights[ledName.SelectedIndex].blink3;
				cond4blink.SelectedIndex = lights[ledName.SelectedIndex].blink4;
				cond5blink.SelectedIndex = lights[ledName.SelectedIndex].blink5;
				cond6blink.SelectedIndex = lights[ledName.SelectedIndex].blink6;
				cond7blink.SelectedIndex = lights[ledName.SelectedIndex].blink7;
				cond8blink.SelectedIndex = lights[ledName.SelectedIndex].blink8;
				cond9blink.SelectedIndex = lights[ledName.SelectedIndex].blink9;
			}
			
			// No explicit updateLed call is needed here, because each SelectedIndexChanged above
			// has already run its enabling logic.
			allowUpdateLed = true;
		}
		
		
		/// <summary>
		/// The working directory is saved and restored around the dialog because settings.cfg is
		/// opened by a relative path on load and close. On cancel, FileName is empty and nothing is
		/// loaded.
		/// </summary>
		unsafe void loadButton_Click(object sender, System.EventArgs e)
		{
			String origDir = Environment.CurrentDirectory;
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Config files (*.cfg)|*.cfg|All Files (*.*)|*.*";
			ofd.ShowDialog();
			if( ofd.FileName.Length > 0 )
			{
				IntPtr ip = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(ofd.FileName);
				loadSettings( (SByte*)ip.ToPointer() );
			}
			Environment.CurrentDirectory = origDir;
		}
		
		
		/// <summary>
		/// Saves only when the dialog returns OK, suggesting settings.cfg as the name.
		/// </summary>
		unsafe void saveButton_Click(object sender, System.EventArgs e)
		{
			String origDir = Environment.CurrentDirectory;
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "Config files (*.cfg)|*.cfg|All Files (*.*)|*.*";
			sfd.FileName = "settings.cfg";
			if( sfd.ShowDialog() == DialogResult.OK && sfd.FileName.Length > 0 )
			{
				IntPtr ip = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(sfd.FileName);
				saveSettings( (SByte*)ip.ToPointer() );
			}
			Environment.CurrentDirectory = origDir;
		}
		
		
		void mfd1pre_TextChanged(object sender, System.EventArgs e)
		{
			updatePage();
		}
		
		
		void mfd2pre_TextChanged(object sender, System.EventArgs e)
		{
			updatePage();
		}
		
		
		void mfd3pre_TextChanged(object sender, System.EventArgs e)
		{
			updatePage();
		}
		
		
		/// <summary>
		/// Re-enumerates devices each time the list opens, so devices connected after start appear.
		/// </summary>
		void saitekDevice_DropDown(object sender, System.EventArgs e)
		{
			updateSaitekDevices();
		}
		
		
		/// <summary>
		/// The order matters here. Pages and lights must exist before pageCount and ledName are
		/// selected, because their handlers read mfdPages and lights. The horizon bitmap must exist
		/// before the update loop can draw. loadSettings runs last so a saved file overrides the
		/// defaults.
		/// </summary>
		unsafe void Form1_Load(object sender, System.EventArgs e)
		{
			falconType.SelectedIndex = 0;
			mfdFreq.SelectedIndex = mfdSleepIndex( 500 );
			for( int i = 1; i <= mfdPages.Length; i++ )
			{
				pageCount.Items.Add( i.ToString() );
			}
			foreach( ComboBox box in new ComboBox[] { mfd1, mfd2, mfd3 } )
			{
				box.Items.AddRange( optionNames );
			}
			foreach( ComboBox box in new ComboBox[] { cond1, cond2, cond3, cond4, cond5, cond6, cond7, cond8, cond9 } )
			{
				box.Items.AddRange( conditionNames );
			}
			for( int i = 0; i < mfdPages.Length; i++ )
			{
				mfdPages[i] = new SaitekPage( defaultMfd1, defaultMfd2, defaultMfd3, optionLabels[defaultMfd1], optionLabels[defaultMfd2], optionLabels[defaultMfd3] );
			}
			// Each light gets one or two LED indices. -1 as the second marks a single-LED light,
			// which setLightValues and the save code check through index2 < 0.
			lights[0] = new SaitekLight( 0, -1 );
			lights[1] = new SaitekLight( 1, 2 );
			lights[2] = new SaitekLight( 3, 4 );
			lights[3] = new SaitekLight( 15, 16 );
			lights[4] = new SaitekLight( 5, 6 );
			lights[5] = new SaitekLight( 7, 8 );
			lights[6] = new SaitekLight( 17, 18 );
			lights[7] = new SaitekLight( 9, 10 );
			lights[8] = new SaitekLight( 11, 12 );
			lights[9] = new SaitekLight( 13, 14 );
			lights[10] = new SaitekLight( 19, -1 );
			pageCount.SelectedIndex = 0;
			ledName.SelectedIndex = 0;
			statusLabel.Text = "Stopped";

			hrzn = new Bitmap( 16, 3 );
			hrznGraphics = Graphics.FromImage( hrzn );
			skyBrush = new SolidBrush( Color.White );
			groundBrush = new SolidBrush( Color.Black );

			updateSaitekDevicesDelegate = new UpdateSaitekDevicesHandler( updateSaitekDevices );
			updateSaitekDevices();
			loadSettings( stringToCharArray( "settings.cfg" ) );
		}
		
		
		/// <summary>
		/// Stops the update thread before saving and before deinitialising the library, so the
		/// thread is no longer calling DirectOutput when it shuts down.
		/// </summary>
		unsafe void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			if( running )
			{
				startButton_Click( sender, e );
			}
			if( autoSave )
			{
				saveSettings( stringToCharArray( "settings.cfg" ) );
			}
			if( saitekInitialized )
			{
				Globals.DirectOutput_Deinitialize();
				saitekInitialized = false;
			}
		}
		
		
		/// <summary>
		/// Keeps the current page where possible, clamped to the new count. For example, on page 7
		/// with the count cut to 3, sel = min(6, 2) = 2. With no page chosen yet, -1 becomes 0.
		/// </summary>
		void pageCount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int sel = Math.Min( Math.Max( pageNum.SelectedIndex, 0 ), mfdPageCount() - 1 );
			pageNum.Items.Clear();
			for( int i = 1; i <= mfdPageCount(); i++ )
			{
				pageNum.Items.Add( "Page " + i );
			}
			pageNum.SelectedIndex = sel;
		}
		
		
		void saitekDevice_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( saitekDevice.SelectedIndex >= 0 )
			{
				saitekDeviceHandle = Globals.saitekDevices[saitekDevice.SelectedIndex];
			}
			else
			{
				saitekDeviceHandle = IntPtr.Zero;
			}
		}
		
		
		/// <summary>
		/// Toggles the update loop. Stopping clears running and waits for the thread to finish.
		/// </summary>
		void startButton_Click(object sender, System.EventArgs e)
		{
			if( running )
			{
				running = false;
				updateThread.Join();
				startButton.Text = "Start";
				statusLabel.Text = "Stopped";
			}
			else if( saitekDeviceHandle == IntPtr.Zero )
			{
				statusLabel.Text = "No Saitek device selected";
			}
			else
			{
				// The format, device, page count and interval are copied into locals so the thread
				// never reads form controls. Changes made while running take effect on the next
				// Start.
				F4SharedMem.Reader reader = new F4SharedMem.Reader( falconFormat() );
				IntPtr device = saitekDeviceHandle;
				int pages = mfdPageCount();
				int sleep = mfdSleep();
				for( uint page = 0; page < pages; page++ )
				{
					// Adds one device page per configured page, passing 1 for the first page and 0
					// for the others.
					Globals.DirectOutput_AddPage( device, page, "Page " + ( page + 1 ), page == 0 ? 1u : 0u );
				}
				running = true;
				startButton.Text = "Stop";
				statusLabel.Text = "Waiting for Falcon...";
				updateThread = new System.Threading.Thread( delegate() { updateLoop( reader, device, pages, sleep ); } );
				// Marked as a background thread so it does not keep the process alive if the form
				// closes without stopping it.
				updateThread.IsBackground = true;
				updateThread.Start();
			}
		}
		
		
		
	}
}
