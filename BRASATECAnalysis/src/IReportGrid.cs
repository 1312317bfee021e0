using System;
using System.Linq;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Flags that customize the formatting of a cell in the ReportGrid
    /// </summary>
    [Flags]
    public enum ReportGridCellStyles
    {
        /// <summary>
        /// A basic cell with no special formatting.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that the remaining cells on this row are merged with this one - useful for titles.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the remaining cells on this row are merged with this one")]
        RowCellsMerged = 0x0001,

        /// <summary>
        /// Indicates that the cell should autofit itw width (affects the entire column), overriding any specified width.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the cell should autofit its width (affects the entire column)")]
        AutoWidth = 0x0002,

        /// <summary>
        /// Indicates that the cell should autofit itw height (affects the entire row), overriding any specified height.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the cell should autofit its height (affects the entire row)")]
        AutoHeight = 0x0004,

        /// <summary>
        /// Indicates that the cell should have a border on the left side.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the cell should have a border on the left side")]
        LeftBorder = 0x0008,

        /// <summary>
        /// Indicates that the cell should have a border on the right side.  Useful in row headers.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the cell should have a border on the right side (e.g. row header)")]
        RightBorder = 0x0010,

        /// <summary>
        /// Indicates that the cell should have a border on the top.  Useful in column headers.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the cell should have a border on the top")]
        TopBorder = 0x0020,

        /// <summary>
        /// Indicates that the cell should have a border on the bottom.  Useful for column headers.
        /// </summary>
        [System.ComponentModel.Description("Indicates that the cell should have a border on the bottom (e.g. column header)")]
        BottomBorder = 0x0040,
    }
    /// <summary>
    /// Flags that indicate the styles of text in a report grid, like bold, italics, etc.
    /// </summary>
    [Flags()]
    public enum ReportGridFontStyle
    {
        /// <summary>
        /// Used when no other styles apply.  Only one of the other flags can be combined when using Regular.
        /// </summary>
        Regular = 0,

        /// <summary>
        /// Use for bold text.
        /// </summary>
        Bold = 1,

        /// <summary>
        /// Use for italicized text.
        /// </summary>
        Italic = 2,

        /// <summary>
        /// Use for underlined text.
        /// </summary>
        Underline = 4,

        /// <summary>
        /// Use for strikeout text.
        /// </summary>
        Strikeout = 8,
    }

    /// <summary>
    /// Possible text alignments in a cell in a report grid
    /// </summary>
    public enum ReportGridAlignment
    {
        /// <summary>
        /// Align left.
        /// </summary>
        Near,

        /// <summary>
        /// Center the text in the cell.
        /// </summary>
        Center,

        /// <summary>
        /// Align right.
        /// </summary>
        Far
    }

    /// <summary>
    /// Indicates if a utility provider contains average utility estimates,
    /// individual utility estimates, or a set of individual draws.
    /// </summary>
    public enum UtilityType
    {
        /// <summary>
        /// These utilities are individual-level estimates.
        /// </summary>
        Individual,

        /// <summary>
        /// These utilities are aggregate ("average") estimates
        /// </summary>
        Aggregate,

        /// <summary>
        /// These utilities represent the mean estimates for different segments
        /// </summary>
        Segments,

        /// <summary>
        /// These utilities represent draws of posterior estimates for
        /// single individuals.  Combine with <see cref="IUtilityDraws"/>
        /// for best results
        /// </summary>
        Draws,
    }

    /// <summary>
    /// Indicates how utilities should be converted before reporting.
    /// </summary>
    public enum UtilityConversionType
    {
        /// <summary>
        /// Return the raw values directly.
        /// </summary>
        [System.ComponentModel.Description("Raw")]
        Raw,

        /// <summary>
        /// Normalize the individuals utilities around zero first.
        /// </summary>
        [System.ComponentModel.Description("Zero-Centered")]
        ZeroCentered,

        /// <summary>
        /// Normalize the individuals utilities around zero with no negative values first.
        /// </summary>
        [System.ComponentModel.Description("Zero-Floored")]
        ZeroFloored,

        /// <summary>
        /// Rescale the individuals utilities so the least preferred utility is 0 and the sum of
        /// the maximum utility from each attribute is 100.
        /// </summary>
        [System.ComponentModel.Description("Points")]
        Points,

        /// <summary>
        /// Take the difference of the utilities from the first level in each attribute.
        /// </summary>
        [System.ComponentModel.Description("Differences")]
        Diffs,

        /// <summary>
        /// Take the difference of the utilities from the first level in each attribute
        /// and zero-center them.
        /// </summary>
        [System.ComponentModel.Description("Zero-Centered Differences")]
        ZeroCenteredDiffs
    }

    /// <summary>
    /// IReportGrid presents a multi-sheet grid used to report results of an analysis.  Each sheet is labeled
    /// with a title and can be populated with any type of data, including numeric and string types, and
    /// can also include a specified amount of decimal precision and some formatting options.
    /// </summary>
    public interface IReportGrid
    {
        /// <summary>
        /// The default numeric precision.
        /// </summary>
        int Precision { get; }

        /// <summary>
        /// Clear out all content - useful to reset and reuse the grid.
        /// </summary>
        void Clear();

        /// <summary>
        /// Initiates writing to a new or reset sheet (tab).
        /// </summary>
        /// <param name="bAddTab">True if a new sheet should be created before
        /// entities are written.  Subsequent calls to Write append to this created sheet.</param>
        /// <param name="strTitle">A title given to the new sheet.   It should be short (31 characters max).</param>
        void BeginWriting(bool bAddTab, string strTitle = "");

        /// <summary>
        /// Adds and resets a new tab for subsequent adds.
        /// </summary>
        /// <param name="strTitle">A short title (31 characters max) to displayed on the new sheet.</param>
        void AddTab(string strTitle = "");

        /// <summary>
        /// Write an entity into the current sheet starting at the current row and
        /// at the first column.
        /// </summary>
        /// <param name="obj">A value (text, number, or utility report) to write to the sheet.</param>
        /// <param name="alignment">The horizontal positioning of the text: left, center, or right.</param>
        /// <param name="fstyle">The font styles to apply to the text - multiple styles can be applied.</param>
        /// <param name="cstyle">The cell styles to apply - multiple styles can be applied.</param>
        void Write(object obj, ReportGridAlignment alignment = ReportGridAlignment.Near, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None);

        /// <summary>
        /// Write a blank entity into the current sheet starting at the current row and
        /// at the first column.
        /// </summary>
        void Write();

        /// <summary>
        /// Jump to a new Row.
        /// </summary>
        /// <param name="iNumRows">The number of rows to move ahead.  For example, LineFeed(2) would move the row insertion pointer
        /// ahead two rows.</param>
        void LineFeed(int iNumRows = 1);

        /// <summary>
        /// Call when writing is finished - this finalizes any autofitting.
        /// </summary>
        void FinishedWriting();
    }
}
