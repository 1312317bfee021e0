using System.Collections.Generic;
using System.ComponentModel;
using CalvaVel.Tools.Parser;

namespace CalvaVel.Tools.Visitors
{
    /// <summary>
    /// Defines the types all forms of the script would use.
    /// </summary>
    public enum CalvaVelType
    {
        /// <summary>
        /// An invalid type. This is for variables that are declared as beign a type that doesn't exist,
        /// e.g. a QuantumProperty.
        /// </summary>
        [Description("Invalid")]
        Invalid,

        /// <summary>
        /// An undefined type. This is for when no type resolution is possible no symbol is defined.
        /// </summary>
        [Description("Undefined")]
        Undefined,

        /// <summary>
        /// Void, no type
        /// </summary>
        [Description("Void")]
        Void,

        /// <summary>
        /// A numeric value.
        /// </summary>
        [Description("Number")]
        Number,

        /// <summary>
        /// A string value.
        /// </summary>
        [Description("String")]
        String,

        /// <summary>
        /// A boolean value.
        /// </summary>
        [Description("Boolean")]
        Boolean,

        /// <summary>
        /// A list object of some type.
        /// </summary>
        [Description("List")]
        List,

        [Description("Question")]
        Question,

        [Description("Single Select Question")]
        SingleSelectQuestion,

        [Description("Multi Select Question")]
        MultiSelectQuestion,

        [Description("Check Box Sub Question")]
        CheckBoxSubQuestion,

        [Description("Numeric Question")]
        NumericQuestion,

        [Description("Open End Question")]
        OpenEndQuestion,

        [Description("Ranking Question")]
        RankingQuestion,

        [Description("Constant Sum Question")]
        ConstantSumQuestion,

        [Description("Text Question")]
        TextQuestion,

        [Description("Terminate Question")]
        TerminateQuestion,

        [Description("Cbc Rating Question")]
        CbcRatingQuestion,

        [Description("Cbc Task Question")]
        CbcTaskQuestion,

        [Description("Pass In Variable")]
        PassInVariable,

        [Description("Max Diff Exercise")]
        MaxDiffExercise,

        [Description("Free Format Single Select Number Question")]
        FreeFormatSingleSelectNumberQuestion,

        [Description("Free Format Single Select String Question")]
        FreeFormatSingleSelectStringQuestion,

        [Description("Free Format Hidden Number Question")]
        FreeFormatHiddenNumberQuestion,

        [Description("Free Format Hidden String Question")]
        FreeFormatHiddenStringQuestion,

        [Description("Free Format Multi Select Question")]
        FreeFormatMultiSelectQuestion,

        [Description("Free Format Radio Number Question")]
        FreeFormatRadioNumberQuestion,

        [Description("Free Format Radio String Question")]
        FreeFormatRadioStringQuestion,

        [Description("Free Format Question")]
        FreeformatQuestion,

        [Description("Multi Select Numeric Question")]
        MultiSelectNumericQuestion,

        [Description("Grid Radio Question")]
        GridRadioQuestion,

        [Description("Quota Question")]
        QuotaQuestion,

        [Description("Acbc Byo Question")]
        AcbcByoQuestion,

        [Description("Acbc Screener Question")]
        AcbcScreenerQuestion,

        [Description("Acbc Unacceptable Question")]
        AcbcUnacceptableQuestion,

        [Description("Acbc Must Have Question")]
        AcbcMustHaveQuestion,

        [Description("Acbc Choice Task Question")]
        AcbcChoiceTaskQuestion,

        [Description("Acbc Calibration Question")]
        AcbcCalibrationQuestion,

        [Description("Grid Question")]
        GridQuestion,

        [Description("Acbc Exercise")]
        AcbcExercise,

        [Description("Aca Exercise")]
        AcaExercise,

        [Description("Max Diff Set")]
        MaxDiffSet,

        [Description("Loop")]
        Loop,

        [Description("Data Definition Number")]
        DataDefinitionNumber,

        [Description("Data Definition String")]
        DataDefinitionString,

        [Description("Unverified")]
        Unverified
    }
}
