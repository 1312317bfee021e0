/*
 * Declares an obsolete contract for choosing automatic or manual memory handling and for reading
 * or writing manual sizes by name.
 */
using System;

namespace BRASATEC.Application
{
    [Obsolete("This has been deprecated in favor of memory-mapped I/O")]
    public enum MemoryManagementScheme
    {
        Automatic,
        Manual
    };

    [Obsolete("This has been deprecated in favor of memory-mapped I/O")]
    public interface IMemoryManagement
    {
        MemoryManagementScheme MemoryScheme { get; set; }

        string[] ManualSizeList { get; }

        /// <summary>
        /// params lets callers pass the requested names as separate arguments.
        /// </summary>
        int[] GetManualSizes(params string[] astrRequestedSizes);

        void SetManualSizes(string[] astrRequestedSizes, int[] aiSizes);
    }    
}
