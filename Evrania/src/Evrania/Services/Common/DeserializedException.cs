using System;
using System.Runtime.Serialization;
using System.Security;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Exception usually used to wrap up deserialized exceptions.
	/// </summary>
	[Serializable]
	public class DeserializedException : Exception
	{
        /// <summary>
        /// The exception info.
        /// </summary>
		private ExceptionInfo _info;

		/// <summary>
		/// Creates a new instance of <see cref="DeserializedException"/>.
		/// </summary>
		public DeserializedException() : base()
		{
			_info = new ExceptionInfo(this);
		}

		/// <summary>
		/// Creates a new instance of <see cref="DeserializedException"/>.
		/// </summary>
		/// <param name="message">The message for the exception.</param>
		public DeserializedException( string message ) : base( message )
		{
			_info = new ExceptionInfo(this);
		}

		/// <summary>
		/// Creates a new instance of <see cref="DeserializedException"/>.
		/// </summary>
		/// <param name="message">The message for the exception.</param>
		/// <param name="innerException">The inner exception.</param>
		public DeserializedException( string message, Exception innerException ) : base( message, innerException )
		{
			_info = new ExceptionInfo(this);
		}
	
        /// <summary>
        /// Creates a new instance of <see cref="DeserializedException"/>.
        /// </summary>
        /// <param name="info">The ExceptionInfo of the exception being deserialized.</param>
		public DeserializedException(ExceptionInfo info) : base(info.Message, info.InnerException == null ? null : new DeserializedException(info.InnerException))
		{
			// The given info is kept as is rather than rebuilt from this instance, so the wrapped
			// type name and text survive.
			_info = info;
		}

        /// <summary>
        /// Creates a new instance of <see cref="DeserializedException"/>.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context from where the deserialization is happening.</param>
		protected DeserializedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The "Info" key must match the one written in GetObjectData, or the info is lost when
			// this exception crosses a serialization boundary.
			_info = (ExceptionInfo)info.GetValue("Info", typeof(ExceptionInfo));
		}

        /// <summary>
        /// Gets the Type name defined in the exception as a string. This type name is the real exception the information in the info was from.
        /// </summary>
        public string WrappedType
        {
            get
            {
                // Null only when no info was restored; callers must expect null here.
                return _info == null ? null : _info.TypeName;
            }
        }

        /// <summary>
        /// Gets the object data of the exception info for serialization.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming contect where the serialization is happening.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Written after the base data under the key read back by the protected constructor.
			info.AddValue("Info", _info);
		}

        /// <summary>
        /// Will return the readable string from the <see cref="ExceptionInfo"/>. <see cref="DeserializedException"/> has no information in it, but holds the <see cref="ExceptionInfo"/> which contains the information.
        /// </summary>
        /// <returns>The readable string from the exception info contained in this exception.</returns>
        public override string ToString()
        {
            // Prefers the wrapped exception's text over this wrapper's own, since the wrapper only
            // carries it.
            return _info == null ? base.ToString() : _info.ToString();
        }
	}
}
