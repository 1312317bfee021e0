/*
 * Represents an interaction between two conjoint attributes as an ordered pair of attribute
 * numbers, with value equality and an ordering so that pairs can be compared and sorted. The
 * two-argument constructor puts the smaller number first, which lets equality and CompareTo treat
 * the arguments 3, 1 and 1, 3 as the same interaction. The property setters store values as given
 * and do not reorder them.
 */
using System;

namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// Conjoint attribute interaction class.
    /// </summary>
    /// <remarks>
    /// Holds the pair of attribute numbers, ordered from lower to higher,
    /// that represent a conjoint attribute interaction.
    /// 
    /// Created: October 26, 2008
    /// </remarks>
    public class AttributeInteraction : IComparable
    {
        /// <summary>
        /// The number of the first attribute in this attribute interaction.
        /// </summary>
        public int Attribute1 { get; set; }
        /// <summary>
        /// The number of the second attribute in this attribute interaction.
        /// </summary>
        public int Attribute2 { get; set; }

        /// <summary>
        /// Returns true if the values of all variables in both instances of this class
        /// are equal.
        /// </summary>
        public static bool Equals(AttributeInteraction ai1, AttributeInteraction ai2)
        {
            // Two pairs are equal when both numbers match in the same position. The ordering done
            // by the constructor makes this independent of argument order. Null equals only null.
            if (ai1 is null || ai2 is null)
                return ai1 is null && ai2 is null;
            return (ai1.Attribute1 == ai2.Attribute1 && ai1.Attribute2 == ai2.Attribute2);
        }

        /// <summary>
        /// The equals operator for object comparison.
        /// </summary>
        public override bool Equals(object o) => Equals(this, (AttributeInteraction)o);

        /// <summary>
        /// Returns the hash code for for this object, from the same two numbers that Equals compares.
        /// </summary>
        public override int GetHashCode() => (Attribute1 * 397) ^ Attribute2;

        /// <summary>
        /// The equality operator for common value comparison.
        /// </summary>
        public static bool operator ==(AttributeInteraction ai1, AttributeInteraction ai2)
        {
            // The static Equals, so == and Equals agree.
            return Equals(ai1, ai2);
        }

        /// <summary>
        /// The inequality operator for common value comparison.
        /// </summary>
        public static bool operator !=(AttributeInteraction ai1, AttributeInteraction ai2)
        {
            return (!(ai1 == ai2));
        }

        /// <summary>
        /// Creates an instance of the class with all default
        /// property values and settings.
        /// </summary>
        public AttributeInteraction() { }

        /// <summary>
        /// Creates an instance of the class with the specified values.
        /// </summary>
        public AttributeInteraction(int iAtt1, int iAtt2)
        {
            // Equal numbers take the else branch and give the same pair. For the arguments 5, 2,
            // the result is Attribute1 2 and Attribute2 5.
            if (iAtt1 < iAtt2)
            {
                Attribute1 = iAtt1;
                Attribute2 = iAtt2;
            }
            else
            {
                Attribute1 = iAtt2;
                Attribute2 = iAtt1;
            }
        }

        /// <summary>
        /// Compares one instance of this class with another.  Returns 0,
        /// if the values in the two instances are the same.  Returns a
        /// number greater than zero if this value is bigger, or less
        /// than zero if this class has lower values.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Pairs sort by the first number and then by the second, so 1,3 comes before 1,5, and
            // 2,0 comes after both.
            AttributeInteraction ain = obj as AttributeInteraction;

            if (Attribute1 < ain.Attribute1)
            {
                return -1;
            }
            else if (Attribute1 > ain.Attribute1)
            {
                return 1;
            }
            //Primary levels are the same, so look at the next level now.
            if (Attribute2 < ain.Attribute2)
            {
                return -1;
            }
            else if (Attribute2 > ain.Attribute2)
            {
                return 1;
            }
            return 0;
        }
    }
}
