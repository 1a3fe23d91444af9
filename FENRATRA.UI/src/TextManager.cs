/*
 * Shows modal message dialogs through one shared instance and turns the pressed dialog button into
 * a MessageResult. Every typed ShowMessage overload funnels into ShowMessage, which first asks
 * MessagesSettings, obtained for the static Application, whether the message id was suppressed
 * earlier. If it was, no dialog appears; otherwise a FormMessage is shown, and a cleared "show
 * next time" choice records the id so later calls skip it. The static IsTopMost and the instance
 * centering flag shape where and how the dialog appears.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using FENRATRA.SAF;

namespace FENRATRA
{
	#region TextManager
	public class TextManager
	{
		/// <summary>
		/// The single instance, created by the Current getter on its first access and returned on
		/// every later access.
		/// </summary>
		private static TextManager m_CurrentObject = null;
		/// <summary>
		/// Read by ShowMessage to choose screen centering over parent centering; it is true only
		/// while ShowMessageCentered is running.
		/// </summary>
		private bool m_bCentered = false;

		#region Construction
		private TextManager()
		{
		}

		public static TextManager Current
		{
			get
			{
				if (m_CurrentObject == null)
				{
					m_CurrentObject = new TextManager();
				}

				return m_CurrentObject;
			}
		}
		#endregion

		#region Public Implementation
		public OnHelpHandler OnHelp { get; set; }
		public OnMessageDisplayedHandler OnMessageDisplayed { get; set; }

		/// <summary>
		/// Static, so one setting is copied into TopMost for every FormMessage that ShowMessage
		/// creates.
		/// </summary>
		public static bool IsTopMost { get; set; }

		/// <summary>
		/// Passed to MessagesSettings.Current on each ShowMessage call to get the store of
		/// suppressed message ids.
		/// </summary>
		public static IApplication Application { get; set; }

		/// <summary>
		/// Raises the centering flag for one call so the dialog opens at the screen centre instead
		/// of over its parent, then lowers it so later calls center on the parent again.
		/// </summary>
		public MessageResult ShowMessageCentered(ResourceManager manager, MessageType messType, bool hasShowNextTimeOption, string id, params object[] args)
		{
			m_bCentered = true;
			MessageResult  result = ShowMessage(manager,messType,hasShowNextTimeOption,id,args);
			m_bCentered = false;
			return result;
		}
		public MessageResult ShowMessageInformation(ResourceManager manager,bool hasShowNextTimeOption, string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Information,hasShowNextTimeOption,id,args);
		}
		public MessageResult ShowMessageWarning(ResourceManager manager,bool hasShowNextTimeOption, string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Warning,hasShowNextTimeOption,id,args);
		}
		public MessageResult ShowMessageConfirmation(ResourceManager manager,bool hasShowNextTimeOption, string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Confirmation,hasShowNextTimeOption,id,args);
		}
		public MessageResult ShowMessageError(ResourceManager manager,bool hasShowNextTimeOption, string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Error,hasShowNextTimeOption,id,args);
		}
		public MessageResult ShowMessageFatalError(ResourceManager manager,bool hasShowNextTimeOption, string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.FatalError,hasShowNextTimeOption,id,args);
		}
		public MessageResult ShowMessageQuestion(ResourceManager manager,bool hasShowNextTimeOption, string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Question,hasShowNextTimeOption,id,args);
		}
		/// <summary>
		/// These overloads pass false for the option, so the dialog is always shown and the id is
		/// never recorded as suppressed.
		/// </summary>
		public MessageResult ShowMessageInformation(ResourceManager manager,string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Information,false,id,args);
		}
		public MessageResult ShowMessageWarning(ResourceManager manager,string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Warning,false,id,args);
		}
		public MessageResult ShowMessageConfirmation(ResourceManager manager,string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Confirmation,false,id,args);
		}
		public MessageResult ShowMessageError(ResourceManager manager,string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Error,false,id,args);
		}
		public MessageResult ShowMessageFatalError(ResourceManager manager,string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.FatalError,false,id,args);
		}
		public MessageResult ShowMessageQuestion(ResourceManager manager,string id, params object[] args)
		{
			return ShowMessage(manager,MessageType.Question,false,id,args);
		}
		/// <summary>
		/// These overloads pass null for the format arguments.
		/// </summary>
		public MessageResult ShowMessageInformation(ResourceManager manager,string id)
		{
			return ShowMessage(manager,MessageType.Information,false,id,null);
		}
		public MessageResult ShowMessageWarning(ResourceManager manager,string id)
		{
			return ShowMessage(manager,MessageType.Warning,false,id,null);
		}
		public MessageResult ShowMessageConfirmation(ResourceManager manager,string id)
		{
			return ShowMessage(manager,MessageType.Confirmation,false,id,null);
		}
		public MessageResult ShowMessageError(ResourceManager manager,string id)
		{
			return ShowMessage(manager,MessageType.Error,false,id,null);
		}
		public MessageResult ShowMessageFatalError(ResourceManager manager,string id)
		{
			return ShowMessage(manager,MessageType.FatalError,false,id,null);
		}
		public MessageResult ShowMessageQuestion(ResourceManager manager,string id)
		{
			return ShowMessage(manager,MessageType.Question,false,id,null);
		}
		public MessageResult ShowMessage(ResourceManager manager, MessageType messType, bool hasShowNextTimeOption , string id, params object[] args)
		{
			MessagesSettings settings = MessagesSettings.Current(Application);

			// A suppressed id returns Yes without showing anything, so a caller cannot tell it
			// apart from a user who pressed Yes.
			if(hasShowNextTimeOption && settings.Contain(id))
			{
				LogMessage(messType,hasShowNextTimeOption,id,args);
				return MessageResult.Yes;
			}

			FormMessage Dlg = new FormMessage(manager,messType,hasShowNextTimeOption,id,args);
			if(m_bCentered)
			{
				Dlg.StartPosition = FormStartPosition.CenterScreen;
			}
			else
			{
				Dlg.StartPosition = FormStartPosition.CenterParent;
			}
			Dlg.TopMost = IsTopMost;
			DialogResult dlgResult = Dlg.ShowDialog();

			// When the user clears the "show next time" choice, the id is stored; the next call
			// with the option on for the same id then takes the early return above.
			if(hasShowNextTimeOption && !Dlg.ShowNextTime)
			{
				settings.Add(id);
			}

			// Cancel is the default, so any result not matched below, for example Abort, Retry,
			// Ignore or None, also becomes Cancel.
			MessageResult result = MessageResult.Cancel;
			if(dlgResult == DialogResult.OK)
			{
				result = MessageResult.OK;
			}
			else if(dlgResult == DialogResult.Yes)
			{
				result = MessageResult.Yes;
			}
			else if(dlgResult == DialogResult.No)
			{
				result = MessageResult.No;
			}
			else if(dlgResult == DialogResult.Cancel)
			{
				result = MessageResult.Cancel;
			}

			// Logging happens on both paths, after the dialog closes here and before the early
			// return above.
			LogMessage(messType,hasShowNextTimeOption,id,args);
			return result;
		}

		/// <summary>
		/// Shows the whole exception in its own dialog without the suppression check, start
		/// position or TopMost setting used by ShowMessage, and maps the button the same way.
		/// </summary>
		public MessageResult ShowFullException(Exception exception)
		{
			FormExceptionMessage Dlg = new FormExceptionMessage(exception);
			DialogResult dlgResult = Dlg.ShowDialog();

			MessageResult result = MessageResult.Cancel;
			if (dlgResult == DialogResult.OK)
			{
				result = MessageResult.OK;
			}
			else if (dlgResult == DialogResult.Yes)
			{
				result = MessageResult.Yes;
			}
			else if (dlgResult == DialogResult.No)
			{
				result = MessageResult.No;
			}
			else if (dlgResult == DialogResult.Cancel)
			{
				result = MessageResult.Cancel;
			}
			return result;
		}

		public MessageResult ShowExceptionMessage(Exception exception)
		{
			// Exceptions raised inside a method called through reflection arrive wrapped, so the
			// inner exception's message is shown instead of the wrapper's. The message text goes
			// in as the id, with no resource manager.
			if (exception is System.Reflection.TargetInvocationException)
			{
				return ShowMessageError(null, exception.InnerException.Message);
			}
			else
			{
				return ShowMessageError(null, exception.Message);
			}
		}
		#endregion

		#region Private Methods
		#region LogMessage
		public void LogMessage(MessageType messType, bool hasShowNextTimeOption, string id, params object[] args)
		{
		}
		#endregion
		#endregion
	}
	#endregion
}
