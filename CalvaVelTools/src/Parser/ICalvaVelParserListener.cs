using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace CalvaVel.Tools.Parser {
/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="CalvaVelParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.4")]
[System.CLSCompliant(false)]
public interface ICalvaVelParserListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.stringLiteral"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.stringLiteral"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>UnaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>UnaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>TernaryExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>TernaryExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>FunctionCallExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>FunctionCallExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>SixthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>SixthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>FifthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>FifthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>FirstLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>FirstLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.numberLiteral"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.numberLiteral"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>SecondLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>SecondLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>ParenthesesExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>ParenthesesExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>FourthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>FourthLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>ZeroLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>ZeroLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier([NotNull] CalvaVelParser.IdentifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier([NotNull] CalvaVelParser.IdentifierContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.booleanLiteral"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.booleanLiteral"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context);

	/// <summary>
	/// Enter a parse tree produced by the <c>ThirdLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>ThirdLevelBinaryOpExpression</c>
	/// labeled alternative in <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.main"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMain([NotNull] CalvaVelParser.MainContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.main"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMain([NotNull] CalvaVelParser.MainContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.script"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterScript([NotNull] CalvaVelParser.ScriptContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.script"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitScript([NotNull] CalvaVelParser.ScriptContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.endOfLine"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEndOfLine([NotNull] CalvaVelParser.EndOfLineContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.endOfLine"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEndOfLine([NotNull] CalvaVelParser.EndOfLineContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.scriptStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.scriptStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpression([NotNull] CalvaVelParser.ExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpression([NotNull] CalvaVelParser.ExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.unverifiedBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnverifiedBlock([NotNull] CalvaVelParser.UnverifiedBlockContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.unverifiedBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnverifiedBlock([NotNull] CalvaVelParser.UnverifiedBlockContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.perlText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPerlText([NotNull] CalvaVelParser.PerlTextContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.perlText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPerlText([NotNull] CalvaVelParser.PerlTextContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.htmlBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterHtmlBlock([NotNull] CalvaVelParser.HtmlBlockContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.htmlBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitHtmlBlock([NotNull] CalvaVelParser.HtmlBlockContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.htmlText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterHtmlText([NotNull] CalvaVelParser.HtmlTextContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.htmlText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitHtmlText([NotNull] CalvaVelParser.HtmlTextContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.branch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBranch([NotNull] CalvaVelParser.BranchContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.branch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBranch([NotNull] CalvaVelParser.BranchContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.ifBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIfBranch([NotNull] CalvaVelParser.IfBranchContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.ifBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIfBranch([NotNull] CalvaVelParser.IfBranchContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.elseIfBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterElseIfBranch([NotNull] CalvaVelParser.ElseIfBranchContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.elseIfBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitElseIfBranch([NotNull] CalvaVelParser.ElseIfBranchContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.elseBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterElseBranch([NotNull] CalvaVelParser.ElseBranchContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.elseBranch"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitElseBranch([NotNull] CalvaVelParser.ElseBranchContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.block"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBlock([NotNull] CalvaVelParser.BlockContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.block"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBlock([NotNull] CalvaVelParser.BlockContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="CalvaVelParser.blockStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBlockStatement([NotNull] CalvaVelParser.BlockStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="CalvaVelParser.blockStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBlockStatement([NotNull] CalvaVelParser.BlockStatementContext context);
}
} // namespace CalvaVel.Tools.Parser
