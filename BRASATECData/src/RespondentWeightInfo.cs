/*
 * Holds which 1-based variable weights each respondent and reads that weight from a respondent's
 * variable array, with 0 meaning unweighted. XmlWeightingVariable is the serialized form and sets
 * the value without marking dirty, while WeightingVariable marks dirty only when the value
 * changes. SetDirty always raises Dirty, ClearDirty always raises NotDirty, and a handler already
 * subscribed to DirtyChanged is not added twice.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data
{
    public class RespondentWeightInfo : IRespondentWeightInfo, ISupportDirtyEvents
    {
        [XmlElement("WeightingVariable")]
        public int XmlWeightingVariable { get; set; }

        public RespondentWeightInfo()
        {
        }

        [XmlIgnore]
        public int WeightingVariable
        {
            get
            {
                return XmlWeightingVariable;     
            }
            set
            {
                if(XmlWeightingVariable != value)
                {
                    XmlWeightingVariable = value;
                    SetDirty();
                }
            }
        }

        #region Runtime Operations

        /// <summary>
        /// Returns 1.0 when unweighted and 0.0 when the weight is NaN, giving that respondent zero
        /// weight. E.g. WeightingVariable 3 reads adVariables[2]. A negative variable, or one past
        /// the array length, throws ArgumentException.
        /// </summary>
        public double GetRespondentWeight(double[] adVariables)
        {
            // No weghting
            if (WeightingVariable == 0)
                return 1.0;

            // Invalid or deleted variable
            if (WeightingVariable < 0 || WeightingVariable > adVariables.Length)
                throw new ArgumentException("The respondent weighting is not valid or references a variable that does not exist.");

            double dWeight = adVariables[WeightingVariable - 1];
            if (Double.IsNaN(dWeight))
                return 0.0;
            return dWeight;
        }

        #endregion

        #region Dirty State

        private event DirtyEventHandler EventDirtyChanged;
        public event DirtyEventHandler DirtyChanged
        {
            add
            {
                if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value))
                    EventDirtyChanged += value;
            }
            remove
            {
                EventDirtyChanged -= value;
            }
        }

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        public void SetDirty()
        {
            IsDirty |= true;

            if (EventDirtyChanged != null)
                EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        public void ClearDirty()
        {
            IsDirty = false;

            if (EventDirtyChanged != null)
                EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion
    }
}
