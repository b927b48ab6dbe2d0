/*
 * Exception raised by the date parser, carrying the character position where parsing failed; Index
 * stays -1 when no position is given.
 */
using System;

namespace Evrania.Services.Common
{
	[Serializable]
	public class ParseException : Exception
	{
		private int c_index = -1;

		public ParseException(string message) : base(message)
		{
		}

		public ParseException(string message, int index) : base(message)
		{
			c_index = index;
		}

		public ParseException(string message, int index, Exception inner) : base(message, inner)
		{
			c_index = index;
		}

		public int Index => c_index;
	}
}
