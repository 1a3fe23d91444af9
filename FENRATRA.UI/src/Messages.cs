using System;

namespace FENRATRA
{
	/// <summary>
	/// Kind of message TextManager shows: it picks the icon and the buttons of the dialog.
	/// Information, Warning, Error and FatalError have an OK button; Question, Confirmation and
	/// YesNo ask Yes or No.
	/// </summary>
	public enum MessageType
	{
		Information,
		Warning,
		Confirmation,
		Error,
		FatalError,
		Question,
		YesNo
	}

	/// <summary>
	/// The answer to a message dialog.
	/// </summary>
	public enum MessageResult
	{
		None,
		OK,
		Cancel,
		Yes,
		No
	}

	/// <summary>
	/// Asked to show the help for a message id.
	/// </summary>
	public delegate void OnHelpHandler(string id);

	/// <summary>
	/// Told of a message after it was shown, with its text and the answer.
	/// </summary>
	public delegate void OnMessageDisplayedHandler(MessageType type, string id, string text, MessageResult result);

	/// <summary>
	/// String helpers that accept null.
	/// </summary>
	public static class ToolString
	{
		/// <summary>
		/// Lower case, with null read as "".
		/// </summary>
		public static string ToLower(string s)
		{
			return s == null ? "" : s.ToLowerInvariant();
		}

		/// <summary>
		/// string.Format that gives the format itself when there are no arguments.
		/// </summary>
		public static string Format(string format, object[] args)
		{
			if (format == null)
				return "";
			if (args == null || args.Length == 0)
				return format;
			return string.Format(format, args);
		}
	}
}
