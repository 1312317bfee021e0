/*
 * Value type for an inclusive span of indices. Length counts both ends, so start 4 and stop 6 give
 * a Length of 3.
 */
namespace CalvaVel.Tools.Visitors
{
    public struct ScriptRange
    {
        public ScriptRange(int startIndex, int stopIndex)
        {
            StartIndex = startIndex;
            StopIndex = stopIndex;
            Length = stopIndex - startIndex + 1;
        }

        public int StartIndex { get; }
        public int StopIndex { get; }

        public int Length { get; }
    }
}
