// Stand-in for Lightning Tools' F4SharedMem library (no registry serves it): the flight data that
// Falcon 4 shares, with just the members this program reads. Reader fills it from a text file.
namespace F4SharedMem
{
	public class FlightData
	{
		public float x, y, z, xDot, yDot, zDot;
		public float alpha, beta, gamma, pitch, roll, yaw;
		public float mach, kias, vt, gs, windOffset;
		public float nozzlePos, internalFuel, externalFuel, fuelFlow, rpm, ftit, gearPos, speedBrake, epuFuel, oilPressure;
		public float headPitch, headRoll, headYaw;
		public float ChaffCount, FlareCount;
		public float NoseGearPos, LeftGearPos, RightGearPos;
		public float AdiIlsHorPos, AdiIlsVerPos;
		public float fwd, aft, total;
		public float TrimPitch, TrimRoll, TrimYaw;
		public float distanceToBeacon, bearingToBeacon, desiredCourse, courseDeviation, desiredHeading, currentHeading, localizerCourse;
		public float airbaseX, airbaseY;
		public int lightBits, lightBits2;
		public int UFCTChan, AUXTChan;
		public int RwrObjectCount;
		public float[] bearing = new float[64];
		public float[] lethality = new float[64];
		public int[] missileActivity = new int[64];
		public int[] selected = new int[64];
		public string[] DEDLines = { "", "", "", "", "" };
		public string[] PFLLines = { "", "", "", "", "" };
	}
}
