using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace CalvaVel.Tools.Parser {
/// <summary>
/// This class provides an empty implementation of <see cref="ICalvaVelParserListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.4")]
[System.CLSCompliant(false)]
public class CalvaVelParserBaseListener : ICalvaVelParserListener
{
    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.stringLiteral"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.stringLiteral"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.UnaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.UnaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.TernaryExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.TernaryExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.FunctionCallExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.FunctionCallExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.SixthLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.SixthLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.FifthLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.FifthLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.FirstLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.FirstLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.numberLiteral"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.numberLiteral"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.SecondLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.SecondLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.ParenthesesExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.ParenthesesExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.FourthLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.FourthLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.ZeroLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.ZeroLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.identifier"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIdentifier([NotNull] CalvaVelParser.IdentifierContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.identifier"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIdentifier([NotNull] CalvaVelParser.IdentifierContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.booleanLiteral"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.booleanLiteral"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.ThirdLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.ThirdLevelBinaryOpExpression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.main"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterMain([NotNull] CalvaVelParser.MainContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.main"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitMain([NotNull] CalvaVelParser.MainContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.script"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterScript([NotNull] CalvaVelParser.ScriptContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.script"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitScript([NotNull] CalvaVelParser.ScriptContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.endOfLine"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterEndOfLine([NotNull] CalvaVelParser.EndOfLineContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.endOfLine"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitEndOfLine([NotNull] CalvaVelParser.EndOfLineContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.scriptStatement"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.scriptStatement"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterExpression([NotNull] CalvaVelParser.ExpressionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.expression"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitExpression([NotNull] CalvaVelParser.ExpressionContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.unverifiedBlock"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterUnverifiedBlock([NotNull] CalvaVelParser.UnverifiedBlockContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.unverifiedBlock"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitUnverifiedBlock([NotNull] CalvaVelParser.UnverifiedBlockContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.perlText"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterPerlText([NotNull] CalvaVelParser.PerlTextContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.perlText"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitPerlText([NotNull] CalvaVelParser.PerlTextContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.htmlBlock"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterHtmlBlock([NotNull] CalvaVelParser.HtmlBlockContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.htmlBlock"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitHtmlBlock([NotNull] CalvaVelParser.HtmlBlockContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.htmlText"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterHtmlText([NotNull] CalvaVelParser.HtmlTextContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.htmlText"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitHtmlText([NotNull] CalvaVelParser.HtmlTextContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.branch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterBranch([NotNull] CalvaVelParser.BranchContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.branch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitBranch([NotNull] CalvaVelParser.BranchContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.ifBranch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterIfBranch([NotNull] CalvaVelParser.IfBranchContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.ifBranch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitIfBranch([NotNull] CalvaVelParser.IfBranchContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.elseIfBranch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterElseIfBranch([NotNull] CalvaVelParser.ElseIfBranchContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.elseIfBranch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitElseIfBranch([NotNull] CalvaVelParser.ElseIfBranchContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.elseBranch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterElseBranch([NotNull] CalvaVelParser.ElseBranchContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.elseBranch"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitElseBranch([NotNull] CalvaVelParser.ElseBranchContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.block"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterBlock([NotNull] CalvaVelParser.BlockContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.block"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitBlock([NotNull] CalvaVelParser.BlockContext context) { }

    /// <summary>
    /// Enter a parse tree produced by <see cref="CalvaVelParser.blockStatement"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterBlockStatement([NotNull] CalvaVelParser.BlockStatementContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="CalvaVelParser.blockStatement"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitBlockStatement([NotNull] CalvaVelParser.BlockStatementContext context) { }

    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace CalvaVel.Tools.Parser
