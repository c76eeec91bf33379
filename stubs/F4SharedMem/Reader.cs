// Stand-in for Lightning Tools' F4SharedMem library (no registry serves it). Falcon 4's shared memory
// area is stood in by a text file: F4SHAREDMEM_FILE names it, default FalconSharedMemoryArea.txt in the
// current folder. Falcon "is running" while the file exists; GetCurrentData() reads it anew each time.
// One "member = value" a line, array items as "member[i] = value", integers may be 0x hex,
// strings are the rest of the line.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace F4SharedMem
{
	public enum FalconDataFormats
	{
		ALLIEDFORCE,
		FREEFALCON4,
		OPENFALCON,
		BMS4
	}

	public class Reader
	{
		string path;

		public Reader( FalconDataFormats dataFormat )
		{
			path = Environment.GetEnvironmentVariable( "F4SHAREDMEM_FILE" );
			if( String.IsNullOrEmpty( path ) )
			{
				path = "FalconSharedMemoryArea.txt";
			}
		}

		public bool IsFalconRunning
		{
			get { return File.Exists( path ); }
		}

		public FlightData GetCurrentData()
		{
			string[] lines;
			try
			{
				lines = File.ReadAllLines( path );
			}
			catch( IOException )
			{
				return null;
			}

			FlightData fd = new FlightData();
			foreach( string line in lines )
			{
				int eq = line.IndexOf( '=' );
				if( eq < 0 )
				{
					continue;
				}
				string name = line.Substring( 0, eq ).Trim();
				string value = line.Substring( eq + 1 );
				if( value.StartsWith( " " ) )
				{
					value = value.Substring( 1 );
				}

				int item = -1;
				int bracket = name.IndexOf( '[' );
				if( bracket >= 0 )
				{
					item = int.Parse( name.Substring( bracket + 1, name.Length - bracket - 2 ) );
					name = name.Substring( 0, bracket ).Trim();
				}

				FieldInfo field = typeof( FlightData ).GetField( name );
				if( field == null )
				{
					continue;
				}
				if( item >= 0 )
				{
					Array array = (Array)field.GetValue( fd );
					array.SetValue( parse( value, array.GetType().GetElementType() ), item );
				}
				else
				{
					field.SetValue( fd, parse( value, field.FieldType ) );
				}
			}
			return fd;
		}

		static object parse( string value, Type type )
		{
			if( type == typeof( string ) )
			{
				return value;
			}
			value = value.Trim();
			if( type == typeof( int ) )
			{
				if( value.StartsWith( "0x" ) || value.StartsWith( "0X" ) )
				{
					return Convert.ToInt32( value.Substring( 2 ), 16 );
				}
				return int.Parse( value, CultureInfo.InvariantCulture );
			}
			return float.Parse( value, CultureInfo.InvariantCulture );
		}
	}
}
