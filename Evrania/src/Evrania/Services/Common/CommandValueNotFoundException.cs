using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Exception to be thrown when a command line value is not found.
	/// </summary>
	[Serializable]
	public class CommandValueNotFoundException : Exception
	{
		public CommandValueNotFoundException() : base()
		{
		}

		/// <summary>
		/// Whatever is passed here is used verbatim as the message.
		/// </summary>
		public CommandValueNotFoundException(string argument) : base(argument)
		{
		}

		/// <summary>
		/// Fixed message used when only the inner error is known.
		/// </summary>
		public CommandValueNotFoundException(Exception inner) : base("Command Value Not Found", inner)
		{
		}

		public CommandValueNotFoundException(string argument, Exception inner) : base(argument, inner)
		{
		}

		protected CommandValueNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
