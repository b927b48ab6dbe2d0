using System;
using System.Threading;

namespace Evrania.Services.Common
{
	/// <summary>
	///     Thread utility methods
	/// </summary>
	public class ThreadUtils
	{
		/// <summary>
		/// CheckMainThread matches on this name, so once the flag is set any thread carrying it
		/// passes.
		/// </summary>
		private const string s_primaryThreadMoniker = "MainThread";
		private static bool s_primaryThreadSet;

		/// <summary>
		///     Mark current thread as primary
		///     Unit Tests are also considered as primary
		/// </summary>
		public static void SetMainThread()
		{
			// A test runner thread is accepted as main without being renamed or setting the flag.
			if (IsUnitTestsThread)
			{
				return;
			}
			if (CheckMainThread())
			{
				return;
			}
			// A thread's Name can be assigned only once, so an already named thread cannot be
			// marked as main.
			if (!StringUtils.IsNullOrBlank(Thread.CurrentThread.Name))
			{
				throw new ApplicationException("current thread is already named (" + Thread.CurrentThread.Name + ")");
			}
			if (!IsUnitTestsThread)
			{
				Thread.CurrentThread.Name = s_primaryThreadMoniker;
			}
			s_primaryThreadSet = true;
		}

		private static bool IsUnitTestsThread => Thread.CurrentThread.Name == "TestRunnerThread";

		public static bool CheckMainThread()
		{
			try
			{
				return s_primaryThreadSet &&
				       (Thread.CurrentThread.Name == s_primaryThreadMoniker || IsUnitTestsThread);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		///     Set the process-wide error behaviour
		/// </summary>
		public static void SetProcessErrorMode(ErrorModes mode)
		{
			// The no-alignment-fault flag is always added to the caller's mode.
			Win32.SetErrorMode(mode | ErrorModes.SEM_NOALIGNMENTFAULTEXCEPT);
		}

		/// <summary>
		///     throws an exception if not main thread
		/// </summary>
		public static void AssertMainThread()
		{
			if (IsUnitTestsThread)
			{
				return;
			}
			if (CheckMainThread())
			{
				return;
			}
			throw new ThreadNotMainException();
		}


		/// <summary>
		///     throws an exception if not STA thread
		/// </summary>
		public static void AssertSTA()
		{
			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				return;
			}
			throw new ThreadNotSTAException();
		}
	}
}
