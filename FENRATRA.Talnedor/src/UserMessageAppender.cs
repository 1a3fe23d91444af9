/*
 * Forwards each log4net logging event's level value, logger name and message text to a delegate
 * that clients attach or detach at run time. The static helpers search every appender in the
 * logger's repository and change the delegate on each one whose exact type is this class. With no
 * delegate attached, events are dropped; exceptions thrown while forwarding go to the appender's
 * error handler.
 */
using log4net;

using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using System;
namespace FENRATRA.Talnedor
{
    public class UserMessageAppender : AppenderSkeleton
    {

        private LogEventHandler logEventInternal;

        public UserMessageAppender() : base()
        {
            logEventInternal = null;
        }

        public LogEventHandler LogEventInternal
        {
            get { return logEventInternal; }
            set { logEventInternal = value; }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            try
            {
                // Fire log event, if client is listening for events
                if (logEventInternal != null)
                {
                    logEventInternal(loggingEvent.Level.Value, loggingEvent.LoggerName, loggingEvent.MessageObject.ToString());
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Error("Error occurred while sending Sym 3 User Message.", ex);
            }
        }

        /// <summary>
        /// Used to add log events to this object's event handler
        /// </summary>
        public static void AddLogEventCallback(ILog log, LogEventHandler handler)
        {
            foreach (log4net.Appender.IAppender appender in log.Logger.Repository.GetAppenders())
            {
                // Exact type match, so subclasses of this appender are left untouched.
                if (appender.GetType() == typeof(UserMessageAppender))
                {
                    UserMessageAppender uMAppender = (UserMessageAppender)appender;
                    // Reads the property, combines the handler into its multicast delegate and
                    // writes it back, so several listeners can receive each event.
                    uMAppender.LogEventInternal += handler;
                }
            }
        }

        /// <summary>
        /// Used to remove log events to this object's event handler
        /// </summary>
        public static void RemoveLogEventCallback(ILog log, LogEventHandler handler)
        {
            foreach (log4net.Appender.IAppender appender in log.Logger.Repository.GetAppenders())
            {
                if (appender.GetType() == typeof(UserMessageAppender))
                {
                    UserMessageAppender uMAppender = (UserMessageAppender)appender;
                    // Removing the last handler leaves null, which stops forwarding; removing one
                    // never added changes nothing.
                    uMAppender.LogEventInternal -= handler;
                }
            }
        }

    }
}
