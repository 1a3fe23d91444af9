// Loggers on log4net: LoggerFactory.Instance.Init(configName) once, then Create(name) per logger.
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace FENRATRA
{
	/// <summary>A named logger; disposing it writes out what its appenders still hold.</summary>
	public interface ILogger : IDisposable
	{
		void Debug(string message);
		void Info(string message);
		void Warn(string message);
		void Error(string message);
		void Fatal(string message);
		/// <summary>The same, with the text made by string.Format(format, args).</summary>
		void Info(string format, params object[] args);
		void Warn(string format, params object[] args);
		void Error(string format, params object[] args);
	}

	/// <summary>A logger that drops everything (until a real one is made).</summary>
	public class NullLogger : ILogger
	{
		public void Debug(string message) { }
		public void Info(string message) { }
		public void Warn(string message) { }
		public void Error(string message) { }
		public void Fatal(string message) { }
		public void Info(string format, params object[] args) { }
		public void Warn(string format, params object[] args) { }
		public void Error(string format, params object[] args) { }
		public void Dispose() { }
	}

	/// <summary>Creates the named loggers, all of them on log4net.</summary>
	public class LoggerFactory
	{
		private static readonly LoggerFactory instance = new LoggerFactory();
		public static LoggerFactory Instance { get { return instance; } }

		private LoggerFactory() { }

		/// <summary>
		/// Configures log4net from "{name}.log4net.config" beside the program if there is one,
		/// else logs to the console.
		/// </summary>
		public void Init(string name)
		{
			string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".log4net.config");
			var repository = LogManager.GetRepository(typeof(LoggerFactory).Assembly);
			if (File.Exists(config))
				XmlConfigurator.Configure(repository, new FileInfo(config));
			else
				BasicConfigurator.Configure(repository);
		}

		public ILogger Create(string name)
		{
			return new Log4NetLogger(LogManager.GetLogger(typeof(LoggerFactory).Assembly, name));
		}

		private class Log4NetLogger : ILogger
		{
			private readonly ILog log;
			public Log4NetLogger(ILog log) { this.log = log; }
			public void Debug(string message) { log.Debug(message); }
			public void Info(string message) { log.Info(message); }
			public void Warn(string message) { log.Warn(message); }
			public void Error(string message) { log.Error(message); }
			public void Fatal(string message) { log.Fatal(message); }
			public void Info(string format, params object[] args) { log.InfoFormat(format, args); }
			public void Warn(string format, params object[] args) { log.WarnFormat(format, args); }
			public void Error(string format, params object[] args) { log.ErrorFormat(format, args); }
			public void Dispose() { LogManager.Flush(5000); }
		}
	}
}
