/// <summary>
/// Holds one light's indices on up to two MFDs, a default color and blink, and nine condition
/// slots. Each slot pairs a condition number with a color and a blink value. The constructor gives
/// every slot condition 0 and the same fallback color, and set overwrites all fields at once,
/// lowercasing the color strings.
/// </summary>
public class SaitekLight
{
    /// <summary>
    /// A value of -1 means no light on that MFD, but the constructor always overwrites both
    /// indices.
    /// </summary>
    public int index1 = -1;     // Index on MFD 1.
    public int index2 = -1;     // Index on MFD 2.
    
    public string default_color;
    public int default_blink;

    public int    cond1, cond2, cond3, cond4, cond5, cond6, cond7, cond8, cond9;
    public string color1, color2, color3, color4, color5, color6, color7, color8, color9;
    public int    blink1, blink2, blink3, blink4, blink5, blink6, blink7, blink8, blink9;

    public SaitekLight( int i1, int i2 )
    {
        index1 = i1;
        index2 = i2;

        default_color = "unchanged";
        default_blink = 0;

        // With a negative second index the slots start as "off", otherwise as "red". For example,
        // SaitekLight(3, -1) gets "off" and SaitekLight(3, 5) gets "red".
        string off = "red";
        if( i2 < 0 )
            off = "off";

        cond1  = 0;
        color1 = off;
        blink1 = 0;

        cond2  = 0;
        color2 = off;
        blink2 = 0;
        
        cond3  = 0;
        color3 = off;
        blink3 = 0;
        
        cond4  = 0;
        color4 = off;
        blink4 = 0;
        
        cond5  = 0;
        color5 = off;
        blink5 = 0;
        
        cond6  = 0;
        color6 = off;
        blink6 = 0;
        
        cond7  = 0;
        color7 = off;
        blink7 = 0;
        
        cond8  = 0;
        color8 = off;
        blink8 = 0;
        
        cond9  = 0;
        color9 = off;
        blink9 = 0;
    }

    public void set
    (
        string defc,
        int    defb,
        int    c1,    string c1c, int c1b,
        int    c2,    string c2c, int c2b,
        int    c3,    string c3c, int c3b,
        int    c4,    string c4c, int c4b,
        int    c5,    string c5c, int c5b,
        int    c6,    string c6c, int c6b,
        int    c7,    string c7c, int c7b,
        int    c8,    string c8c, int c8b,
        int    c9,    string c9c, int c9b
    )
    {
        // Colors are stored lowercased, so "Red" and "RED" both become "red". A null color string
        // throws NullReferenceException and keeps the fields assigned before it.
        default_color = defc.ToLower();
        default_blink = defb;

        cond1  = c1;
        color1 = c1c.ToLower();
        blink1 = c1b;

        cond2  = c2;
        color2 = c2c.ToLower();
        blink2 = c2b;
        
        cond3  = c3;
        color3 = c3c.ToLower();
        blink3 = c3b;
        
        cond4  = c4;
        color4 = c4c.ToLower();
        blink4 = c4b;
        
        cond5  = c5;
        color5 = c5c.ToLower();
        blink5 = c5b;
        
        cond6  = c6;
        color6 = c6c.ToLower();
        blink6 = c6b;
        
        cond7  = c7;
        color7 = c7c.ToLower();
        blink7 = c7b;
        
        cond8  = c8;
        color8 = c8c.ToLower();
        blink8 = c8b;
        
        cond9  = c9;
        color9 = c9c.ToLower();
        blink9 = c9b;
    }
}
