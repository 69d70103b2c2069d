/*
 * Cycle stage codes numbered 0 to 6 in declaration order, stored as bytes.
 */
namespace ElnoBex.Serial
{
    public enum ALRENEX_CYCLE_INFO : byte
    {
        PREHEAT = 0,
        READY = 1,
        CYCLE_1 = 2,
        CYCLE_2 = 3,
        COOLING = 4,
        END = 5,
        PILOTE = 6,
    }
}
