/*
 * Writes log lines to the System.Diagnostics trace listeners; LogManager builds a new Logger on
 * each call, and every level method formats its message and tags it with the level and the type's
 * full name.
 */
#region Using directives

using System;
using System.Diagnostics;

#endregion

namespace GalviDex.Base
{
	/// <summary>
	/// Writes a class's log lines to the trace listeners, each with its level and the class.
	/// </summary>
	public class Logger
	{
		private readonly string name;

		internal Logger(Type type)
		{
			name = type.FullName;
		}

		public void Debug(string format, params object[] args)
		{
			Write("DEBUG", format, args);
		}

		public void Info(string format, params object[] args)
		{
			Write("INFO", format, args);
		}

		public void Warn(string format, params object[] args)
		{
			Write("WARN", format, args);
		}

		public void Error(string format, params object[] args)
		{
			Write("ERROR", format, args);
		}

		private void Write(string level, string format, object[] args)
		{
			// The message always passes through String.Format, so a literal brace must be doubled
			// even with no args; the category reads, for example, "WARN
			// GalviDex.Base.MSJetADOConnectionWrapper".
			Trace.WriteLine(String.Format(format, args), level + " " + name);
		}
	}

	public static class LogManager
	{
		public static Logger GetLogger(Type type)
		{
			return new Logger(type);
		}
	}
}
