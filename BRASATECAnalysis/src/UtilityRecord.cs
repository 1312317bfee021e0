/*
 * Holds one respondent's ID, weight, fit and utilities, with value equality over all four fields
 * so that records can be compared field by field.
 */
using System;
using System.Xml.Serialization;

namespace BRASATEC.Analysis
{
    public class UtilityRecord : IEquatable<UtilityRecord>
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("Weight")]
        public double Weight { get; set; }

        [XmlAttribute("Fit")]
        public double UtilityFit { get; set; }

        [XmlAttribute("Utilities")]
        public double[] Utilities { get; set; }

        /// <summary>
        /// Weight defaults to 1, the same value the providers set.
        /// </summary>
        public UtilityRecord()
        {
            Weight = 1;
        }

        public bool Equals(UtilityRecord other)
        {
            // The parameterless-culture string.Compare overload uses the current culture rather
            // than an ordinal comparison.
            if (string.Compare(ID, other.ID) != 0)
                return false;
            if (Weight != other.Weight)
                return false;
            if (UtilityFit != other.UtilityFit)
                return false;
            if (!Utilities.Compare(other.Utilities))
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            return ((obj is UtilityRecord) && Equals((UtilityRecord)obj));
        }

        /// <summary>
        /// Because the hash depends only on ID, changing ID after a record is placed in a hash set
        /// or dictionary key makes it unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            return ID == null ? 0 : ID.GetHashCode(); // equal records have equal IDs
        }
    }
}
