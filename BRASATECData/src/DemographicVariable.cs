/*
 * Describes one demographic variable by its data type and label, with optional categories that
 * each pair a label with a value. Create copies the given categories into a new array; with null
 * categories, Categories stays null rather than empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data
{
    public class DemographicVariable
    {
        public VariableDataType VariableType { get; set; }
        public string Label { get; set; }

        public class Category
        {
            public string Label { get; set; }
            public string Value { get; set; }
        }

        public Category[] Categories { get; set; }

        public static DemographicVariable Create(VariableDataType vartype, string label, IEnumerable<Category> categories = null)
        {
            var variable = new DemographicVariable { VariableType = vartype, Label = label };

            if (categories != null)
                variable.Categories = categories.ToArray();

            return variable;
        }
    }
}
