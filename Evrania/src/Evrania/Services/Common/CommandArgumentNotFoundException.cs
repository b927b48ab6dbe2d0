using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Exception to be thrown when a command line argument is not found.
	/// </summary>
	[Serializable]
	public class CommandArgumentNotFoundException : Exception
	{
		public CommandArgumentNotFoundException() : base()
		{
		}

		/// <summary>
		/// The argument text becomes the exception message as given, with no added wording.
		/// </summary>
		public CommandArgumentNotFoundException(string argument) : base(argument)
		{
		}

		public CommandArgumentNotFoundException(Exception inner) : base("Command Argument Not Found", inner)
		{
		}

		public CommandArgumentNotFoundException(string argument, Exception inner) : base(argument, inner)
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, as [Serializable] requires.
		/// </summary>
		protected CommandArgumentNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
