/*
 * Declares the DirectOutput driver entry points and callback types, and holds the shared state
 * that the driver's callbacks feed: the main form and a list of device handles. During
 * enumeration, each handle the driver reports is appended to that list. A device change only posts
 * the form's update delegate to the form's own thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Contains all global variables and methods
/// </summary>
public abstract class Globals
{
    public static Falcon4X52ProMFD.Form1 form = null;
    /// <summary>
    /// Only onEnumerate fills this list, during DirectOutput_Enumerate, and nothing here removes
    /// entries.
    /// </summary>
    public static List<IntPtr> saitekDevices = new List<IntPtr>();

    // Saitek's DirectOutput driver: the functions this program calls.
    public delegate void DeviceChangeCallback( IntPtr hDevice, [MarshalAs( UnmanagedType.I1 )] bool bAdded, IntPtr pCtxt );
    public delegate void EnumerateCallback( IntPtr hDevice, IntPtr pCtxt );

    /// <summary>
    /// CharSet.Unicode marshals the plugin name as a UTF-16 wide string.
    /// </summary>
    [DllImport( "DirectOutput.dll", CharSet = CharSet.Unicode )]
    public static extern int DirectOutput_Initialize( string wszPluginName );
    [DllImport( "DirectOutput.dll" )]
    public static extern int DirectOutput_Deinitialize();
    [DllImport( "DirectOutput.dll" )]
    public static extern int DirectOutput_RegisterDeviceChangeCallback( DeviceChangeCallback pfnCb, IntPtr pCtxt );
    [DllImport( "DirectOutput.dll" )]
    public static extern int DirectOutput_Enumerate( EnumerateCallback pfnCb, IntPtr pCtxt );
    [DllImport( "DirectOutput.dll", CharSet = CharSet.Unicode )]
    public static extern int DirectOutput_AddPage( IntPtr hDevice, uint dwPage, string wszName, uint dwFlags );
    [DllImport( "DirectOutput.dll" )]
    public static extern int DirectOutput_SetLed( IntPtr hDevice, uint dwPage, uint dwIndex, uint dwValue );
    [DllImport( "DirectOutput.dll" )]
    public static extern unsafe int DirectOutput_SetString( IntPtr hDevice, uint dwPage, uint dwIndex, uint cchValue, char* wszValue );

    // Kept here so that the driver's pointers to them stay valid.
    public static DeviceChangeCallback deviceChange = new DeviceChangeCallback( onDeviceChange );
    public static EnumerateCallback enumerate = new EnumerateCallback( onEnumerate );

    static void onDeviceChange( IntPtr hDevice, bool bAdded, IntPtr pCtxt )
    {
        // This runs on the driver's thread, so the work is queued to the form's thread with
        // BeginInvoke. The handle and added flag are ignored, and form must be set before any
        // change is reported.
        form.BeginInvoke( form.updateSaitekDevicesDelegate );
    }

    static void onEnumerate( IntPtr hDevice, IntPtr pCtxt )
    {
        saitekDevices.Add( hDevice );
    }
}
