using System;

namespace FENRATRA.SAF
{
	/// <summary>
	/// An object the framework needs is missing.
	/// </summary>
	public class NullObjectException : Exception
	{
		public NullObjectException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// The layout profile of the application cannot be read.
	/// </summary>
	public class ContextFileErrorException : Exception
	{
		public ContextFileErrorException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// An object that stores its fields with ApplicationSettings under a name of its own.
	/// </summary>
	public interface IApplicationSettingsSerializer
	{
		/// <summary>
		/// Name of the section under which the fields are kept; empty means "Default".
		/// </summary>
		string StorageName { get; }
	}
}
