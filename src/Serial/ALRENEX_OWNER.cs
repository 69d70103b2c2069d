/*
 * Byte codes 0x1B and 0x03 for the two owners.
 */
namespace ElnoBex.Serial
{
    public enum ALRENEX_OWNER : byte
    {
        PC	    = 0x1B,
        ALRENEX	    = 0x03
    }
}
