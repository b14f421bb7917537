/*
 * Exception types of the library: WTException takes an optional inner exception, and
 * WTDataException and WTRecordNotFoundException derive from it, so catching WTException catches
 * all three.
 */
using System;

namespace GalviDex.Base
{
	public class WTException : Exception
	{
		public WTException(string message, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}

	public class WTDataException : WTException
	{
		public WTDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class WTRecordNotFoundException : WTException
	{
		public WTRecordNotFoundException(string message)
			: base(message)
		{
		}
	}
}
