using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace BRASATEC.Application
{
	/// <summary>
	/// Helper class for ensuring unique labels
	/// <example>
	/// new UniqueLabelManager(){ 
	///		CaseSensitive = false
	///	}.Uniqueify(label) 
	///
	/// For labels: 
	///		{"Hello", "Question", "Question (3)"}
	///	.Uniqueify("Hello")	==> "Hello (2)"
	///	.Uniqueify("HELLO")	==> "HELLO (3)" (CaseSensitive == false)
	///	.Uniqueify("Question")	==> "Question (2)"
	/// </example>
	/// </summary>
	public class UniqueLabelManager : IEqualityComparer<string>
	{
		/// <summary>
		/// Gets or sets whether labels are case-sensitive (default false)
		/// </summary>
		public bool CaseSensitive { get; set; }

		/// <summary>
		/// Gets or sets whether only existing suffixes should be addressed when resolving conflicts, or whether new suffixes should be created to enforce uniqueness
		/// </summary>
		public bool OnlyHandleSuffixes { get; set; }

		/// <summary>
		/// Gets the user-specified labels
		/// </summary>
		public IEnumerable<string> RegisteredLabels { get { return this._labels.OrderBy(s => s); } }

		private HashSet<string> _labels = new HashSet<string>();

		/// <summary>
		/// Default constructor for the string comparer
		/// </summary>
		public UniqueLabelManager()
		{
			CaseSensitive = false;
			OnlyHandleSuffixes = false;
		}

		/// <summary>
		/// Adds a label to the manager
		/// </summary>
		/// <param name="label">Label to add</param>
		/// <param name="bEnforceUnique">If true, an exception is thrown if the label is already registered</param>
		public void Add(string label, bool bEnforceUnique = true)
		{
			if (bEnforceUnique && !IsUnique(label))
			{
				throw new Exception("This label already exists");
			}

			if (IsUnique(label))
				this._labels.Add(label);
		}


		/// <summary>
		/// Adds a range of labels to the manager
		/// </summary>
		/// <param name="labels">Labels to add</param>
		/// <param name="bEnforceUnique">If true, an exception is thrown if the label is already registered</param>
		public void AddRange(IEnumerable<string> labels, bool bEnforceUnique = true)
		{
			foreach (var label in labels)
			{
			    if (bEnforceUnique && !IsUnique(label))
			    {
				    throw new Exception("This label already exists");
			    }

			    if (IsUnique(label))
				    this._labels.Add(label);
			}
		}

		/// <summary>
		/// Removes a label from the internal cache.
		/// </summary>
		/// <param name="label">Label to remove</param>
		public void Remove(string label)
		{
			this._labels.RemoveWhere(l => Equals(l, label));
		}

		/// <summary>
		/// Tests whether a label is unique
		/// </summary>
		/// <param name="label">Label to test</param>
		/// <returns>True if the label is unique</returns>
		public bool IsUnique(string label)
		{
			return !this._labels.Contains(label, this);
		}

		/// <summary>
		/// Suggests a unique label. <code>myLabelManager.Uniqueify("Button") ==> "Button (2)"</code>
		/// </summary>
		/// <param name="label">Label to uniqueify</param>
		/// <param name="bAddToList">Whether the resulting label should be added to the list of tracked/registered labels</param>
		/// <returns>Uniqueified label</returns>
		public string Uniqueify(string label, bool bAddToList = true)
		{
			if (!IsUnique(label))
			{
				if (!this.OnlyHandleSuffixes && Regex.IsMatch(label, @"\d+$"))
				{
					Match match = Regex.Match(label, @"\d+$");
					string preamble = label.Substring(0, match.Index); //i.e. "Txt" if label was Txt01
					int start = Convert.ToInt32(match.Value) + 1;

					string newlabel = string.Format("{0}{1}", preamble, start);
					while (!IsUnique(newlabel))
					{
						start++;
						newlabel = string.Format("{0}{1}", preamble, start);
					}

					//success
					label = newlabel;
				}
				else if (Regex.IsMatch(label, @"\(\d+\)$"))
				{
					Match match = Regex.Match(label, @"\(\d+\)$");
					string preamble = label.Substring(0, match.Index); //i.e. "Txt" if label was Txt(01)
					int start = Convert.ToInt32(match.Value.Trim(new char[] { '(', ')' })) + 1;

					string newlabel = string.Format("{0}({1})", preamble, start);
					while (!IsUnique(newlabel))
					{
						start++;
						newlabel = string.Format("{0}({1})", preamble, start);
					}

					//success
					label = newlabel;
				}
				else if (Regex.IsMatch(label, @"\[\d+\]$"))
				{
					Match match = Regex.Match(label, @"\[\d+\]$");
					string preamble = label.Substring(0, match.Index); //i.e. "Txt" if label was Txt[01]
					int start = Convert.ToInt32(match.Value.Trim(new char[] { '[', ']' })) + 1;

					string newlabel = string.Format("{0}[{1}]", preamble, start);
					while (!IsUnique(newlabel))
					{
						start++;
						newlabel = string.Format("{0}[{1}]", preamble, start);
					}

					//success
					label = newlabel;
				}
				else
				{
					int start = 2;
					string newlabel = string.Format("{0} ({1})", label, start);
					while (!IsUnique(newlabel))
					{
						start++;
						newlabel = string.Format("{0} ({1})", label, start);
					}

					//success
					label = newlabel;
				}
			}

			if (bAddToList)
				_labels.Add(label);

			return label;
		}

		/// <summary>
		/// Defines whether two labels are equal
		/// </summary>
		/// <param name="x">Label</param>
		/// <param name="y">Label</param>
		/// <returns>True if the labels are equal</returns>
		public bool Equals(string x, string y)
		{
			return string.Compare(x, y, !this.CaseSensitive, CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>
		/// Gets the hash code for the string
		/// </summary>
		/// <param name="obj">String to get the hash for</param>
		/// <returns>The hash code for the string</returns>
		public int GetHashCode(string obj)
		{
			return obj.GetHashCode(); //defer to the string's hash
		}
	}
}
