/// <summary>
/// Contains all global variables and methods
/// </summary>
public abstract class Globals
{
    public static Falcon4X52ProMFD.Form1 form = null;
}
