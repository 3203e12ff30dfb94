using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// An error whose message is meant for the user; it is shown as a plain error box.
	/// </summary>
	public class DbToolsException : Exception
	{
		public DbToolsException()
		{
		}

		public DbToolsException(string message)
			: base(message)
		{
		}

		public DbToolsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Ends an operation the user cancelled; it is never shown.
	/// </summary>
	public class OperationAbortedException : Exception
	{
		public OperationAbortedException()
		{
		}
	}

	/// <summary>
	/// A wrong command line; the message names the wrong switch, or is empty for the usage.
	/// </summary>
	public class CommandLineUsageException : Exception
	{
		public CommandLineUsageException(string message)
			: base(message)
		{
		}
	}
}
