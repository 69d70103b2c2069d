/*
 * Function codes carried as one byte. Most settings come in pairs where the GET code is the SET
 * code plus one, for example 0x10 and 0x11.
 */
namespace ElnoBex.Serial
{
    public enum ALRENEX_FUNCTION : byte
    {
        /// <summary>
        /// Codes that share a high nibble form a group, such as 0x20 to 0x25 together with the
        /// later 0x2A and 0x2B.
        /// </summary>
        FT_SET_PREC_VAL							= 0x10,
        FT_GET_PREC_VAL							= 0x11,
        FT_SET_VIT_CONV_VAL						= 0x12,
        FT_GET_VIT_CONV_VAL						= 0x13,
        FT_SET_VIT_MAN_VAL						= 0x14,
        FT_GET_VIT_MAN_VAL						= 0x15,
        FT_SET_TEMP_CYCLE1_VAL					= 0x20,
        FT_GET_TEMP_CYCLE1_VAL					= 0x21,
        FT_SET_TEMP_ZONE1_VAL					= 0x22,
        FT_GET_TEMP_ZONE1_VAL					= 0x23,
        FT_SET_TEMP_ZONE1_MAN					= 0x24,
        FT_GET_TEMP_ZONE1_MAN					= 0x25,
        FT_SET_TEMP_CYCLE2_VAL					= 0x30,
        FT_GET_TEMP_CYCLE2_VAL                  = 0x31,
        FT_SET_TEMP_ZONE2_VAL                   = 0x32,
        FT_GET_TEMP_ZONE2_VAL                   = 0x33,
        FT_SET_TEMP_ZONE2_MAN                   = 0x34,
        FT_GET_TEMP_ZONE2_MAN                   = 0x35,
        FT_SET_TIME_CYCLE1_VAL                  = 0x40,
        FT_GET_TIME_CYCLE1_VAL                  = 0x41,
        FT_SET_TIME_CYCLE2_VAL                  = 0x50,
        FT_GET_TIME_CYCLE2_VAL                  = 0x51,
        FT_SET_TIME_VENTEND_VAL                 = 0x60,
        FT_GET_TIME_VENTEND_VAL                 = 0x61,
        FT_SET_SELECTPRG_VAL                    = 0x70,
        FT_GET_SELECTPRG_VAL                    = 0x71,
        FT_SET_TIROIR_AUTO_VAL                  = 0x80,
        FT_GET_TIROIR_AUTO_VAL                  = 0x81,
        FT_SET_TRAPPE_AUTO_VAL                  = 0x90,
        FT_GET_TRAPPE_AUTO_VAL                  = 0x91,
        /// <summary>
        /// Start and stop are single commands with no paired code, and 0xA1 is not defined here.
        /// </summary>
        FT_START_EXE                            = 0xA0,
        FT_STOP_EXE                             = 0xA2,
        /// <summary>
        /// Status, cycle and model each have only an odd code and no SET partner.
        /// </summary>
        FT_STATUS_INFO                          = 0xB1,
        FT_CYCLE_INFO                           = 0xC1,
        FT_MODEL_INFO                           = 0xD1,
        /// <summary>
        /// These three odd codes, 0xF1, 0xF3 and 0xF5, also have no SET counterpart in this enum.
        /// </summary>
        FT_L_TEMPTIME_VAL                       = 0xF1,
        FT_L_TEMP_VAL                           = 0xF3,
        FT_L_TIME_VAL                           = 0xF5,
        /// <summary>
        /// Entries from here on are declared out of numeric order, and their values fall inside the
        /// earlier nibble groups, such as 0x7A after 0x70 and 0x71.
        /// </summary>
        FT_SET_SELECTMODE_VAL                   = 0x7A,
        FT_GET_SELECTMODE_VAL                   = 0x7B,
        FT_SET_TEMP_PILOTE_VAL                  = 0x2A,
        FT_GET_TEMP_PILOTE_VAL                  = 0x2B,
        FT_SET_TIME_PILOTE_VAL                  = 0x5A,
        FT_GET_TIME_PILOTE_VAL                  = 0x5B,
        FT_SET_SONDEPRIM_VAL	                = 0xE0,
        FT_GET_SONDEPRIM_VAL	                = 0xE1,
        FT_SET_ADJUSTSI_VAL	                    = 0xE2,
        FT_GET_ADJUSTSI_VAL	                    = 0xE3,
        FT_SET_ADJUSTSE_VAL	                    = 0xE4,
        FT_GET_ADJUSTSE_VAL	                    = 0xE5
    }
}
