/*
 * Single-bit masks for a status byte, bits 0 to 4, meant to be tested or combined bitwise.
 */
namespace ElnoBex.Serial
{
    public enum ALRENEX_STATUS_INFO : byte
    {
        ERROR			= (1 << 0),
	    STOPPED			= (1 << 1),
	    DOOR_OPEN		= (1 << 2),
	    PREHEAT	        = (1 << 3),
	    CYCLE_IS_RUNNING	= (1 << 4)
    }
}
