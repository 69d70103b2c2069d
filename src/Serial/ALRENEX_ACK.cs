/*
 * Single-byte acknowledgement codes that match the ASCII ACK and NAK control characters.
 */
namespace ElnoBex.Serial
{
    public enum ALRENEX_ACK : byte
    {
        ACK		= 0x06,
        NACK	= 0x15
    }
}
