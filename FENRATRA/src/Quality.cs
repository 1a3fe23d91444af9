/*
 * Encodes quality with a major class in bits 6 and 7 (BAD 0, UNCERTAIN 64, GOOD 192) and a
 * substatus in the low six bits.
 */
namespace FENRATRA
{
	public enum Quality
	{
		/// <summary>
		/// 0 &lt;&lt; 6 is 0, so each BAD_ member equals its substatus, e.g. BAD_COMM_FAILURE is
		/// 0x18 = 24.
		/// </summary>
		BAD						= 0 << 6,
		BAD_CONFIG_ERROR		= (BAD | 0x04),
		BAD_NOT_CONNECTED		= (BAD | 0x08),
		BAD_DEVICE_FAILURE		= (BAD | 0x0C),
		BAD_SENSOR_FAILURE		= (BAD | 0x10),
		BAD_LAST_KNOWN			= (BAD | 0x14),
		BAD_COMM_FAILURE		= (BAD | 0x18),
		BAD_OUT_OF_SERVICE		= (BAD | 0x1C),
		BAD_WAITING_FOR_INITIAL_DATA = (BAD | 0x20),
		BAD_REQUEST_TIMEOUT		= (BAD | 0x22),

		UNCERTAIN				= 1 << 6,
		UNCERTAIN_LAST_USABLE	= (UNCERTAIN | 0x04),
		UNCERTAIN_SENSOR_CAL	= (UNCERTAIN | 0x10),
		UNCERTAIN_EGU_EXCEEDED	= (UNCERTAIN | 0x14),
		UNCERTAIN_SUB_NORMAL	= (UNCERTAIN | 0x18),

		GOOD					= 3 << 6,
		GOOD_LOCAL_OVERRIDE		= (GOOD | 0x18),

		/// <summary>
		/// 65535 lies above 255, the highest class-plus-substatus value.
		/// </summary>
		QUALITY_NOT_SET			= 0xffff,
		// Names the callers use for the two main classes.
		Bad = BAD,
		Good = GOOD,
	}
}
