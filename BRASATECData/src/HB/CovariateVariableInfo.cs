using System;
using System.Xml.Serialization;

namespace BRASATEC.Data.HB
{
    /// <summary>
    /// Class that holds information about covariate variables. Use with the CovariateModel
    /// to provide customized behavior.
    /// </summary>
    public class CovariateVariableInfo
    {
        /// <summary>
        /// If true, the covariate will be part of the model to be developed
        /// </summary>
        public bool Include { get; set; }

        /// <summary>
        /// The label of the covariate that corresponds with a column, or variable, in the data set. The covariate
        /// labels must be unique as it is used to identify with a specific covariate in the data set. Covariates not
        /// part of the model will not be checked for uniqueness.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Specifes whether the variable is categorical, continuous or ordinal
        /// </summary>
        public CovariateType Type { get; set; }

        /// <summary>
        /// Specifies the number of categories this variable has if it is a Categorical or Ordinal variable. If the
        /// variable is continuous, the value is unused.
        /// </summary>
        public int NumCategories { get; set; }

        public CovariateVariableInfo()
        {
            Include = true;
            Label = "Covariate";
            Type = CovariateType.Categorical;
            NumCategories = 2;
        }

        public CovariateVariableInfo(bool bInclude, string strLabel, CovariateType enumType, int iNumCategories)
        {
            Include = bInclude;
            Label = strLabel;
            Type = enumType;
            NumCategories = iNumCategories;
        }

        public CovariateVariableInfo Clone()
        {
            return new CovariateVariableInfo(Include, Label.Copy(), Type, NumCategories);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            return Equals((CovariateVariableInfo)obj);
        }

        public bool Equals(CovariateVariableInfo info)
        {
            if (this.Include != info.Include)
                return false;

            if (this.Label.CompareTo(info.Label) != 0)
                return false;

            if (this.Type != info.Type)
                return false;

            if (this.NumCategories != info.NumCategories)
                return false;

            return true;
        }
    }
}
