/*
 * Flags choosing which project sections to load, one bit each, so sections combine with bitwise
 * OR.
 */
using System;

namespace FENRATRA
{
	[Flags]
	public enum ProjectLoadFilter : int
	{
		DataSources				= 1 << 0,
		Tags					= 1 << 1,
		DataLogs				= 1 << 2,
		Alarms					= 1 << 3,

		AlarmsPriority			= 1 << 4,
		Windows					= 1 << 5,
		Frames					= 1 << 6,
		Cameras					= 1 << 7,

		Colors					= 1 << 8,
		Fonts					= 1 << 9,
		Images					= 1 << 10,
		Menus					= 1 << 11,

		Maps					= 1 << 12,
		Equipment				= 1 << 13,
		Users					= 1 << 14,
		Permissions				= 1 << 15,

		Styles					= 1 << 16,
		Animators				= 1 << 17,
		MessageSource			= 1 << 18,
		MessageDefinitions		= 1 << 19,

		UserProperties			= 1 << 20,
		Reports					= 1 << 21,
		/// <summary>
		/// All is 0x0FFFFFFF, the low 28 bits, covering bits 0 to 21 and six more; for example,
		/// Tags | Alarms is 2 | 8 = 10.
		/// </summary>
		All						= 0x0FFFFFFF
	}
}
