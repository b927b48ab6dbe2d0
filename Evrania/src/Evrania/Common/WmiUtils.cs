using System;
using System.Diagnostics;

namespace Evrania.Common
{
	/// <summary>
	/// Wmi utilities.
	/// </summary>
	public static class WmiUtils
	{
		/// <summary>
		/// Gets the process CPU usage.
		/// </summary>
		/// 
		/// <param name="instanceName">Process instance name. Use GetProcessInstanceName to obtain.</param>
		/// <param name="sampleTimespan">Timespan to sample.</param>
		/// 
		/// <returns></returns>
		public static float GetProcessCPUUsage(string instanceName, TimeSpan sampleTimespan)
		{
			// The instance name comes from GetProcessInstanceName, because performance counters
			// identify processes by instance name, not by id.
			using (PerformanceCounter performanceCounter = new PerformanceCounter("Process", "% Processor Time", instanceName))
			{
				// The first NextValue of a rate counter always returns 0, so this call only primes
				// the counter and is not counted.
				performanceCounter.NextValue();

				// Sample over time
				TimeSpan timeCounter = TimeSpan.Zero;
				float runs = 0; float sample = 0;
				// There is one sample per 100 ms step. For example, a 1 s timespan takes 10
				// samples. A zero or negative timespan takes none and returns 0/0, which is NaN.
				while (timeCounter < sampleTimespan)
				{
					// Read value
					float value = performanceCounter.NextValue();

					// Update our sum
					runs++;
					sample += value;

					// Sleep 100ms and continue
					timeCounter += TimeSpan.FromMilliseconds(100);
					// The whole call blocks the calling thread for about the full timespan.
					System.Threading.Thread.Sleep(100);
				}

				// Return the avaerage
				return (sample / runs);
			}
		}

		/// <summary>
		/// Gets the process CPU usage.
		/// </summary>
		/// 
		/// <param name="processId">Process id of the process.</param>
		/// <param name="sampleTimespan">Timespan to sample.</param>
		/// 
		/// <returns></returns>
		public static float GetProcessCPUUsage(int processId, TimeSpan sampleTimespan)
		{
			// Get instance name
			string instanceName = GetProcessInstanceName(processId);

			// Now get usage
			return GetProcessCPUUsage(instanceName, sampleTimespan);
		}

		/// <summary>
		/// Get the process performance counter instance name.
		/// </summary>
		/// 
		/// <param name="pid">Process Id.</param>
		/// 
		/// <returns></returns>
		public static string GetProcessInstanceName(int pid)
		{
			PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

			// All processes are scanned in turn, so the cost grows with the number of running
			// processes.
			string[] instancenames = performanceCounterCategory.GetInstanceNames();
			foreach (string instancename in instancenames)
			{
				using (PerformanceCounter performanceCounter = new PerformanceCounter("Process", "ID Process", instancename, true))
				{
					int value = (int)performanceCounter.RawValue;
					if (value == pid)
						return instancename;
				}
			}

			// This is also thrown if the process exits before the scan reaches it.
			throw new Exception("Could not find performance counter instance name for current process. This is truly strange ...");
		}
		/// <summary>
		/// Gets the parent process id of a process given its id.
		/// </summary>
		/// 
		/// <param name="processId">Process id.</param>
		/// 
		/// <returns></returns>
		public static int GetParentProcessId(int processId)
		{
			Process process = Process.GetProcessById(processId);
			
			// The counter instance here is looked up by process id, because several processes may
			// share the same name.
			PerformanceCounter performanceCounter = new PerformanceCounter("Process", "Creating Process Id", GetProcessInstanceName(process.Id));
			int ppid = (int)performanceCounter.RawValue;
			return ppid;
		}

		/// <summary>
		/// Gets the process id of my parent process.
		/// </summary>
		/// 
		/// <returns></returns>
		public static int GetParentProcessId()
		{
			Process myProcess = Process.GetCurrentProcess();
			return GetParentProcessId(myProcess.Id);
		}
	}
}
