/*
 * Records where a token or parser rule sits in a script as line and column pairs, and turns them
 * into character offsets in the script text. A constructor takes the start token's position and
 * the stop token's last character, then checks that start does not come after stop. ConvertToRange
 * finds every newline and adds each column to the offset just past the newline that ends the
 * previous line.
 */
using Antlr4.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVel.Tools.Visitors
{
    public class ScriptRegion
    {
        public int StartLine { get; } = -1;
        public int StartColumn { get; } = -1;
        public int StopLine { get; } = -1;
        public int StopColumn { get; } = -1;

        /// <summary>
        /// When stop is null all four values stay -1, which passes the order check.
        /// </summary>
        public ScriptRegion(IToken start, IToken stop)
        {
            if (stop != null)
            {
                StartLine = start.Line;
                StartColumn = start.Column;
                StopLine = stop.Line;
                // Points at the stop token's last character: a token "abc" at column 4 gives 6.
                StopColumn = stop.Column + stop.Text.Length - 1;
            }
            CheckStartStop();
        }

        public ScriptRegion(IToken token) : this(token, token) { }

        public ScriptRegion(ParserRuleContext context) : this(context.Start, context.Stop) { }

        public ScriptRange ConvertToRange(string script, string newLine)
        {
            List<int> newLineIndexes = AllIndexesOf(script, newLine);

            int start = LineColumnToIndex(newLineIndexes, newLine.Length, StartLine, StartColumn, nameof(StartLine));
            int end = LineColumnToIndex(newLineIndexes, newLine.Length, StopLine, StopColumn, nameof(StopLine));

            return new ScriptRange(start, end);
        }

        private void CheckStartStop()
        {
            if (StartLine > StopLine || (StartLine == StopLine && StartColumn > StopColumn))
            {
                throw new IndexOutOfRangeException("Start is after Stop.");
            }
        }

        private List<int> AllIndexesOf(string value, string searchFor)
        {
            List<int> indexes = new List<int>();
            int index = 0;
            int offset = 0;

            do
            {
                index = value.IndexOf(searchFor, index + offset, TokenUtilities.StringComparison);
                offset = searchFor.Length;
                if (index == -1)
                {
                    break;
                }
                indexes.Add(index);
            } while (true);

            return indexes;
        }

        private int LineColumnToIndex(List<int> newLineIndexes, int newLineLength, int line, int column, string complaintProperty)
        {
            if (newLineIndexes.Count < line - 1)
            {
                throw new ArgumentException($"The script has less lines than {complaintProperty}.");
            }
            return (line > 1 ? newLineIndexes[line - 2] + newLineLength : 0) + column;
        }
    }
}
