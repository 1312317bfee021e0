using BRASATEC;
using BRASATEC.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Data.Conjoint {
  /// <summary>
  /// Instances come only from Open, which fills every field before returning, so a reader is
  /// complete as soon as a caller receives it.
  /// </summary>
  public class LegacyAttributeFileReader {
    #region Static Variables

    /// <summary>
    /// Standard file dialog filter string: a description and a wildcard pattern joined by a pipe.
    /// </summary>
    public static readonly string FileFilter = "Attribute File (*.att)|*.att";
    public static readonly string FileExtension = ".att";

    #endregion

    #region Member Variables

    /// <summary>
    /// Starts with one attribute named Attribute1 so the first label block has an attribute to
    /// receive its levels; later label groups grow the table.
    /// </summary>
    private AttributeTable _atttable = null;
    private List<TaskListItem> _taskList = null;
    /// <summary>
    /// Keyed by task label and holding only fixed tasks; random tasks appear only in the task list.
    /// </summary>
    private Dictionary<string, ConjointTask> _fixedTasks = null;
    /// <summary>
    /// Per fixed task label, the attribute order from the task header, converted to 0-based
    /// indexes.
    /// </summary>
    private Dictionary<string, int[]> _fixedTaskAttOrder = null;

    #endregion

    #region Constructors

    /// <summary>
    /// Private so construction goes through Open; the flag stays false unless a /@ section is read.
    /// </summary>
    private LegacyAttributeFileReader() {
      ContainsAttributeInfoSection = false;
    }

    public static LegacyAttributeFileReader Open(string strFile) {
      if (!File.Exists(strFile)) {
        throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
      }

      LegacyAttributeFileReader f = new LegacyAttributeFileReader();

      f._atttable = new AttributeTable();
      f._atttable.AddAttribute("Attribute1", VariableDataType.Categorical, AttributeRankOrder.None, false);
      f._taskList = new List<TaskListItem>();
      f._fixedTasks = new Dictionary<string, ConjointTask>();
      f._fixedTaskAttOrder = new Dictionary<string, int[]>();
      f.ConditionalPriceTable = new TupleTable<int, int, string>();

      // All lines are held in memory so each section reader can step ahead with ++i. Reading past
      // the last line throws IndexOutOfRangeException, which each section turns into an
      // end-of-file message.
      String[] astrLines = File.ReadAllLines(strFile);
      bool isAttributeInfoSection = true; //always assume this is true unless the file proves otherwise
      // count holds consecutive blank lines in the label block, iAttribute is the attribute
      // receiving levels, and sb collects the lines of the pending label.
      int count = 0;
      int iAttribute = 0;
      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < astrLines.Length; i++) {
        String strLine = astrLines[i].Trim();

        // A section marker right after a level label ends that level first, as a blank line would;
        // the marker line is then read again.
        if (isAttributeInfoSection && sb.Length > 0 && (strLine.StartsWith("/@") || strLine.StartsWith("/$") || strLine.StartsWith("/*"))) {
          strLine = string.Empty;
          // Undoing the loop increment makes the next pass see the marker again, this time with sb
          // already empty, so this branch is not taken twice.
          i--;
        }

        if (strLine.StartsWith("/@")) {   //check to see if data is specifying number of levels and level values
          // Only this section sets the flag, so callers can tell whether level values came from
          // the file or are the default 1, 2, 3 numbering.
          f.ContainsAttributeInfoSection = true;
          isAttributeInfoSection = false;

          try {
            strLine = astrLines[++i].Trim();

            // Read attribute count
            if (!strLine.IsPositiveInteger()) {
              throw new Exception(string.Format("The number of attributes ({0}) on line {1} is not valid.", strLine, i + 1));
            }
            int iAttributeCount = Convert.ToInt32(strLine);

            // Verify that the attribute count matches the attribute count in the attribute specification section
            if (iAttributeCount != f._atttable.AttributeCount) {
              throw new Exception(string.Format("The number of attributes in the level values section ({0}) does not match the number in the level label section ({1}).", iAttributeCount, f._atttable.AttributeCount));
            }

            for (int j = 0; j < iAttributeCount; j++) {
              strLine = astrLines[++i].Trim();

              // Read level count
              int iLevelSeparatorIndex = strLine.IndexOfAny(new char[] { ' ', '\t' });
              // The label is everything after the first space or tab; for example "3 Price" gives
              // 3 levels and the label "Price".
              String strLevelCount = strLine.Substring(0, iLevelSeparatorIndex);
              if (!strLevelCount.IsPositiveInteger()) {
                throw new Exception(string.Format("The number of levels ({0}) on line {1} is not valid.", strLevelCount, i + 1));
              }
              int iLevelCount = Convert.ToInt32(strLevelCount);

              // Verify that the level count matches the level count in the attribute specification section
              if (iLevelCount != f._atttable[j].LevelCount) {
                throw new Exception(string.Format("The number of levels on line {2} in the level values section ({0}) does not match the number in the level label section ({1}).", iLevelCount, f._atttable[j].LevelCount, i + 1));
              }

              // Read attribute label
              f._atttable[j].Label = strLine.Substring(iLevelSeparatorIndex).Trim();

              // Read the level values line
              strLine = astrLines[++i];
              // One value per level, in level order; they replace the 1-based default Values
              // assigned while reading labels.
              String[] astrLevelValues = strLine.Tokenize();
              if (!Array.TrueForAll(astrLevelValues, (string s) => s.IsNumber(CultureInfo.InvariantCulture))) {
                throw new Exception(string.Format("The level values on line {0} cannot be converted to numbers.", i + 1));
              }

              // Invariant culture makes "1.5" parse the same on every machine, matching the
              // IsNumber check above.
              double[] levelValues = astrLevelValues.Select(s => Convert.ToDouble(s, CultureInfo.InvariantCulture)).ToArray();

              for (int k = 0; k < levelValues.Length; k++) {
                f._atttable[j][k].Value = levelValues[k];
              }
            }
          } catch (IndexOutOfRangeException) {
            throw new Exception("An unexpected end of file was found attempting to read the level values");
          }
        } else if (strLine.StartsWith("/$")) {   //check to see if task list follows
          isAttributeInfoSection = false;

          try {
            strLine = astrLines[++i].Trim();

            // Read task count
            if (!strLine.IsPositiveInteger()) {
              throw new Exception(string.Format("The number of tasks ({0}) on line {1} is not valid.", strLine, i + 1));
            }
            int iTaskCount = Convert.ToInt32(strLine);

            for (int j = 0; j < iTaskCount; j++) {
              // The first token is the task label and the second is the task type keyword.
              String[] astrLine = astrLines[++i].Tokenize();
              String taskLabel = astrLine[0];

              if (astrLine[1] == "CHOICE_TASK") { //check to see if it is a random task
                f._taskList.Add(new TaskListItem() { TaskLabel = taskLabel, TaskType = TaskListItemType.Random });
              } else if (astrLine[1] == "CHOICE_TASK_FIXED") { //check to see if it is a fixed task
                // Header line: concept count, attribute count, then one 1-based attribute number
                // per attribute giving the display order.
                astrLine = astrLines[++i].Tokenize();

                // Verify that the line values can be converted to numbers
                if (!Array.TrueForAll(astrLine, (string s) => s.IsNumber(CultureInfo.InvariantCulture))) {
                  throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", i + 1));
                }

                // Verify concept count
                if (!astrLine[0].IsPositiveInteger()) {
                  throw new Exception(string.Format("The number of concepts ({0}) on line {1} is not valid.", astrLine[0], i + 1));
                }
                int conceptCount = Convert.ToInt32(astrLine[0]);

                // Verify attribute count
                if (!astrLine[1].IsPositiveInteger()) {
                  throw new Exception(string.Format("The number of attributes ({0}) on line {1} is not valid.", astrLine[1], i + 1));
                }
                int attributeCount = Convert.ToInt32(astrLine[1]);

                // Verify that the number of attributes matches the number of attributes in the attribute specification section
                if (attributeCount != f._atttable.AttributeCount) {
                  throw new Exception(string.Format("The number of attributes in the fixed task ({0}) does not match the number in the level label section ({1}).", attributeCount, f._atttable.AttributeCount));
                }

                // Verify that the number of attribute values matches the number of attributes in the attribute specification section
                if (astrLine.Length != attributeCount + 2) {
                  throw new Exception(string.Format("The number of attribute values in the fixed task ({0}) does not match the number in the level label section ({1}).", astrLine.Length - 2, f._atttable.AttributeCount));
                }

                int[] newTaskAttOrder = new int[attributeCount];

                for (int k = 0; k < attributeCount; k++) {
                  // Stored 0-based; the header "3 2 2 1" gives 3 concepts, 2 attributes and the
                  // order [1, 0].
                  newTaskAttOrder[k] = (Convert.ToInt32(astrLine[k + 2]) - 1);
                }

                // Each of the next conceptCount lines is one concept, holding one level number per
                // attribute.
                ConjointTask newTask = ConjointTask.Create(conceptCount, attributeCount);

                for (int k = 0; k < conceptCount; k++) {
                  astrLine = astrLines[++i].Tokenize();

                  // Verify that the number of attributes matches the number of attributes in the attribute specification section
                  if (astrLine.Length != attributeCount) {
                    throw new Exception(string.Format("The number of attribute values in the fixed task ({0}) does not match the number in the level label section ({1}).", astrLine.Length, f._atttable.AttributeCount));
                  }

                  // Verify that the line values can be converted to numbers
                  if (!Array.TrueForAll(astrLine, (string s) => s.IsNumber(CultureInfo.InvariantCulture))) {
                    throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", i + 1));
                  }

                  for (int l = 0; l < attributeCount; l++) {
                    // Level numbers are 1-based in the file and stored 0-based, so the concept
                    // line "2 1" becomes 1 and 0.
                    newTask[k, l] = Convert.ToDouble(astrLine[l]) - 1;
                  }
                }

                // The list keeps file order. A repeated label adds a second list entry, while both
                // dictionaries keep only the last design for it.
                f._taskList.Add(new TaskListItem() { TaskLabel = taskLabel, TaskType = TaskListItemType.Fixed });
                f._fixedTasks[taskLabel] = newTask;
                f._fixedTaskAttOrder[taskLabel] = newTaskAttOrder;
              } else { // task type not recognized
                throw new Exception(string.Format("Unexpected value on line {0}.", i + 1));
              }
            }
          } catch (IndexOutOfRangeException) {
            throw new Exception("An unexpected end of file was found attempting to read the question list");
          }
        } else if (strLine.StartsWith("/*")) {   //user defined pricing function block
          isAttributeInfoSection = false;
          try {
            // A comma-separated list of 1-based attribute numbers whose levels key the price rows.
            String[] sources = astrLines[++i].Tokenize(',').ToArray();

            if (!Array.TrueForAll(sources, s => s.IsPositiveInteger())) {
              throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", i + 1));
            }

            int[] attIndexes = sources.Select(s => Convert.ToInt32(s) - 1).ToArray();
            f.ConditionalPriceTable.Sources = attIndexes;

            // Get the number of records
            int expectedSize = 1;
            // One row per level combination of the source attributes; sources "1,3" with 3 and 2
            // levels expect 6 rows.
            foreach (int index in attIndexes) {
              expectedSize *= f._atttable[index].LevelCount;
            }

            //read in the data
            for (int j = 0; j < expectedSize; j++) {
              // Each row holds one key field per source attribute followed by the output fields.
              List<string> line = astrLines[++i].Tokenize(',').ToList();
              List<int> keys = new List<int>();

              for (int k = 0; k < attIndexes.Length; k++) {
                if (!line[k].IsPositiveInteger()) {
                  throw new Exception(string.Format("A value on line {0} cannot be converted to a number.", i + 1));
                }
                // Keys stay 1-based as written, unlike Sources, which were converted to 0-based.
                keys.Add(Convert.ToInt32(line[k]));
              }

              line.RemoveRange(0, attIndexes.Length);
              // With two sources, the row "2,1,10,20" gives the keys [2, 1] and the value "10,20".
              String output = String.Join(",", line.ToArray());

              //function must be multikey, so duplicates can be overwritten
              ((MultikeyDictionary<int, string>)f.ConditionalPriceTable)[keys.ToArray()] = output;
            }
          } catch (IndexOutOfRangeException) {
            throw new Exception("An unexpected end of file was found attempting to read the conditional price table");
          }
        } else if (isAttributeInfoSection) { // Use attribute headers as defined in the attribute specification section
          // A blank line closes the pending label; the blank lines counted here also decide when
          // the next attribute starts.
          if (string.IsNullOrEmpty(strLine)) {
            if (sb.Length > 0) {
              if (iAttribute >= f._atttable.AttributeCount) {
                // A label group beyond the current table size adds a default categorical attribute
                // named by its 1-based position.
                f._atttable.AddAttribute(string.Format("Attribute{0}", iAttribute + 1), VariableDataType.Categorical, AttributeRankOrder.None, false);
              }

              // A label written over several lines becomes one line joined by spaces.
              String strLabel = sb.ToString().Replace("\r", "").Replace("\n", " ").Trim();

              // "/+" and "/-" prefixes set the rank order and are stripped; a leading ":" is
              // stripped unless it is the whole label.
              if (strLabel.StartsWith("/+")) {
                strLabel = strLabel.Remove(0, 2);
                f._atttable[iAttribute].RankOrder = AttributeRankOrder.BestToWorst;
              } else if (strLabel.StartsWith("/-")) {
                strLabel = strLabel.Remove(0, 2);
                f._atttable[iAttribute].RankOrder = AttributeRankOrder.WorstToBest;
              } else if (strLabel.StartsWith(":") && strLabel.Length > 1) {
                strLabel = strLabel.Remove(0, 1);
              }

              // Value is read before AddLevel, so an attribute's first level gets 1, its second 2,
              // and so on.
              f._atttable[iAttribute].AddLevel(new AttributeLevel() { Label = strLabel, Value = f._atttable[iAttribute].LevelCount + 1 });

              sb.Clear();
            }
            ++count;
          } else {
            count = 0;
            sb.AppendLine(strLine);
          }
          // Two blank lines in a row move on to the next attribute. A third blank does not advance
          // again, because count equals 2 only once per run.
          if (count == 2) {
            ++iAttribute;
          }
        } else if (!string.IsNullOrEmpty(strLine)) {
          // Once a section has begun, stray text is rejected rather than read as labels.
          throw new Exception(string.Format("The file {0} has invalid text on line {1}", strFile, i + 1));
        }
      } // for loop

      // If multiple levels are broken up by multiple sets of newlines, this parses the last one
      if (isAttributeInfoSection && !string.IsNullOrWhiteSpace(sb.ToString())) {
        // Flushes a final label that had no trailing blank line before end of file, using the same
        // rules as the loop.
        if (iAttribute >= f._atttable.AttributeCount) {
          f._atttable.AddAttribute(string.Format("Attribute{0}", iAttribute + 1), VariableDataType.Categorical, AttributeRankOrder.None, false);
        }

        String strLabel = sb.ToString().Replace("\r", "").Replace("\n", " ").Trim();

        if (strLabel.StartsWith("/+")) {
          strLabel = strLabel.Remove(0, 2);
          f._atttable[iAttribute].RankOrder = AttributeRankOrder.BestToWorst;
        } else if (strLabel.StartsWith("/-")) {
          strLabel = strLabel.Remove(0, 2);
          f._atttable[iAttribute].RankOrder = AttributeRankOrder.WorstToBest;
        } else if (strLabel.StartsWith(":") && strLabel.Length > 1) {
          strLabel = strLabel.Remove(0, 1);
        }

        f._atttable[iAttribute].AddLevel(new AttributeLevel() { Label = strLabel, Value = f._atttable[iAttribute].LevelCount + 1 });
      }

      return f;
    }

    /// <summary>
    /// These return the reader's own objects, so changes made through them alter the reader's
    /// results.
    /// </summary>
    public IAttributeInfo AttributeInfo { get { return _atttable; } }
    public IEnumerable<TaskListItem> TaskListInfo { get { return _taskList; } }
    public IDictionary<string, ConjointTask> FixedTasks { get { return _fixedTasks; } }
    public IDictionary<string, int[]> FixedTaskAttributeOrder { get { return _fixedTaskAttOrder; } }

    public TupleTable<int, int, string> ConditionalPriceTable { get; private set; }

    #endregion

    /// <summary>
    /// One entry per task line, in file order; Fixed entries find their design and attribute order
    /// under the same label in FixedTasks and FixedTaskAttributeOrder.
    /// </summary>
    public class TaskListItem {
      public string TaskLabel { get; set; }
      public TaskListItemType TaskType { get; set; }
    }

    public enum TaskListItemType {
      Random,
      Fixed
    }


    /// <summary>
    /// Specific to reading legacy attribute files
    /// </summary>
    public AttributeTable GetAttributeTable() {
      // Returns the concrete table, unlike AttributeInfo, which exposes it only through the
      // interface.
      return _atttable;
    }

    /// <summary>
    /// True only when a /@ level values section was read.
    /// </summary>
    public bool ContainsAttributeInfoSection { get; private set; }
  }
}
