using System;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace CalvaVel.Tools.Parser {
/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="CalvaVelParser"/>.
/// </summary>
/// <typeparam name="Result">The return type of the visit operation.</typeparam>
[GeneratedCode("ANTLR", "4.6.4")]
[System.CLSCompliant(false)]
public interface ICalvaVelParserVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by the <c>stringLiteral</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>unaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>ternaryExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>functionCallExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>sixthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>fifthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>firstLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>numberLiteral</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>secondLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>parenthesesExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>fourthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>zeroLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>identifier</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifier([NotNull] CalvaVelParser.IdentifierContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>booleanLiteral</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context);

	/// <summary>
	/// Visit a parse tree produced by the <c>thirdLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.main"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMain([NotNull] CalvaVelParser.MainContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.script"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitScript([NotNull] CalvaVelParser.ScriptContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.endOfLine"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEndOfLine([NotNull] CalvaVelParser.EndOfLineContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.scriptStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression([NotNull] CalvaVelParser.ExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.unverifiedBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUnverifiedBlock([NotNull] CalvaVelParser.UnverifiedBlockContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.perlText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPerlText([NotNull] CalvaVelParser.PerlTextContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.htmlBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitHtmlBlock([NotNull] CalvaVelParser.HtmlBlockContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.htmlText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitHtmlText([NotNull] CalvaVelParser.HtmlTextContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.branch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBranch([NotNull] CalvaVelParser.BranchContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.ifBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIfBranch([NotNull] CalvaVelParser.IfBranchContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.elseIfBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElseIfBranch([NotNull] CalvaVelParser.ElseIfBranchContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.elseBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElseBranch([NotNull] CalvaVelParser.ElseBranchContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.block"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBlock([NotNull] CalvaVelParser.BlockContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="CalvaVelParser.blockStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBlockStatement([NotNull] CalvaVelParser.BlockStatementContext context);
}
} // namespace CalvaVel.Tools.Parser
