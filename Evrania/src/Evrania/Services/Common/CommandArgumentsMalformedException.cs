using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Exception to be thrown when a command line argument does not comply with the rules.
	/// This could include no values, insufficient values, or incorrect values.
	/// </summary>
	[Serializable]
	public class CommandArgumentsMalformedException : Exception
	{
		public CommandArgumentsMalformedException() : base()
		{
		}

		public CommandArgumentsMalformedException(string message) : base(message)
		{
		}

		/// <summary>
		/// Only an inner error is given, so a fixed message stands in.
		/// </summary>
		public CommandArgumentsMalformedException(Exception inner) : base("Command Argument Malformed", inner)
		{
		}

		public CommandArgumentsMalformedException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Deserialization calls this constructor; without it a serialized instance cannot be
		/// rebuilt.
		/// </summary>
		protected CommandArgumentsMalformedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
