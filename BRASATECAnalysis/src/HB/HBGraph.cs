/*
 * Declares .NET bindings to three versions of a native COM interface for graphing and progress
 * display, plus a small enum and interface for choosing how graph data is shown. Each later
 * version repeats the earlier members in the same order and then appends new ones, so code holding
 * a newer version can still make every earlier call. The graph calls set a parent window, label
 * and scale the graph, feed it per-iteration utilities and pump its window. The progress calls
 * show, update and hide a separate progress display.
 */
using System;
using System.Runtime.InteropServices;

namespace BRASATEC.Analysis.HB
{
    /// <summary>
    /// Selects whether graph data is plotted as is or as exponential averages.
    /// </summary>
    public enum GraphData
    {
        Normal,
        ExponentialAverages,
    }

    /// <summary>
    /// Lets a consumer read or switch which GraphData mode applies.
    /// </summary>
    public interface IGraphData
    {
        GraphData GraphData { get; set; }
    }

	/// <summary>
	/// The GUID binds this to an existing COM interface. With InterfaceIsIUnknown, calls go through
	/// vtable slots in declaration order, so members here must not be reordered, inserted or
	/// removed, whatever their DispId values.
	/// </summary>
	[ComImport]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("CBC00C02-5205-11D1-A694-444553540000")]
	// IUtilityGraph
	public interface IUtilityGraph
	{
		[DispId(1)] void SetParentWindow( int hWnd );

		// Graphs
		[DispId(2)] void ShowGraph( string strTitle );
		[DispId(3)] void SetGraphLegendText( string strTitle, string strHorzAxis, string strVertAxis );
		/// <summary>
		/// Sets the x-axis extent from a convergence iteration count and a total iteration count.
		/// </summary>
		[DispId(4)] void SetGraphXScale( int iXConvergence, int iTotalIters );
		[DispId(5)] void SetGraphStatistics( string strStats );
		/// <summary>
		/// Both arrays are passed by reference, so the native side can hand back different arrays
		/// than it received.
		/// </summary>
		[DispId(6)] void SetGraphUtilities( int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils );
		[DispId(7)] void PumpGraph();
		[DispId(8)] void PumpGraphUntilClose();
		[DispId(9)] void HideGraph();

		// progress
		[DispId(10)] void ShowProgress( string strTitle );
		[DispId(11)] void RestoreProgressWaitCursor();
		[DispId(12)] void PumpProgress();
		[DispId(13)] void AddProgressMessage( string strText, double dProgress );
		[DispId(14)] void HideProgress();
	};

	/// <summary>
	/// Second version under its own GUID. It redeclares every IUtilityGraph member in the same slot
	/// order rather than inheriting, because members of a base .NET interface are not laid into a
	/// ComImport interface's vtable.
	/// </summary>
	[ComImport]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("CBC00C03-5205-11D1-A694-444553540000")]
	// IUtilityGraph2
	public interface IUtilityGraph2
	{
		[DispId(1)] void SetParentWindow( int hWnd );

		// Graphs
		[DispId(2)] void ShowGraph( string strTitle );
		[DispId(3)] void SetGraphLegendText( string strTitle, string strHorzAxis, string strVertAxis );
		[DispId(4)] void SetGraphXScale( int iXConvergence, int iTotalIters );
		[DispId(5)] void SetGraphStatistics( string strStats );
		[DispId(6)] void SetGraphUtilities( int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils );
		[DispId(7)] void PumpGraph();
		[DispId(8)] void PumpGraphUntilClose();
		[DispId(9)] void HideGraph();

		// progress
		[DispId(10)] void ShowProgress( string strTitle );
		[DispId(11)] void RestoreProgressWaitCursor();
		[DispId(12)] void PumpProgress();
		[DispId(13)] void AddProgressMessage( string strText, double dProgress );
		[DispId(14)] void HideProgress();

		/// <summary>
		/// Slots added in this version: display toggles, a cancel message and a pump call that
		/// returns a bool.
		/// </summary>
		[DispId(15)] void DisplayStats( bool bDisplayStats );
		[DispId(16)] void DisplayGraph( bool bDisplayGraph );
		[DispId(17)] void DisplayUtils( bool bDisplayUtils );
		[DispId(18)] void SetCancelMsg( string strMsg );
		[DispId(19)] bool PumpGraphCheckIsCanceled();
	};

	/// <summary>
	/// Third version repeats all of IUtilityGraph2 in the same order and appends one slot, for the
	/// skip factor.
	/// </summary>
	[ComImport]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("CBC00C04-5205-11D1-A694-444553540000")]
	// IUtilityGraph3
	public interface IUtilityGraph3
	{
		[DispId(1)] void SetParentWindow( int hWnd );

		// Graphs
		[DispId(2)] void ShowGraph( string strTitle );
		[DispId(3)] void SetGraphLegendText( string strTitle, string strHorzAxis, string strVertAxis );
		[DispId(4)] void SetGraphXScale( int iXConvergence, int iTotalIters );
		[DispId(5)] void SetGraphStatistics( string strStats );
		[DispId(6)] void SetGraphUtilities( int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils );
		[DispId(7)] void PumpGraph();
		[DispId(8)] void PumpGraphUntilClose();
		[DispId(9)] void HideGraph();

		// progress
		[DispId(10)] void ShowProgress( string strTitle );
		[DispId(11)] void RestoreProgressWaitCursor();
		[DispId(12)] void PumpProgress();
		[DispId(13)] void AddProgressMessage( string strText, double dProgress );
		[DispId(14)] void HideProgress();

		[DispId(15)] void DisplayStats( bool bDisplayStats );
		[DispId(16)] void DisplayGraph( bool bDisplayGraph );
		[DispId(17)] void DisplayUtils( bool bDisplayUtils );
		[DispId(18)] void SetCancelMsg( string strMsg );
		[DispId(19)] bool PumpGraphCheckIsCanceled();

        [DispId(20)] void SetGraphingSkipFactor( int iSkipFactor );
	}
}
