/*
 * Declares one native function from an ARX module so .NET code can call it.
 */
using System.Runtime.InteropServices;

class Ylib
{
    [DllImport("AeccDOT02.arx", CharSet = CharSet.Auto)]
    public static extern int cgsa_c3d_gethelem2_dotNET(string site, string alignment, double[] ptr);
}
