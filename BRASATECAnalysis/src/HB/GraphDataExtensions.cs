/*
 * Converts a GraphData value to an Int16 code: Normal gives 0 and ExponentialAverages gives 1, and
 * any other value throws ArgumentException.
 */
using System;

namespace BRASATEC.Analysis.HB
{
    // extension method for GraphData enum
	public static class GraphDataExtensions
	{
		public static Int16 ToInt16( this GraphData enumData )
		{
			switch ( enumData )
			{
				case GraphData.Normal:
					return 0;
				case GraphData.ExponentialAverages:
					return 1;
				default:
                    // we did not cover everything
					throw new ArgumentException( "Invalid graph data" );
			}
		}
	}
}
