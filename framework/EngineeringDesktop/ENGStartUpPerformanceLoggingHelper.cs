namespace Callalor.DDP.EngineeringDesktop
{
	using System;
	using System.Diagnostics;

	using Callalor.DDP.BaseUtils.Win32APIHelper;
	using Callalor.DDP.FoundationObjects.Performance;

	/// <summary>
	/// Measures the start-up of the Engineering Desktop: the total time and the time of each
	/// step of the start-up sequence. The times go to the performance manager when it is
	/// initialized and to the trace.
	/// </summary>
	internal class ENGStartUpPerformanceLoggingHelper
	{
		#region attributes

		private const string PerformanceArea = "EngineeringDesktop";
		private const string PerformanceGroup = "StartUp";

		/// <summary>
		/// Tick count taken in MainImplementation.
		/// </summary>
		private readonly long _mainTickCount;

		/// <summary>
		/// Tick count at which the start began (the tickcount argument, else the main tick count).
		/// </summary>
		private readonly long _startTickCount;

		private long _totalId;
		private bool _totalRunning;

		private long _detailedId;
		private long _detailedStartTickCount;
		private string _detailedName;

		#endregion attributes

		#region construction

		/// <summary>
		/// A helper for one start-up.
		/// </summary>
		/// <param name="mainTickCount">The tick count taken when Main started.</param>
		/// <param name="startTickCount">The tick count at which the start was requested.</param>
		internal ENGStartUpPerformanceLoggingHelper(long mainTickCount, long startTickCount)
		{
			_mainTickCount = mainTickCount;
			_startTickCount = startTickCount;
		}

		#endregion construction

		#region methods

		/// <summary>
		/// Starts measuring the whole start-up.
		/// </summary>
		internal void StartTotal()
		{
			if (PerformanceManager.IsInitialized)
			{
				_totalId = PerformanceManager.GetInstance().Start(PerformanceArea, PerformanceGroup, "Total", string.Empty);
			}
			_totalRunning = true;
		}

		/// <summary>
		/// Ends the step measured so far and starts measuring the named step.
		/// </summary>
		/// <param name="name">The name of the step.</param>
		internal void StartDetailed(string name)
		{
			StopDetailed();
			_detailedName = name;
			_detailedStartTickCount = Win32APIHelper.GetTickCount();
			if (PerformanceManager.IsInitialized)
			{
				_detailedId = PerformanceManager.GetInstance().Start(PerformanceArea, PerformanceGroup, name, string.Empty);
			}
		}

		/// <summary>
		/// Ends the step measured so far; does nothing when no step is measured.
		/// </summary>
		internal void StopDetailed()
		{
			if (_detailedName == null)
			{
				return;
			}
			if (PerformanceManager.IsInitialized && _detailedId != 0)
			{
				PerformanceManager.GetInstance().Stop(_detailedId);
			}
			Trace.WriteLine("ENG start-up: " + _detailedName + " " + (Win32APIHelper.GetTickCount() - _detailedStartTickCount) + " ms");
			_detailedName = null;
			_detailedId = 0;
		}

		/// <summary>
		/// Ends measuring the whole start-up; the total is traced since the start request and
		/// since Main.
		/// </summary>
		internal void StopTotal()
		{
			if (!_totalRunning)
			{
				return;
			}
			_totalRunning = false;
			if (PerformanceManager.IsInitialized && _totalId != 0)
			{
				PerformanceManager.GetInstance().Stop(_totalId);
			}
			long now = Win32APIHelper.GetTickCount();
			Trace.WriteLine("ENG start-up: total " + (now - _startTickCount) + " ms (" + (now - _mainTickCount) + " ms since Main)");
		}

		#endregion methods
	}
}
