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

        System.IntPtr e,t,x;
        x = System.Runtime.InteropServices.Marshal.StringToHGlobalUni( lbl1 );
        mfd1pre = (char*)(x.ToPointer());

        t = System.Runtime.InteropServices.Marshal.StringToHGlobalUni( lbl2 );
        mfd2pre = (char*)(t.ToPointer());

        e = System.Runtime.InteropServices.Marshal.StringToHGlobalUni( lbl3 );
        mfd3pre = (char*)(e.ToPointer());
    }
}
