/*
 * Walks a CalvaVel parse tree and works out, for each expression, the set of types it may have. It
 * stores that set on the node with SetTypes and throws TypeCheckException on any mismatch. Scripts
 * and blocks take the type of their last statement, and branches intersect the types of their
 * arms. Identifiers and function calls are resolved through the injected symbol table, and its
 * errors are rethrown against the current node. Binary operators are sorted by token text into
 * number, string, boolean or comparison checks; operands are visited first, then narrowed to the
 * accepted types.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Parser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVel.Tools.Visitors
{
    /// <summary>
    /// Results are sets of possible types, and operator checks only ask whether the required type
    /// is in the set, so a value typed {Number, String} passes both a number check and a string
    /// check.
    /// </summary>
    public class TypeCheckVisitor : CalvaVelParserBaseVisitor<ExpressionTypeCheckResult>
    {
        private readonly ISymbolTable _symbolTable;
        /// <summary>
        /// When false, a symbol that TokenUtilities.SplitSymbol breaks into several parts is read
        /// as a loop variable followed by integer indexes; when true, the whole symbol is looked up
        /// unchanged.
        /// </summary>
        private readonly bool _enableExpandedVariables;

        public TypeCheckVisitor(ISymbolTable symbolTable, bool enableExpandedVariables)
        {
            _symbolTable = symbolTable;
            _enableExpandedVariables = enableExpandedVariables;
        }

        public override ExpressionTypeCheckResult VisitMain([NotNull] CalvaVelParser.MainContext context)
        {
            return Visit(context.script());
        }

        public override ExpressionTypeCheckResult VisitScript([NotNull] CalvaVelParser.ScriptContext context)
        {
            // Statements with no children are dropped so that an empty trailing statement cannot
            // become the script's result.
            var statements = context.scriptStatement()
                .Where(s => s.ChildCount > 0)
                .Select(Visit)
                .ToArray();

            // The script's type is that of its last non-empty statement, or Undefined when there
            // is none.
            return statements.Length == 0 ? new ExpressionTypeCheckResult(CalvaVelType.Undefined) : statements.Last();
        }

        public override ExpressionTypeCheckResult VisitScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context)
        {
            return StatementLogic(context);
        }

        public override ExpressionTypeCheckResult VisitNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context)
        {
            var text = context.GetText();
            // The parsed value is discarded; the call only confirms that the literal text is a
            // valid number.
            var success = TokenUtilities.TryParseNumberLiteral(text, out var _);

            if (!success)
            {
                throw new TypeCheckException(string.Format(TypeCheckException.NotAValidTypeFormat, text, TypeCheckException.NumberFillIn), context);
            }

            var result = new ExpressionTypeCheckResult(CalvaVelType.Number);
            context.SetTypes(result.Types);
            return result;
        }

        public override ExpressionTypeCheckResult VisitStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context)
        {
            var result = new ExpressionTypeCheckResult(CalvaVelType.String);
            context.SetTypes(result.Types);
            return result;
        }

        public override ExpressionTypeCheckResult VisitBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context)
        {
            var result = new ExpressionTypeCheckResult(CalvaVelType.Boolean);
            context.SetTypes(result.Types);
            return result;
        }

        public override ExpressionTypeCheckResult VisitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context)
        {
            var result = Visit(context.expression());
            context.SetTypes(result.Types);
            return result;
        }

        public override ExpressionTypeCheckResult VisitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context)
        {
            // The operator text is upper-cased before TokenUtilities classifies it, so the check
            // does not depend on how the operator is cased in the source.
            var unaryOpText = context.GetChild(0).GetText().ToUpper();
            var expressionContext = context.expression();
            var expressionText = expressionContext.GetText();
            // The operand is visited before the operator is checked, so errors inside the operand
            // surface first and its node already has its types set.
            var expressionTypeCheckResult = Visit(expressionContext);
            ExpressionTypeCheckResult result;

            if (TokenUtilities.IsUnaryNumberOperator(unaryOpText))
            {
                // An operand typed {Number, String} passes, and the result is narrowed to Number
                // alone; unlike the binary paths, the operand's own node is not narrowed here.
                if (expressionTypeCheckResult.Contains(CalvaVelType.Number))
                {
                    result = new ExpressionTypeCheckResult(CalvaVelType.Number);
                }
                else
                {
                    throw new TypeCheckException(string.Format(TypeCheckException.InvalidOperandFormat, unaryOpText, expressionText, TypeCheckException.NumberFillIn), context);
                }
            }
            else if (TokenUtilities.IsUnaryBooleanOperator(unaryOpText))
            {
                if (expressionTypeCheckResult.Contains(CalvaVelType.Boolean))
                {
                    result = new ExpressionTypeCheckResult(CalvaVelType.Boolean);
                }
                else
                {
                    throw new TypeCheckException(string.Format(TypeCheckException.InvalidOperandFormat, unaryOpText, expressionText, TypeCheckException.BooleanFillIn), context);
                }
            }
            else
            {
                // An operator in neither category raises a plain ArgumentException, not a
                // TypeCheckException.
                throw new ArgumentException();
            }

            context.SetTypes(result.Types);
            return result;
        }

        /// <summary>
        /// All seven precedence levels share BinaryOpLogic and differ only in how the operator text
        /// is fetched; the fourth and second levels take child 1, the token between the two
        /// operands.
        /// </summary>
        public override ExpressionTypeCheckResult VisitSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.SixthLevelBinaryOperator().GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.FifthLevelBinaryOperator().GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.GetChild(1).GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.ThirdLevelBinaryOperator().GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.GetChild(1).GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.FirstLevelBinaryOperator().GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context.ZeroLevelBinaryOperator().GetText(), context.expression(), context);
        }

        public override ExpressionTypeCheckResult VisitIdentifier([NotNull] CalvaVelParser.IdentifierContext context)
        {
            try
            {
                var symbol = context.Symbol().GetText();

                IVariableDeclaration variableDeclaration;
                // For a split of [item, 2, 1] with expanded variables off, "item" is looked up and
                // must be a loop variable, and [2, 1] is checked against its MaxDotNotation.
                var split = TokenUtilities.SplitSymbol(symbol);
                if (!_enableExpandedVariables && split.Length > 1)
                {
                    variableDeclaration = _symbolTable.TypeCheckVariableSymbol(split[0]);
                    var loopVariableDeclaration = variableDeclaration as LoopVariableDeclaration;
                    if (loopVariableDeclaration != null)
                    {
                        // process out any index variables
                        var variableIndexes = new List<int>();
                        foreach (var token in split.Skip(1))
                        {
                            // Any part that does not parse as an int, including a number too large
                            // for int, is reported with the too-large loop index message.
                            if (int.TryParse(token, out var variableIndex))
                            {
                                variableIndexes.Add(variableIndex);
                            }
                            else
                            {
                                throw new TypeCheckException(TypeCheckException.LoopIndexTooLargeMessage, context);
                            }
                        }

                        CheckVariableIndexes(variableIndexes, loopVariableDeclaration, context);
                    }
                    else
                    {
                        // Indexing is only allowed on loop variables; any other declaration with
                        // extra parts is rejected.
                        throw new TypeCheckException(TypeCheckException.IndexNonLoopVariableMessage, context);
                    }
                }
                else
                {
                    // With expanded variables on, or with no extra parts, the whole symbol text is
                    // the lookup key.
                    variableDeclaration = _symbolTable.TypeCheckVariableSymbol(symbol);
                }

                // The declaration's full type set is stored here; an enclosing binary operator may
                // later narrow it through SetBinaryChildTypesOrThrow.
                context.SetTypes(variableDeclaration.Types);
                return new ExpressionTypeCheckResult(variableDeclaration.Types);
            }
            catch (TypeCheckException e)
            {
                // The message is kept, but the exception is rebuilt against this identifier node,
                // so symbol-table errors and index errors all point at the identifier.
                throw new TypeCheckException(e.Message, context);
            }
        }

        public override ExpressionTypeCheckResult VisitFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context)
        {
            var symbol = context.Symbol().GetText();
            // Arguments are visited left to right outside the try, so argument errors keep their
            // own nodes and each argument node has its types before the call is resolved.
            var parameterExpressionTypeCheckResults = context.expression().Select(Visit).ToArray();
            ExpressionTypeCheckResult result;

            try
            {
                // The symbol table decides both whether the call is valid for these argument types
                // and what type the call returns.
                result = _symbolTable.TypeCheckFunctionSymbol(symbol, parameterExpressionTypeCheckResults);
            }
            catch (TypeCheckException e)
            {
                throw new TypeCheckException(e.Message, context);
            }

            context.SetTypes(result.Types);
            return result;
        }

        public override ExpressionTypeCheckResult VisitTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context)
        {
            var expressions = context.expression();
            var ifExpressionContext = expressions[0];
            var trueExpressionContext = expressions[1];
            // Every operand, including the false arm, is visited before the condition is checked.
            var typeCheckResults = expressions.Select(Visit).ToArray();
            var ifExpressionResult = typeCheckResults[0];
            var trueExpressionResult = typeCheckResults[1];

            // Only membership matters: a condition typed {Boolean, String} is accepted.
            if (!ifExpressionResult.Contains(CalvaVelType.Boolean))
            {
                throw new TypeCheckException(string.Format(TypeCheckException.NotATypeFormat, ifExpressionContext.GetText(), TypeCheckException.BooleanFillIn, TypeCheckException.TernaryFillIn), context);
            }

            // The two-expression form has no false arm, and its result is the true arm's result
            // unchanged.
            if (expressions.Length == 3)
            {
                var falseExpressionContext = expressions[2];
                var falseExpressionResult = typeCheckResults[2];
                // For example, a true arm of {Number, String} and a false arm of {String} give
                // {String}, while {Number} against {Boolean} has no overlap and throws.
                var sharedTypes = GetSharedTypes(trueExpressionResult, falseExpressionResult);

                if (sharedTypes.Count == 0)
                {
                    throw new TypeCheckException(string.Format(TypeCheckException.NotMatchingBranchesFormat, trueExpressionContext.GetText(), falseExpressionContext.GetText(), TypeCheckException.TernaryFillIn), context);
                }

                context.SetTypes(sharedTypes);
                return new ExpressionTypeCheckResult(sharedTypes);
            }

            context.SetTypes(trueExpressionResult.Types);
            return trueExpressionResult;
        }

        public override ExpressionTypeCheckResult VisitUnverifiedBlock([NotNull] CalvaVelParser.UnverifiedBlockContext context)
        {
            // The block's content is not visited; the block is typed Unverified.
            return new ExpressionTypeCheckResult(CalvaVelType.Unverified);
        }

        public override ExpressionTypeCheckResult VisitHtmlBlock([NotNull] CalvaVelParser.HtmlBlockContext context)
        {
            // Embedded scripts are visited only for their errors and the types stored on their
            // nodes; the HTML block itself yields Undefined.
            foreach (var scriptContext in context.script())
            {
                Visit(scriptContext);
            }

            return new ExpressionTypeCheckResult(CalvaVelType.Undefined);
        }

        public override ExpressionTypeCheckResult VisitBranch([NotNull] CalvaVelParser.BranchContext context)
        {
            // A copy of the if-arm's set is narrowed by intersecting it with each later arm in
            // turn.
            var result = new HashSet<CalvaVelType>(Visit(context.ifBranch()).Types);

            foreach (var elseIfBranchContext in context.elseIfBranch())
            {
                result.IntersectWith(Visit(elseIfBranchContext).Types);
            }

            var elseBranchContext = context.elseBranch();

            if (elseBranchContext != null)
            {
                result.IntersectWith(Visit(elseBranchContext).Types);
            }
            else
            {
                // Without an else the result is Undefined, although the if and else-if arms have
                // already been visited and checked.
                return new ExpressionTypeCheckResult(CalvaVelType.Undefined);
            }

            // For example, {Number, String} ∩ {Number} ∩ {Number, Boolean} gives {Number}; an
            // empty intersection gives Undefined rather than an error, unlike the ternary.
            return result.Count > 0 ? new ExpressionTypeCheckResult(result) : new ExpressionTypeCheckResult(CalvaVelType.Undefined);
        }

        public override ExpressionTypeCheckResult VisitIfBranch([NotNull] CalvaVelParser.IfBranchContext context)
        {
            return ConditionalBranchLogic(context.block(), context.expression(), context, TypeCheckException.IfBranchFillIn);
        }

        public override ExpressionTypeCheckResult VisitElseIfBranch([NotNull] CalvaVelParser.ElseIfBranchContext context)
        {
            return ConditionalBranchLogic(context.block(), context.expression(), context, TypeCheckException.ElseIfBranchFillIn);
        }

        public override ExpressionTypeCheckResult VisitElseBranch([NotNull] CalvaVelParser.ElseBranchContext context)
        {
            var blockContext = context.block();
            return Visit(blockContext);
        }

        public override ExpressionTypeCheckResult VisitBlock([NotNull] CalvaVelParser.BlockContext context)
        {
            var statementContexts = context.blockStatement();

            // Every statement but the last is visited only for checking; a block with no
            // statements makes Last throw, so at least one statement is required.
            foreach (var statementContext in statementContexts.Take(statementContexts.Length - 1))
            {
                Visit(statementContext);
            }

            return Visit(statementContexts.Last());
        }

        public override ExpressionTypeCheckResult VisitBlockStatement([NotNull] CalvaVelParser.BlockStatementContext context)
        {
            return StatementLogic(context);
        }

        /// <summary>
        /// The loop depth is the number of MaxDotNotation entries. A reference passes if it uses
        /// exactly that many indexes, or fewer when the variable may be a List, and no index
        /// exceeds its entry. With MaxDotNotation [3, 1], the indexes [2, 1] pass and [4, 1] fails
        /// as out of bounds. Three indexes on a depth-two variable that is not a List hit the
        /// incorrect-indexers error.
        /// </summary>
        private static void CheckVariableIndexes(List<int> variableIndexes, LoopVariableDeclaration loopVariableDeclaration, IParseTree context)
        {
            var loopDepth = loopVariableDeclaration.MaxDotNotation.Count;

            if (loopDepth == variableIndexes.Count ||
                loopDepth >= variableIndexes.Count && loopVariableDeclaration.Types.Contains(CalvaVelType.List))
            {
                for (int i = 0; i < variableIndexes.Count; i++)
                {
                    if (variableIndexes[i] > loopVariableDeclaration.MaxDotNotation[i])
                    {
                        throw new TypeCheckException(string.Format(TypeCheckException.LoopOutOfBoundsFormat, variableIndexes[i], loopVariableDeclaration.MaxDotNotation[i]), context);
                    }
                }

                return;
            }

            // The example reference is the variable name followed by LoopIndexFillIn repeated
            // loopDepth times, each part joined by a dot.
            var indexFormat = string.Join(".", Enumerable.Repeat(TypeCheckException.LoopIndexFillIn, loopDepth));
            var exampleReference = loopVariableDeclaration.Name + "." + indexFormat;
            throw new TypeCheckException(string.Format(TypeCheckException.IncorrectLoopIndexersFormat, loopVariableDeclaration.Name, loopDepth, variableIndexes.Count, context.GetText(), exampleReference), context);
        }

        private ExpressionTypeCheckResult BinaryOpLogic(string binaryOpText, CalvaVelParser.ExpressionContext[] expressions, CalvaVelParser.ExpressionContext context)
        {
            // Categories are tried in the order number, string, boolean, and the first match wins;
            // any other operator is treated as a comparison.
            if (TokenUtilities.IsBinaryNumberOperator(binaryOpText))
            {
                return BinaryOperandsLogic(binaryOpText, expressions, CalvaVelType.Number, context);
            }

            if (TokenUtilities.IsBinaryStringOperator(binaryOpText))
            {
                return BinaryOperandsLogic(binaryOpText, expressions, CalvaVelType.String, context);
            }

            if (TokenUtilities.IsBinaryBooleanOperator(binaryOpText))
            {
                return BinaryOperandsLogic(binaryOpText, expressions, CalvaVelType.Boolean, context);
            }

            // comparison operator, supports all types
            var type0 = Visit(expressions[0]);
            var type1 = Visit(expressions[1]);
            // The operands must share at least one type. For example, {Number, String} compared
            // with {String} leaves {String}.
            var sharedTypes = new HashSet<CalvaVelType>();
            sharedTypes.UnionWith(type0.Types);
            sharedTypes.IntersectWith(type1.Types);

            if (sharedTypes.Count == 0)
            {
                var expressionText0 = expressions[0].GetText();
                var expressionText1 = expressions[1].GetText();
                string errorText;

                // The message is chosen by which side, if any, has exactly one type, so that
                // single type can be named in it.
                if (type0.Types.Count == 1 && type1.Types.Count == 1)
                {
                    var typeDescription0 = type0.Types.Single().GetDescription();
                    var typeDescription1 = type1.Types.Single().GetDescription();

                    errorText = string.Format(TypeCheckException.NotMatchingOperandsBothSingleFormat, binaryOpText, typeDescription0, typeDescription1);
                }
                else if (type0.Types.Count == 1)
                {
                    var typeDescription0 = type0.Types.Single().GetDescription();

                    errorText = string.Format(TypeCheckException.NotMatchingOperandsLeftSingleFormat, binaryOpText, expressionText0, expressionText1, typeDescription0);
                }
                else if (type1.Types.Count == 1)
                {
                    var typeDescription1 = type1.Types.Single().GetDescription();

                    errorText = string.Format(TypeCheckException.NotMatchingOperandsRightSingleFormat, binaryOpText, expressionText0, expressionText1, typeDescription1);
                }
                else
                {
                    errorText = string.Format(TypeCheckException.NotMatchingOperandsNeitherSingleFormat, binaryOpText);
                }

                throw new TypeCheckException(errorText, context);
            }

            // Both operands are narrowed to the shared types, while the comparison itself is
            // always Boolean.
            SetBinaryChildTypesOrThrow(expressions, context, sharedTypes);
            var result = new ExpressionTypeCheckResult(CalvaVelType.Boolean);
            context.SetTypes(result.Types);
            return result;
        }

        /// <summary>
        /// The result is a new set, so neither input's Types set is changed.
        /// </summary>
        private static ISet<CalvaVelType> GetSharedTypes(ExpressionTypeCheckResult type1, ExpressionTypeCheckResult type2)
        {
            var intersectedTypes = new HashSet<CalvaVelType>(type1.Types);
            intersectedTypes.IntersectWith(type2.Types);

            return intersectedTypes;
        }

        /// <summary>
        /// Each child's ValueType is read back after its types are set, and the check fails if
        /// either child comes out Invalid under the narrowed set. This serves both comparisons and
        /// the typed operators.
        /// </summary>
        private static void SetBinaryChildTypesOrThrow(CalvaVelParser.ExpressionContext[] expressions, CalvaVelParser.ExpressionContext context, ISet<CalvaVelType> intersectedTypes)
        {
            expressions[0].SetTypes(intersectedTypes);
            expressions[1].SetTypes(intersectedTypes);

            if (expressions[0].ValueType == CalvaVelType.Invalid ||
                expressions[1].ValueType == CalvaVelType.Invalid)
            {
                throw new TypeCheckException(TypeCheckException.InvalidComparisonTypeMessage, context);
            }
        }

        private ExpressionTypeCheckResult BinaryOperandsLogic(string binaryOpText, CalvaVelParser.ExpressionContext[] expressions,
            CalvaVelType opType, CalvaVelParser.ExpressionContext context)
        {
            // Both operands are visited before either is checked, so both nodes get their types
            // even when the check fails.
            var op1TypeCheckResult = Visit(expressions[0]);
            var op2TypeCheckResult = Visit(expressions[1]);
            var expression0Text = expressions[0].GetText();
            var expression1Text = expressions[1].GetText();
            var description = opType.GetDescription();

            var op1ContainsType = op1TypeCheckResult.Contains(opType);
            var op2ContainsType = op2TypeCheckResult.Contains(opType);

            // The message names both operands, or only the failing one. With opType Number, a left
            // {String} and a right {Number, String} report only the left operand.
            if (!op1ContainsType && !op2ContainsType)
            {
                throw new TypeCheckException(string.Format(TypeCheckException.InvalidOperandsFormat, binaryOpText, expression0Text, expression1Text, description), context);
            }

            if (!op1ContainsType)
            {
                throw new TypeCheckException(string.Format(TypeCheckException.InvalidOperandFormat, binaryOpText, expression0Text, description), context);
            }

            if (!op2ContainsType)
            {
                throw new TypeCheckException(string.Format(TypeCheckException.InvalidOperandFormat, binaryOpText, expression1Text, description), context);
            }

            var result = new ExpressionTypeCheckResult(opType);
            // The parent node is typed before its children are narrowed to the single operator
            // type, so a {Number, String} operand node ends up as {Number}.
            context.SetTypes(result.Types);
            SetBinaryChildTypesOrThrow(expressions, context, result.Types);
            return result;
        }

        private ExpressionTypeCheckResult StatementLogic(IParseTree context)
        {
            // A statement's type is that of its first child; a statement with no children is
            // Undefined.
            return context.ChildCount > 0 ? Visit(context.GetChild(0)) : new ExpressionTypeCheckResult(CalvaVelType.Undefined);
        }

        private ExpressionTypeCheckResult ConditionalBranchLogic(CalvaVelParser.BlockContext blockContext, CalvaVelParser.ExpressionContext expressionContext, IParseTree context, string parentName)
        {
            // The block is visited only after the condition is shown to include Boolean, and the
            // arm's result is the block's result.
            if (!Visit(expressionContext).Types.Contains(CalvaVelType.Boolean))
            {
                throw new TypeCheckException(string.Format(TypeCheckException.NotATypeFormat, expressionContext.GetText(), TypeCheckException.BooleanFillIn, parentName), context);
            }

            return Visit(blockContext);
        }
    }
}
