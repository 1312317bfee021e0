/*
 * Models a conjoint attribute as a label, a data type, a rank order, a price flag and an ordered
 * list of levels, where each level pairs a label with a utility value. All level access goes
 * through one private list. The Levels property copies the list in and out as an array for
 * serialization, while the indexer, AddLevel and the Remove methods work on it directly. The
 * indexer and the derived members are marked XmlIgnore, so XML serialization round-trips only the
 * Levels array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// Stores information about attribute levels.
    /// </summary>
    public class AttributeLevel
    {
        /// <summary>
        /// The label for this attribute level.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The value (utility) for this attribute level.
        /// </summary>
        public double Value { get; set; }
    }

    /// <summary>
    /// Conjoint attribute class.
    /// </summary>
    /// <remarks>
    /// Contains the label, data type, rank order and levels
    /// that represent a conjoint attribute.
    /// 
    /// Created: October 26, 2008
    /// </remarks>
    public class Attribute
    {
        /// <summary>
        /// A user readable label for this attribute.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets and sets the data type for the level values.
        /// </summary>
        public VariableDataType VariableType { get; set; }

        /// <summary>
        /// Gets and sets how this attribute is evaluated by
        /// the conjoint analysis algorithm.
        /// </summary>
        public AttributeRankOrder RankOrder { get; set; }

        /// <summary>
        /// Gets and sets whether or not this attribute represents the price.
        /// </summary>
        public bool IsPrice { get; set; }

        /// <summary>
        /// Gets and sets the labels and values which represent the attributes levels.
        /// </summary>
        public AttributeLevel[] Levels
        {
            get
            {
                // Returns a new array on each call, so resizing or reassigning it does not change
                // the attribute. The level objects are shared, though, so edits to them are seen
                // here.
                return _levels.ToArray();
            }
            set
            {
                // A null value leaves the attribute with no levels. Otherwise the list is replaced
                // by a new list of the given elements.
                _levels.Clear();
                if (value != null)
                {
                    _levels = value.ToList();
                }
            }
        }

        /// <summary>
        /// Gets and sets an individual attribute level.
        /// </summary>
        [XmlIgnore]
        public AttributeLevel this[int iIndex]
        {
            get => _levels[iIndex];
            set => _levels[iIndex] = value;
        }

        /// <summary>
        /// Returns the number of levels currently defined for this attribute.
        /// </summary>
        [XmlIgnore]
        public int LevelCount => _levels.Count;

        /// <summary>
        /// Returns true only if there are no levels defined, or
        /// if atleast one level has a non-zero value.  This is
        /// used to speed up a few things internally by ignoring
        /// attributes that do not have initialized levels.
        /// </summary>
        [XmlIgnore]
        public bool LevelValuesInitialized
        {
            get
            {
                // No levels counts as initialized. Otherwise the first non-zero value decides it,
                // so values 0, 0 give false and values 0, 0.5 give true.
                if (LevelCount == 0)
                {
                    return true;
                }
                for (int ilev = 0; ilev < LevelCount; ilev++)
                {
                    if (this[ilev].Value != 0) //Exact comparison with zero is intended
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Backs every level member. Indexes are zero-based, in the order the levels were added.
        /// </summary>
        private List<AttributeLevel> _levels = new List<AttributeLevel>();

        /// <summary>
        /// Creates an instance of the class with all default
        /// property values and settings.
        /// </summary>
        public Attribute() { }

        /// <summary>
        /// Creates an instance of the class with the specified values.
        /// </summary>
        /// <param name="label"></param>
        /// <param name="vartype"></param>
        /// <param name="rankorder"></param>
        /// <param name="isprice"></param>
        /// <param name="levels"></param>
        public Attribute(string label, VariableDataType vartype, AttributeRankOrder rankorder, bool isprice, IEnumerable<AttributeLevel> levels = null)
        {
            // Text is refused before any property is set.
            if (vartype == VariableDataType.Text)
            {
                throw new Exception("Attributes cannot be of a text variable type");
            }

            Label = label;
            VariableType = vartype;
            RankOrder = rankorder;
            IsPrice = isprice;

            if (levels != null)
            {
                _levels.Clear();
                // The given levels are copied into the list, so later changes to the source
                // collection do not affect this attribute.
                _levels.AddRange(levels);
            }
        }

        /// <summary>
        /// Adds an attribute level to the end of the level array.
        /// </summary>
        /// <param name="lev">The level to add.</param>
        public void AddLevel(AttributeLevel lev)
        {
            _levels.Add(lev);
        }

        /// <summary>
        /// Removes a level from the level array.
        /// </summary>
        /// <param name="iIndex">The index of the level to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">An invalid index was specified.</exception>
        public void RemoveLevel(int iIndex)
        {
            // Later levels shift down by one, so an index held elsewhere past this point then
            // refers to the next level.
            _levels.RemoveAt(iIndex);
        }

        /// <summary>
        /// Removes all levels for this attribute.
        /// </summary>
        public void RemoveAllLevels()
        {
            _levels.Clear();
        }
    }
}
