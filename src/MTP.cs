/// <summary>
/// Holds up to four typed arrays; size() gives the byte length of the first non-null one, or -1.
/// </summary>
internal class MTP{
public sbyte[] sb;
public short[] sw;
public int[] sdw;
public long[] sqw;
public J_String m_sName;

public int size() {
int n;
if     (sb   !=null)n=sb  .Length;
else if(sw   !=null)n=sw  .Length*2;
else if(sdw  !=null)n=sdw .Length*4;
else if(sqw  !=null)n=sqw .Length*8;
else n=-1;
return n;
}
}
