using System;
using System.Diagnostics;

namespace BRASATEC.Application
{
	/// <summary>
	/// Helper class for tracing
	/// </summary>
	/// <remarks>
	/// This class provides an easy-to-use method for displaying timer  diagnostic information in the VisualStudio <b>Output</b> window, or to the console.  For example:
	/// <code>
	/// using(TraceTimer timer = new TraceTimer("Procedure name"))
	/// {
	///		//... do something that should take some time ...
	/// }
	/// </code>
	/// When finished the elapsed time for the timed task will be written to the VisualStudio<b>Output</b> window. 
	/// Timers can also be started and finished at arbitrary points in the code.
	/// <code>
	/// TraceTimer timer = new TraceTimer();
	/// for(a in list)
	/// {
	///		timer.Start("Process list item " + a);
	///		//... do something that should take some time ...
	///		timer.Finish();
	/// }
	/// </code>
	/// </remarks>
	/// <example>
	/// <code>
	/// using(TraceTimer timer = new TraceTimer("Click"))
	/// {
	///		//... this call should take some time
	///		this.Test1(); 
	///		//... this call should take some time
	///		this.Test2();
	///		//...
	///		this.lblClicked.Text = "Click";
	/// }
	/// </code>
	/// </example>
	public class TraceTimer : IDisposable
	{
		private string _task = "(no title)";
		private Stopwatch _stopwatch = new Stopwatch();

		/// <summary>
		/// Initializes the timer, and will start recording a task if one is specified
		/// </summary>
		/// <param name="task">Name of the task to do</param>
		public TraceTimer(string task = "")
		{
			this.Start(task);
		}

		/// <summary>
		/// Starts the timer for the current task
		/// </summary>
		/// <param name="task">Name of the task to do</param>
		public void Start(string task = "")
		{
			if (!string.IsNullOrEmpty(task)) { _task = task; }
			_stopwatch.Restart();
		}

		/// <summary>
		/// Finishes the timer for the current task
		/// </summary>
		/// <param name="bWriteToConsole">Whether the task description and elapsed time should be written to the console, or to the System Trace</param>
		/// <returns></returns>
		public TimeSpan Finish(bool bWriteToConsole = false)
		{
			_stopwatch.Stop();
			TimeSpan elapsed = _stopwatch.Elapsed;

			string strTime = elapsed.ToString(@"h\:mm\:ss");
			if (elapsed.Hours == 0 && elapsed.Minutes > 0)
			{
				strTime = elapsed.ToString(@"m\:ss\.ffff");
			}
			else if (elapsed.Hours == 0 && elapsed.Minutes == 0 && elapsed.Seconds > 0)
			{
				strTime = string.Format("{0} s", elapsed.ToString(@"s\.ffff"));
			}
			else if (elapsed.Hours == 0 && elapsed.Seconds == 0 && elapsed.TotalMilliseconds >= 1.0)
			{
				strTime = string.Format("{0} ms", elapsed.TotalMilliseconds);
			}
			else if (elapsed.Hours == 0)
				strTime = string.Format("{0} ticks", elapsed.Ticks);

			string strOutput = string.Format("{0}: {1}", this._task, strTime);
			Trace.WriteLine(strOutput);
			if (bWriteToConsole)
				Console.WriteLine(strOutput);

			return elapsed;
		}

		public void Dispose()
		{
			this.Finish();
		}
	}
}
