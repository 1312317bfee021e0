/*
 * Collects report output as styled cells in named tabs, placed by a row and column cursor.
 * BeginWriting with a tab, or AddTab, must run before Write, because Write looks up the current
 * tab's grid and that lookup fails otherwise. Write fills the cursor cell and moves right, Write()
 * skips a cell, and LineFeed moves down and back to column 0.
 */
using System.Collections.Generic;

namespace BRASATEC.Analysis
{
    public class ReportGridData : IReportGrid
    {
        #region Nested Types

        public class ReportGridCell
        {
            #region Properties

            public int Row { get; set; }

            public int Column { get; set; }

            public object Data { get; set; }

            public ReportGridAlignment Alignment { get; set; }

            public ReportGridFontStyle FontStyle { get; set; }

            public ReportGridCellStyles CellStyle { get; set; }

            #endregion
        }

        #endregion
        #region Member Variables
        /// <summary>
        /// Starts empty and is not reset by Clear, so after Clear a new tab must be added before
        /// writing.
        /// </summary>
        private string _currentTab = string.Empty;

        private Dictionary<string, MultikeyDictionary<int, ReportGridCell>> _tabs = new Dictionary<string, MultikeyDictionary<int, ReportGridCell>>();

        private int _col;
        private int _row;
        #endregion

        #region Properties

        public IEnumerable<string> Tabs
        {
            get { return _tabs.Keys; }
        }

        /// <summary>
        /// Returns null instead of throwing when no tab has this title.
        /// </summary>
        public IEnumerable<ReportGridCell> this[string tab]
        {
            get
            {
                if (_tabs.ContainsKey(tab))
                {
                    return _tabs[tab].Values;
                }
                else
                {
                    return null;
                }
            }
        }

        public int Precision { get { return 5; } }

        #endregion

        #region Member Functions
        public void Clear()
        {
            _tabs.Clear();
        }

        /// <summary>
        /// Discards all earlier tabs before optionally opening the first one.
        /// </summary>
        public void BeginWriting(bool bAddTab, string strTitle = "")
        {
            Clear();
            if (bAddTab)
            {
                AddTab(strTitle);
            }
        }

        public void AddTab(string strTitle = "")
        {
            if (string.IsNullOrEmpty(strTitle))
            {
                // Default titles number tabs from one, so with two tabs present the new one is
                // Tab3. Assigning by title replaces any existing tab of the same name with an
                // empty grid and resets the cursor.
                strTitle = string.Format("Tab{0}", _tabs.Count + 1);
            }
            _currentTab = strTitle;
            _tabs[strTitle] = new MultikeyDictionary<int, ReportGridCell>();
            _col = 0;
            _row = 0;
        }

        public void Write(object obj, ReportGridAlignment alignment = ReportGridAlignment.Near, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None)
        {
            // The cell is stored under the key {row, column} taken from the current cursor.
            _tabs[_currentTab][new int[] { _row, _col }] = new ReportGridCell()
            {
                Row = _row,
                Column = _col,
                Data = obj,
                Alignment = alignment,
                FontStyle = fstyle,
                CellStyle = cstyle
            };
            _col++;
        }

        public void Write()
        {
            _col++;
        }

        /// <summary>
        /// A count of 0 only returns to column 0 of the same row.
        /// </summary>
        public void LineFeed(int iNumRows = 1)
        {
            _row += iNumRows;
            _col = 0;
        }

        public void FinishedWriting()
        {
        }
        #endregion
    }
}
