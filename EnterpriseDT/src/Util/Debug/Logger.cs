/*
 * Sends log messages from named loggers to the handlers on one static event, filtered by one
 * global level. Each logger carries only its name. All loggers share the level, which starts at
 * Off, and the handler list, so nothing is delivered until a level is set and a handler is added.
 * Messages with an exception get the exception's type name and text appended before delivery.
 */
using System;

namespace EnterpriseDT.Util.Debug
{
	/// <summary>
	/// The severity of a log message, from Off (nothing) to All (everything).
	/// </summary>
	public enum LogLevel
	{
		/// <summary>
		/// The order matters because a message passes when its value is at most the global level,
		/// so a higher value means more detail.
		/// </summary>
		Off = 0,
		Fatal = 1,
		Error = 2,
		Warning = 3,
		Information = 4,
		Debug = 5,
		All = 6
	}

	/// <summary>
	/// A level as the loggers use it; GetLevel gives the matching LogLevel.
	/// </summary>
	public class Level
	{
		public static readonly Level ERROR = new Level(LogLevel.Error);
		public static readonly Level WARN = new Level(LogLevel.Warning);
		public static readonly Level INFO = new Level(LogLevel.Information);
		public static readonly Level DEBUG = new Level(LogLevel.Debug);
		public static readonly Level ALL = new Level(LogLevel.All);

		private readonly LogLevel level;

		private Level(LogLevel level)
		{
			this.level = level;
		}

		public LogLevel GetLevel()
		{
			return level;
		}

		public override string ToString()
		{
			return level.ToString();
		}
	}

	/// <summary>
	/// Arguments of a log message handed to Logger.LogMessageReceived.
	/// </summary>
	public class LogMessageEventArgs : EventArgs
	{
		private readonly Level level;
		private readonly string loggerName;
		private readonly string text;
		private readonly object[] arguments;

		public LogMessageEventArgs(string loggerName, Level level, string text, object[] arguments)
		{
			this.loggerName = loggerName;
			this.level = level;
			this.text = text;
			this.arguments = arguments;
		}

		public Level LogLevel { get { return level; } }
		public string LoggerName { get { return loggerName; } }
		public string Text { get { return text; } }
		public object[] Arguments { get { return arguments; } }
	}

	public delegate void LogMessageHandler(object sender, LogMessageEventArgs e);

	/// <summary>
	/// A named logger. Messages at or below the global level go to LogMessageReceived.
	/// </summary>
	public class Logger
	{
		private static LogLevel globalLevel = LogLevel.Off;
		private static readonly object handlerLock = new object();
		private static LogMessageHandler logMessageReceived;

		private readonly string name;

		private Logger(string name)
		{
			this.name = name;
		}

		public static Logger GetLogger(string name)
		{
			// Each call returns a new instance; loggers with the same name are not shared.
			return new Logger(name);
		}

		/// <summary>The level up to which messages are passed on.</summary>
		public static LogLevel CurrentLevel
		{
			get { return globalLevel; }
			// The level applies to every logger at once. For example, Information lets Error,
			// Warning and Info messages through and drops Debug.
			set { globalLevel = value; }
		}

		public static event LogMessageHandler LogMessageReceived
		{
			// Adding and removing handlers share one lock, so concurrent subscriptions do not lose
			// each other's changes.
			add { lock (handlerLock) { logMessageReceived += value; } }
			remove { lock (handlerLock) { logMessageReceived -= value; } }
		}

		public bool IsEnabledFor(Level level)
		{
			// A message level of Off never passes. Otherwise Warning (3) passes under a global
			// Information (4), but Debug (5) does not.
			return level.GetLevel() != LogLevel.Off && level.GetLevel() <= globalLevel;
		}

		public void Log(Level level, string message, params object[] args)
		{
			Log(level, message, null, args);
		}

		private void Log(Level level, string message, Exception t, object[] args)
		{
			if (!IsEnabledFor(level))
				return;
			// The handler is copied to a local first, so a handler removed after the null check
			// cannot make the call fail.
			LogMessageHandler handler = logMessageReceived;
			if (handler == null)
				return;
			string text = message;
			if (t != null)
				text = (text != null ? text + " : " : "") + t.GetType().Name + ": " + t.Message.Replace("{", "{{").Replace("}", "}}");
			// An empty argument array is passed on as null, so handlers see one form for "no
			// arguments".
			handler(this, new LogMessageEventArgs(name, level, text, args != null && args.Length > 0 ? args : null));
		}

		public void Debug(string message, params object[] args) { Log(Level.DEBUG, message, null, args); }
		public void Info(string message, params object[] args) { Log(Level.INFO, message, null, args); }
		public void Warn(string message, params object[] args) { Log(Level.WARN, message, null, args); }
		public void Warn(string message, Exception t, params object[] args) { Log(Level.WARN, message, t, args); }
		public void Error(string message, params object[] args) { Log(Level.ERROR, message, null, args); }
		public void Error(string message, Exception t, params object[] args) { Log(Level.ERROR, message, t, args); }
		public void Error(Exception t) { Log(Level.ERROR, null, t, null); }
	}
}
