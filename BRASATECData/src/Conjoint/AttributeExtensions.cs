using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// Extension methods to provide useful features for attribute models
    /// </summary>
    public static class AttributeExtensions
    {
        /// <summary>
        /// Returns the indices of attributes based on their assigned labels
        /// </summary>
        /// <param name="info">The attribute model</param>
        /// <param name="labels">A list of attribute labels to search for</param>
        /// <returns>The indices of all attributes with a label that matches one of the parameter labels.</returns>
        public static IEnumerable<int> GetAttributeIndices(this IAttributeInfo info, params string[] labels)
        {
            for (int idx = 0; idx < info.AttributeCount; idx++)
            {
                if (labels.Contains(info.GetAttributeLabel(idx)))
                    yield return idx;
            }
        }

        /// <summary>
        /// Returns label of all attributes of a model
        /// </summary>
        /// <param name="info">The attribute model</param>
        /// <returns>Attribute labels in the sequence they were added to the model.</returns>
        public static IEnumerable<string> GetAttributeLabels(this IAttributeInfo info)
        {
            for (int idx = 0; idx < info.AttributeCount; idx++)
            {
                yield return info.GetAttributeLabel(idx);
            }
        }

        /// <summary>
        /// Returns the coding methods of all attributes of a model
        /// </summary>
        /// <param name="model">The attribute model</param>
        /// <returns>Attribute coding methods in the sequence they were added to the model.</returns>
        public static IEnumerable<AttributeCodingMethod> GetAttributeCodingMethods(this IAttributeModel model)
        {
            for (int idx = 0; idx < model.AttributeCount; idx++)
            {
                yield return model.GetAttributeCodingMethod(idx);
            }
        }
        /// <summary>
        /// Returns the index of the first attribute with a label that matches the parameter.
        /// </summary>
        /// <param name="info">The attribute model</param>
        /// <param name="label">A label to search for</param>
        /// <returns>The index of the first attribute with label that matches the parameter.</returns>
        public static int GetAttributeIndex(this IAttributeInfo info, string label)
        {
            for (int idx = 0; idx < info.AttributeCount; idx++)
            {
                if (info.GetAttributeLabel(idx) == label)
                    return idx;
            }
            return -1;
        }
    }
}
