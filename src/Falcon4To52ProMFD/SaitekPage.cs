/// <summary>
/// Holds a page's index on up to three MFDs and one label per MFD. Each label is copied into
/// unmanaged UTF-16 memory and kept as a raw char pointer.
/// </summary>
public class SaitekPage
{
    public int mfd1 = -1;
    public int mfd2 = -1;
    public int mfd3 = -1;
    public unsafe char* mfd1pre;
    public unsafe char* mfd2pre;
    public unsafe char* mfd3pre;

    public SaitekPage( int index1, int index2, int index3, string lbl1, string lbl2, string lbl3 )
    {
        set( index1, index2, index3, lbl1, lbl2, lbl3 );
    }

    public unsafe void set( int index1, int index2, int index3, string lbl1, string lbl2, string lbl3 )
    {
        mfd1 = index1;
        mfd2 = index2;
        mfd3 = index3;

        // Each label goes into its own null-terminated global allocation, so the pointer does not
        // move with garbage collection.
        mfd1pre = (char*)System.Runtime.InteropServices.Marshal.StringToHGlobalUni( lbl1 ).ToPointer();
        mfd2pre = (char*)System.Runtime.InteropServices.Marshal.StringToHGlobalUni( lbl2 ).ToPointer();
        mfd3pre = (char*)System.Runtime.InteropServices.Marshal.StringToHGlobalUni( lbl3 ).ToPointer();
    }
}
