using System;
using System.Collections.Generic;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System.Linq;
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Parser {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.4")]
[System.CLSCompliant(false)]
public class CalvaVelParser : Antlr4.Runtime.Parser {
	public class ExpressionContext : ParserRuleContext {
		public ISet<CalvaVelType> AllTypes
		{
		    get;
		    protected set;
		}

		public CalvaVelType ValueType
		{
		    get;
		    protected set;
		}

		protected void SetValueType(ISet<CalvaVelType> types)
		{
		    if (types.Contains(CalvaVelType.Boolean))
		    {
		        ValueType = CalvaVelType.Boolean;
		        return;
		    }
		    if (types.Contains(CalvaVelType.Number))
		    {
		        ValueType = CalvaVelType.Number;
		        return;
		    }
		    if (types.Contains(CalvaVelType.String))
		    {
		        ValueType = CalvaVelType.String;
		        return;
		    }
		    ValueType = CalvaVelType.Invalid;
		}

		public void SetTypes(ISet<CalvaVelType> types)
		{
		    SetValueType(types);
		    AllTypes = types;
		}
		public ExpressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_expression; } }

		public ExpressionContext() { }

		public virtual void CopyFrom(ExpressionContext context) {
			base.CopyFrom(context);
		}
	}
	public class MainContext : ParserRuleContext {
		public ITerminalNode Eof() { return GetToken(CalvaVelParser.Eof, 0); }
		public ScriptContext script() {
			return GetRuleContext<ScriptContext>(0);
		}
		public ITerminalNode Comment() { return GetToken(CalvaVelParser.Comment, 0); }
		public MainContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_main; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterMain(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitMain(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMain(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ScriptContext : ParserRuleContext {
		public ScriptStatementContext[] scriptStatement() {
			return GetRuleContexts<ScriptStatementContext>();
		}
		public ScriptStatementContext scriptStatement(int i) {
			return GetRuleContext<ScriptStatementContext>(i);
		}
		public EndOfLineContext[] endOfLine() {
			return GetRuleContexts<EndOfLineContext>();
		}
		public EndOfLineContext endOfLine(int i) {
			return GetRuleContext<EndOfLineContext>(i);
		}
		public ScriptContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_script; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterScript(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitScript(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitScript(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class EndOfLineContext : ParserRuleContext {
		public ITerminalNode NewLine() { return GetToken(CalvaVelParser.NewLine, 0); }
		public ITerminalNode Comment() { return GetToken(CalvaVelParser.Comment, 0); }
		public EndOfLineContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_endOfLine; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterEndOfLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitEndOfLine(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitEndOfLine(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ScriptStatementContext : ParserRuleContext {
		public UnverifiedBlockContext unverifiedBlock() {
			return GetRuleContext<UnverifiedBlockContext>(0);
		}
		public BranchContext branch() {
			return GetRuleContext<BranchContext>(0);
		}
		public HtmlBlockContext htmlBlock() {
			return GetRuleContext<HtmlBlockContext>(0);
		}
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public ScriptStatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_scriptStatement; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterScriptStatement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitScriptStatement(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitScriptStatement(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class StringLiteralContext : ExpressionContext {
		public ITerminalNode StringToken() { return GetToken(CalvaVelParser.StringToken, 0); }
		public StringLiteralContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterStringLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitStringLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStringLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class UnaryOpExpressionContext : ExpressionContext {
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public ITerminalNode UnaryOperator() { return GetToken(CalvaVelParser.UnaryOperator, 0); }
		public ITerminalNode Minus() { return GetToken(CalvaVelParser.Minus, 0); }
		public ITerminalNode Plus() { return GetToken(CalvaVelParser.Plus, 0); }
		public UnaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterUnaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitUnaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class TernaryExpressionContext : ExpressionContext {
		public ITerminalNode If() { return GetToken(CalvaVelParser.If, 0); }
		public ITerminalNode LParen() { return GetToken(CalvaVelParser.LParen, 0); }
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode[] ListSeparator() { return GetTokens(CalvaVelParser.ListSeparator); }
		public ITerminalNode ListSeparator(int i) {
			return GetToken(CalvaVelParser.ListSeparator, i);
		}
		public ITerminalNode RParen() { return GetToken(CalvaVelParser.RParen, 0); }
		public TernaryExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterTernaryExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitTernaryExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitTernaryExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FunctionCallExpressionContext : ExpressionContext {
		public ITerminalNode Symbol() { return GetToken(CalvaVelParser.Symbol, 0); }
		public ITerminalNode LParen() { return GetToken(CalvaVelParser.LParen, 0); }
		public ITerminalNode RParen() { return GetToken(CalvaVelParser.RParen, 0); }
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode[] ListSeparator() { return GetTokens(CalvaVelParser.ListSeparator); }
		public ITerminalNode ListSeparator(int i) {
			return GetToken(CalvaVelParser.ListSeparator, i);
		}
		public FunctionCallExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterFunctionCallExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitFunctionCallExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFunctionCallExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class SixthLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode SixthLevelBinaryOperator() { return GetToken(CalvaVelParser.SixthLevelBinaryOperator, 0); }
		public SixthLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterSixthLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitSixthLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSixthLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FifthLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode FifthLevelBinaryOperator() { return GetToken(CalvaVelParser.FifthLevelBinaryOperator, 0); }
		public FifthLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterFifthLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitFifthLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFifthLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FirstLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode FirstLevelBinaryOperator() { return GetToken(CalvaVelParser.FirstLevelBinaryOperator, 0); }
		public FirstLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterFirstLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitFirstLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFirstLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class NumberLiteralContext : ExpressionContext {
		public ITerminalNode NumberToken() { return GetToken(CalvaVelParser.NumberToken, 0); }
		public NumberLiteralContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterNumberLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitNumberLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNumberLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class SecondLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode SecondLevelBinaryOperator() { return GetToken(CalvaVelParser.SecondLevelBinaryOperator, 0); }
		public ITerminalNode Eq() { return GetToken(CalvaVelParser.Eq, 0); }
		public SecondLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterSecondLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitSecondLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSecondLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ParenthesesExpressionContext : ExpressionContext {
		public ITerminalNode LParen() { return GetToken(CalvaVelParser.LParen, 0); }
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public ITerminalNode RParen() { return GetToken(CalvaVelParser.RParen, 0); }
		public ParenthesesExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterParenthesesExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitParenthesesExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitParenthesesExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FourthLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode FourthLevelBinaryOperator() { return GetToken(CalvaVelParser.FourthLevelBinaryOperator, 0); }
		public ITerminalNode Minus() { return GetToken(CalvaVelParser.Minus, 0); }
		public ITerminalNode Plus() { return GetToken(CalvaVelParser.Plus, 0); }
		public FourthLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterFourthLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitFourthLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFourthLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ZeroLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode ZeroLevelBinaryOperator() { return GetToken(CalvaVelParser.ZeroLevelBinaryOperator, 0); }
		public ZeroLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterZeroLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitZeroLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitZeroLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class IdentifierContext : ExpressionContext {
		public ITerminalNode Symbol() { return GetToken(CalvaVelParser.Symbol, 0); }
		public IdentifierContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterIdentifier(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitIdentifier(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIdentifier(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class BooleanLiteralContext : ExpressionContext {
		public ITerminalNode BooleanToken() { return GetToken(CalvaVelParser.BooleanToken, 0); }
		public BooleanLiteralContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterBooleanLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitBooleanLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBooleanLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ThirdLevelBinaryOpExpressionContext : ExpressionContext {
		public ExpressionContext[] expression() {
			return GetRuleContexts<ExpressionContext>();
		}
		public ExpressionContext expression(int i) {
			return GetRuleContext<ExpressionContext>(i);
		}
		public ITerminalNode ThirdLevelBinaryOperator() { return GetToken(CalvaVelParser.ThirdLevelBinaryOperator, 0); }
		public ThirdLevelBinaryOpExpressionContext(ExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterThirdLevelBinaryOpExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitThirdLevelBinaryOpExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitThirdLevelBinaryOpExpression(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class UnverifiedBlockContext : ParserRuleContext {
		public ITerminalNode BeginUnverifiedPerl() { return GetToken(CalvaVelParser.BeginUnverifiedPerl, 0); }
		public PerlTextContext perlText() {
			return GetRuleContext<PerlTextContext>(0);
		}
		public ITerminalNode EndUnverifiedPerl() { return GetToken(CalvaVelParser.EndUnverifiedPerl, 0); }
		public UnverifiedBlockContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_unverifiedBlock; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterUnverifiedBlock(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitUnverifiedBlock(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnverifiedBlock(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class PerlTextContext : ParserRuleContext {
		public ITerminalNode[] PerlWhitespace() { return GetTokens(CalvaVelParser.PerlWhitespace); }
		public ITerminalNode PerlWhitespace(int i) {
			return GetToken(CalvaVelParser.PerlWhitespace, i);
		}
		public ITerminalNode[] PerlContent() { return GetTokens(CalvaVelParser.PerlContent); }
		public ITerminalNode PerlContent(int i) {
			return GetToken(CalvaVelParser.PerlContent, i);
		}
		public PerlTextContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_perlText; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterPerlText(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitPerlText(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPerlText(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class HtmlBlockContext : ParserRuleContext {
		public ITerminalNode BeginHtml() { return GetToken(CalvaVelParser.BeginHtml, 0); }
		public ITerminalNode EndHtml() { return GetToken(CalvaVelParser.EndHtml, 0); }
		public ITerminalNode[] HtmlWhitespace() { return GetTokens(CalvaVelParser.HtmlWhitespace); }
		public ITerminalNode HtmlWhitespace(int i) {
			return GetToken(CalvaVelParser.HtmlWhitespace, i);
		}
		public HtmlTextContext[] htmlText() {
			return GetRuleContexts<HtmlTextContext>();
		}
		public HtmlTextContext htmlText(int i) {
			return GetRuleContext<HtmlTextContext>(i);
		}
		public ITerminalNode[] BeginScript() { return GetTokens(CalvaVelParser.BeginScript); }
		public ITerminalNode BeginScript(int i) {
			return GetToken(CalvaVelParser.BeginScript, i);
		}
		public ScriptContext[] script() {
			return GetRuleContexts<ScriptContext>();
		}
		public ScriptContext script(int i) {
			return GetRuleContext<ScriptContext>(i);
		}
		public ITerminalNode[] EndScript() { return GetTokens(CalvaVelParser.EndScript); }
		public ITerminalNode EndScript(int i) {
			return GetToken(CalvaVelParser.EndScript, i);
		}
		public HtmlBlockContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_htmlBlock; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterHtmlBlock(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitHtmlBlock(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitHtmlBlock(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class HtmlTextContext : ParserRuleContext {
		public ITerminalNode[] HtmlInput() { return GetTokens(CalvaVelParser.HtmlInput); }
		public ITerminalNode HtmlInput(int i) {
			return GetToken(CalvaVelParser.HtmlInput, i);
		}
		public ITerminalNode[] HtmlWhitespace() { return GetTokens(CalvaVelParser.HtmlWhitespace); }
		public ITerminalNode HtmlWhitespace(int i) {
			return GetToken(CalvaVelParser.HtmlWhitespace, i);
		}
		public HtmlTextContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_htmlText; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterHtmlText(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitHtmlText(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitHtmlText(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class BranchContext : ParserRuleContext {
		public IfBranchContext ifBranch() {
			return GetRuleContext<IfBranchContext>(0);
		}
		public ElseIfBranchContext[] elseIfBranch() {
			return GetRuleContexts<ElseIfBranchContext>();
		}
		public ElseIfBranchContext elseIfBranch(int i) {
			return GetRuleContext<ElseIfBranchContext>(i);
		}
		public ElseBranchContext elseBranch() {
			return GetRuleContext<ElseBranchContext>(0);
		}
		public EndOfLineContext[] endOfLine() {
			return GetRuleContexts<EndOfLineContext>();
		}
		public EndOfLineContext endOfLine(int i) {
			return GetRuleContext<EndOfLineContext>(i);
		}
		public BranchContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_branch; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterBranch(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitBranch(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBranch(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class IfBranchContext : ParserRuleContext {
		public ITerminalNode If() { return GetToken(CalvaVelParser.If, 0); }
		public ITerminalNode LParen() { return GetToken(CalvaVelParser.LParen, 0); }
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public ITerminalNode RParen() { return GetToken(CalvaVelParser.RParen, 0); }
		public BlockContext block() {
			return GetRuleContext<BlockContext>(0);
		}
		public EndOfLineContext endOfLine() {
			return GetRuleContext<EndOfLineContext>(0);
		}
		public IfBranchContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_ifBranch; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterIfBranch(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitIfBranch(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIfBranch(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ElseIfBranchContext : ParserRuleContext {
		public ITerminalNode ElseIf() { return GetToken(CalvaVelParser.ElseIf, 0); }
		public ITerminalNode LParen() { return GetToken(CalvaVelParser.LParen, 0); }
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public ITerminalNode RParen() { return GetToken(CalvaVelParser.RParen, 0); }
		public BlockContext block() {
			return GetRuleContext<BlockContext>(0);
		}
		public EndOfLineContext endOfLine() {
			return GetRuleContext<EndOfLineContext>(0);
		}
		public ElseIfBranchContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_elseIfBranch; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterElseIfBranch(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitElseIfBranch(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitElseIfBranch(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ElseBranchContext : ParserRuleContext {
		public ITerminalNode Else() { return GetToken(CalvaVelParser.Else, 0); }
		public BlockContext block() {
			return GetRuleContext<BlockContext>(0);
		}
		public EndOfLineContext endOfLine() {
			return GetRuleContext<EndOfLineContext>(0);
		}
		public ElseBranchContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_elseBranch; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterElseBranch(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitElseBranch(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitElseBranch(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class BlockContext : ParserRuleContext {
		public ITerminalNode LCurlyBrace() { return GetToken(CalvaVelParser.LCurlyBrace, 0); }
		public ITerminalNode RCurlyBrace() { return GetToken(CalvaVelParser.RCurlyBrace, 0); }
		public EndOfLineContext[] endOfLine() {
			return GetRuleContexts<EndOfLineContext>();
		}
		public EndOfLineContext endOfLine(int i) {
			return GetRuleContext<EndOfLineContext>(i);
		}
		public BlockStatementContext[] blockStatement() {
			return GetRuleContexts<BlockStatementContext>();
		}
		public BlockStatementContext blockStatement(int i) {
			return GetRuleContext<BlockStatementContext>(i);
		}
		public ITerminalNode Comment() { return GetToken(CalvaVelParser.Comment, 0); }
		public BlockContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_block; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterBlock(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitBlock(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBlock(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class BlockStatementContext : ParserRuleContext {
		public UnverifiedBlockContext unverifiedBlock() {
			return GetRuleContext<UnverifiedBlockContext>(0);
		}
		public BranchContext branch() {
			return GetRuleContext<BranchContext>(0);
		}
		public HtmlBlockContext htmlBlock() {
			return GetRuleContext<HtmlBlockContext>(0);
		}
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public BlockStatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_blockStatement; } }
		public override void EnterRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.EnterBlockStatement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ICalvaVelParserListener typedListener = listener as ICalvaVelParserListener;
			if (typedListener != null) typedListener.ExitBlockStatement(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ICalvaVelParserVisitor<TResult> typedVisitor = visitor as ICalvaVelParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBlockStatement(this);
			else return visitor.VisitChildren(this);
		}
	}

	public const int
		UnaryOperator=1, Minus=2, Plus=3, Eq=4, SixthLevelBinaryOperator=5, FifthLevelBinaryOperator=6, 
		FourthLevelBinaryOperator=7, ThirdLevelBinaryOperator=8, SecondLevelBinaryOperator=9, 
		FirstLevelBinaryOperator=10, ZeroLevelBinaryOperator=11, NumberToken=12, 
		BooleanToken=13, StringToken=14, LParen=15, RParen=16, LCurlyBrace=17, 
		RCurlyBrace=18, ListSeparator=19, DecimalSeparator=20, BeginUnverifiedPerl=21, 
		BeginHtml=22, EndScript=23, If=24, ElseIf=25, Else=26, Symbol=27, Comment=28, 
		NewLine=29, Whitespace=30, ErrorCharacter=31, BeginScript=32, EndHtml=33, 
		HtmlWhitespace=34, HtmlInput=35, EndUnverifiedPerl=36, PerlWhitespace=37, 
		PerlContent=38;
	public const int
		RULE_main = 0, RULE_script = 1, RULE_endOfLine = 2, RULE_scriptStatement = 3, 
		RULE_expression = 4, RULE_unverifiedBlock = 5, RULE_perlText = 6, RULE_htmlBlock = 7, 
		RULE_htmlText = 8, RULE_branch = 9, RULE_ifBranch = 10, RULE_elseIfBranch = 11, 
		RULE_elseBranch = 12, RULE_block = 13, RULE_blockStatement = 14;
	public static readonly string[] ruleNames = {
		"main", "script", "endOfLine", "scriptStatement", "expression", "unverifiedBlock", 
		"perlText", "htmlBlock", "htmlText", "branch", "ifBranch", "elseIfBranch", 
		"elseBranch", "block", "blockStatement"
	};

	private static readonly string[] _LiteralNames = {
		null, null, "'-'", "'+'", "'='", "'^'", null, "'&'", null, null, null, 
		null, null, null, null, "'('", "')'", "'{'", "'}'", null, null, null, 
		null, "'%]'", null, null, null, null, null, null, null, null, "'[%'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "UnaryOperator", "Minus", "Plus", "Eq", "SixthLevelBinaryOperator", 
		"FifthLevelBinaryOperator", "FourthLevelBinaryOperator", "ThirdLevelBinaryOperator", 
		"SecondLevelBinaryOperator", "FirstLevelBinaryOperator", "ZeroLevelBinaryOperator", 
		"NumberToken", "BooleanToken", "StringToken", "LParen", "RParen", "LCurlyBrace", 
		"RCurlyBrace", "ListSeparator", "DecimalSeparator", "BeginUnverifiedPerl", 
		"BeginHtml", "EndScript", "If", "ElseIf", "Else", "Symbol", "Comment", 
		"NewLine", "Whitespace", "ErrorCharacter", "BeginScript", "EndHtml", "HtmlWhitespace", 
		"HtmlInput", "EndUnverifiedPerl", "PerlWhitespace", "PerlContent"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}

	[System.Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
		string[] tokenNames = new string[length];
		for (int i = 0; i < tokenNames.Length; i++) {
			tokenNames[i] = vocabulary.GetLiteralName(i);
			if (tokenNames[i] == null) {
				tokenNames[i] = vocabulary.GetSymbolicName(i);
			}

			if (tokenNames[i] == null) {
				tokenNames[i] = "<INVALID>";
			}
		}

		return tokenNames;
	}

	[System.Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames {
		get {
			return tokenNames;
		}
	}

	public override string GrammarFileName { get { return "CalvaVelParser.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public static readonly string _serializedATN = "\x3\xAF6F\x8320\x479D\xB75C\x4880\x1605\x191C\xAB37\x3(\xFC\x4\x2\t\x2" + "\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x4\x6\t\x6\x4\a\t\a\x4\b\t\b\x4\t\t" + "\t\x4\n\t\n\x4\v\t\v\x4\f\t\f\x4\r\t\r\x4\xE\t\xE\x4\xF\t\xF\x4\x10\t" + "\x10\x3\x2\x5\x2\"\n\x2\x3\x2\x5\x2%\n\x2\x3\x2\x3\x2\x3\x3\x3\x3\x3\x3" + "\x3\x3\a\x3-\n\x3\f\x3\xE\x3\x30\v\x3\x3\x4\x5\x4\x33\n\x4\x3\x4\x3\x4" + "\x3\x5\x5\x5\x38\n\x5\x3\x5\x3\x5\x3\x5\x5\x5=\n\x5\x3\x6\x3\x6\x3\x6" + "\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x5" + "\x6M\n\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\a\x6V\n\x6\f\x6\xE" + "\x6Y\v\x6\x5\x6[\n\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x5\x6\x62\n\x6\x3" + "\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6" + "\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\x3\x6\a\x6y\n\x6\f\x6" + "\xE\x6|\v\x6\x3\a\x3\a\x3\a\x3\a\x3\b\x6\b\x83\n\b\r\b\xE\b\x84\x3\b\x6" + "\b\x88\n\b\r\b\xE\b\x89\x3\b\x6\b\x8D\n\b\r\b\xE\b\x8E\x5\b\x91\n\b\x3" + "\t\x3\t\x6\t\x95\n\t\r\t\xE\t\x96\x3\t\x5\t\x9A\n\t\x3\t\x3\t\x3\t\x3" + "\t\x5\t\xA0\n\t\a\t\xA2\n\t\f\t\xE\t\xA5\v\t\x3\t\x6\t\xA8\n\t\r\t\xE" + "\t\xA9\x5\t\xAC\n\t\x3\t\x3\t\x3\n\x6\n\xB1\n\n\r\n\xE\n\xB2\x3\v\x3\v" + "\x5\v\xB7\n\v\x3\v\a\v\xBA\n\v\f\v\xE\v\xBD\v\v\x3\v\x5\v\xC0\n\v\x3\v" + "\x5\v\xC3\n\v\x3\f\x3\f\x3\f\x3\f\x3\f\x5\f\xCA\n\f\x3\f\x3\f\x3\r\x3" + "\r\x3\r\x3\r\x3\r\x5\r\xD3\n\r\x3\r\x3\r\x3\xE\x3\xE\x5\xE\xD9\n\xE\x3" + "\xE\x3\xE\x3\xF\x3\xF\x5\xF\xDF\n\xF\x3\xF\x5\xF\xE2\n\xF\x3\xF\x3\xF" + "\x3\xF\x3\xF\a\xF\xE8\n\xF\f\xF\xE\xF\xEB\v\xF\x3\xF\x5\xF\xEE\n\xF\x3" + "\xF\x3\xF\x5\xF\xF2\n\xF\x3\x10\x5\x10\xF5\n\x10\x3\x10\x3\x10\x3\x10" + "\x5\x10\xFA\n\x10\x3\x10\a\x89\x96\xA3\xA9\xB2\x2\x3\n\x11\x2\x2\x4\x2" + "\x6\x2\b\x2\n\x2\f\x2\xE\x2\x10\x2\x12\x2\x14\x2\x16\x2\x18\x2\x1A\x2" + "\x1C\x2\x1E\x2\x2\a\x3\x2\x3\x5\x4\x2\x4\x5\t\t\x4\x2\x6\x6\v\v\x3\x2" + "\'(\x3\x2$%\x121\x2!\x3\x2\x2\x2\x4(\x3\x2\x2\x2\x6\x32\x3\x2\x2\x2\b" + "<\x3\x2\x2\x2\n\x61\x3\x2\x2\x2\f}\x3\x2\x2\x2\xE\x82\x3\x2\x2\x2\x10" + "\x92\x3\x2\x2\x2\x12\xB0\x3\x2\x2\x2\x14\xB4\x3\x2\x2\x2\x16\xC4\x3\x2" + "\x2\x2\x18\xCD\x3\x2\x2\x2\x1A\xD6\x3\x2\x2\x2\x1C\xDC\x3\x2\x2\x2\x1E" + "\xF9\x3\x2\x2\x2 \"\x5\x4\x3\x2! \x3\x2\x2\x2!\"\x3\x2\x2\x2\"$\x3\x2" + "\x2\x2#%\a\x1E\x2\x2$#\x3\x2\x2\x2$%\x3\x2\x2\x2%&\x3\x2\x2\x2&\'\a\x2" + "\x2\x3\'\x3\x3\x2\x2\x2(.\x5\b\x5\x2)*\x5\x6\x4\x2*+\x5\b\x5\x2+-\x3\x2" + "\x2\x2,)\x3\x2\x2\x2-\x30\x3\x2\x2\x2.,\x3\x2\x2\x2./\x3\x2\x2\x2/\x5" + "\x3\x2\x2\x2\x30.\x3\x2\x2\x2\x31\x33\a\x1E\x2\x2\x32\x31\x3\x2\x2\x2" + "\x32\x33\x3\x2\x2\x2\x33\x34\x3\x2\x2\x2\x34\x35\a\x1F\x2\x2\x35\a\x3" + "\x2\x2\x2\x36\x38\x5\n\x6\x2\x37\x36\x3\x2\x2\x2\x37\x38\x3\x2\x2\x2\x38" + "=\x3\x2\x2\x2\x39=\x5\f\a\x2:=\x5\x14\v\x2;=\x5\x10\t\x2<\x37\x3\x2\x2" + "\x2<\x39\x3\x2\x2\x2<:\x3\x2\x2\x2<;\x3\x2\x2\x2=\t\x3\x2\x2\x2>?\b\x6" + "\x1\x2?@\a\x11\x2\x2@\x41\x5\n\x6\x2\x41\x42\a\x12\x2\x2\x42\x62\x3\x2" + "\x2\x2\x43\x44\t\x2\x2\x2\x44\x62\x5\n\x6\x10\x45\x46\a\x1A\x2\x2\x46" + "G\a\x11\x2\x2GH\x5\n\x6\x2HI\a\x15\x2\x2IL\x5\n\x6\x2JK\a\x15\x2\x2KM" + "\x5\n\x6\x2LJ\x3\x2\x2\x2LM\x3\x2\x2\x2MN\x3\x2\x2\x2NO\a\x12\x2\x2O\x62" + "\x3\x2\x2\x2PQ\a\x1D\x2\x2QZ\a\x11\x2\x2RW\x5\n\x6\x2ST\a\x15\x2\x2TV" + "\x5\n\x6\x2US\x3\x2\x2\x2VY\x3\x2\x2\x2WU\x3\x2\x2\x2WX\x3\x2\x2\x2X[" + "\x3\x2\x2\x2YW\x3\x2\x2\x2ZR\x3\x2\x2\x2Z[\x3\x2\x2\x2[\\\x3\x2\x2\x2" + "\\\x62\a\x12\x2\x2]\x62\a\xE\x2\x2^\x62\a\xF\x2\x2_\x62\a\x10\x2\x2`\x62" + "\a\x1D\x2\x2\x61>\x3\x2\x2\x2\x61\x43\x3\x2\x2\x2\x61\x45\x3\x2\x2\x2" + "\x61P\x3\x2\x2\x2\x61]\x3\x2\x2\x2\x61^\x3\x2\x2\x2\x61_\x3\x2\x2\x2\x61" + "`\x3\x2\x2\x2\x62z\x3\x2\x2\x2\x63\x64\f\xF\x2\x2\x64\x65\a\a\x2\x2\x65" + "y\x5\n\x6\x10\x66g\f\xE\x2\x2gh\a\b\x2\x2hy\x5\n\x6\xFij\f\r\x2\x2jk\t" + "\x3\x2\x2ky\x5\n\x6\xElm\f\f\x2\x2mn\a\n\x2\x2ny\x5\n\x6\rop\f\v\x2\x2" + "pq\t\x4\x2\x2qy\x5\n\x6\frs\f\n\x2\x2st\a\f\x2\x2ty\x5\n\x6\vuv\f\t\x2" + "\x2vw\a\r\x2\x2wy\x5\n\x6\nx\x63\x3\x2\x2\x2x\x66\x3\x2\x2\x2xi\x3\x2" + "\x2\x2xl\x3\x2\x2\x2xo\x3\x2\x2\x2xr\x3\x2\x2\x2xu\x3\x2\x2\x2y|\x3\x2" + "\x2\x2zx\x3\x2\x2\x2z{\x3\x2\x2\x2{\v\x3\x2\x2\x2|z\x3\x2\x2\x2}~\a\x17" + "\x2\x2~\x7F\x5\xE\b\x2\x7F\x80\a&\x2\x2\x80\r\x3\x2\x2\x2\x81\x83\a\'" + "\x2\x2\x82\x81\x3\x2\x2\x2\x83\x84\x3\x2\x2\x2\x84\x82\x3\x2\x2\x2\x84" + "\x85\x3\x2\x2\x2\x85\x90\x3\x2\x2\x2\x86\x88\t\x5\x2\x2\x87\x86\x3\x2" + "\x2\x2\x88\x89\x3\x2\x2\x2\x89\x8A\x3\x2\x2\x2\x89\x87\x3\x2\x2\x2\x8A" + "\x8C\x3\x2\x2\x2\x8B\x8D\a\'\x2\x2\x8C\x8B\x3\x2\x2\x2\x8D\x8E\x3\x2\x2" + "\x2\x8E\x8C\x3\x2\x2\x2\x8E\x8F\x3\x2\x2\x2\x8F\x91\x3\x2\x2\x2\x90\x87" + "\x3\x2\x2\x2\x90\x91\x3\x2\x2\x2\x91\xF\x3\x2\x2\x2\x92\x94\a\x18\x2\x2" + "\x93\x95\a$\x2\x2\x94\x93\x3\x2\x2\x2\x95\x96\x3\x2\x2\x2\x96\x97\x3\x2" + "\x2\x2\x96\x94\x3\x2\x2\x2\x97\xAB\x3\x2\x2\x2\x98\x9A\x5\x12\n\x2\x99" + "\x98\x3\x2\x2\x2\x99\x9A\x3\x2\x2\x2\x9A\xA3\x3\x2\x2\x2\x9B\x9C\a\"\x2" + "\x2\x9C\x9D\x5\x4\x3\x2\x9D\x9F\a\x19\x2\x2\x9E\xA0\x5\x12\n\x2\x9F\x9E" + "\x3\x2\x2\x2\x9F\xA0\x3\x2\x2\x2\xA0\xA2\x3\x2\x2\x2\xA1\x9B\x3\x2\x2" + "\x2\xA2\xA5\x3\x2\x2\x2\xA3\xA4\x3\x2\x2\x2\xA3\xA1\x3\x2\x2\x2\xA4\xA7" + "\x3\x2\x2\x2\xA5\xA3\x3\x2\x2\x2\xA6\xA8\a$\x2\x2\xA7\xA6\x3\x2\x2\x2" + "\xA8\xA9\x3\x2\x2\x2\xA9\xAA\x3\x2\x2\x2\xA9\xA7\x3\x2\x2\x2\xAA\xAC\x3" + "\x2\x2\x2\xAB\x99\x3\x2\x2\x2\xAB\xAC\x3\x2\x2\x2\xAC\xAD\x3\x2\x2\x2" + "\xAD\xAE\a#\x2\x2\xAE\x11\x3\x2\x2\x2\xAF\xB1\t\x6\x2\x2\xB0\xAF\x3\x2" + "\x2\x2\xB1\xB2\x3\x2\x2\x2\xB2\xB3\x3\x2\x2\x2\xB2\xB0\x3\x2\x2\x2\xB3" + "\x13\x3\x2\x2\x2\xB4\xBB\x5\x16\f\x2\xB5\xB7\x5\x6\x4\x2\xB6\xB5\x3\x2" + "\x2\x2\xB6\xB7\x3\x2\x2\x2\xB7\xB8\x3\x2\x2\x2\xB8\xBA\x5\x18\r\x2\xB9" + "\xB6\x3\x2\x2\x2\xBA\xBD\x3\x2\x2\x2\xBB\xB9\x3\x2\x2\x2\xBB\xBC\x3\x2" + "\x2\x2\xBC\xC2\x3\x2\x2\x2\xBD\xBB\x3\x2\x2\x2\xBE\xC0\x5\x6\x4\x2\xBF" + "\xBE\x3\x2\x2\x2\xBF\xC0\x3\x2\x2\x2\xC0\xC1\x3\x2\x2\x2\xC1\xC3\x5\x1A" + "\xE\x2\xC2\xBF\x3\x2\x2\x2\xC2\xC3\x3\x2\x2\x2\xC3\x15\x3\x2\x2\x2\xC4" + "\xC5\a\x1A\x2\x2\xC5\xC6\a\x11\x2\x2\xC6\xC7\x5\n\x6\x2\xC7\xC9\a\x12" + "\x2\x2\xC8\xCA\x5\x6\x4\x2\xC9\xC8\x3\x2\x2\x2\xC9\xCA\x3\x2\x2\x2\xCA" + "\xCB\x3\x2\x2\x2\xCB\xCC\x5\x1C\xF\x2\xCC\x17\x3\x2\x2\x2\xCD\xCE\a\x1B" + "\x2\x2\xCE\xCF\a\x11\x2\x2\xCF\xD0\x5\n\x6\x2\xD0\xD2\a\x12\x2\x2\xD1" + "\xD3\x5\x6\x4\x2\xD2\xD1\x3\x2\x2\x2\xD2\xD3\x3\x2\x2\x2\xD3\xD4\x3\x2" + "\x2\x2\xD4\xD5\x5\x1C\xF\x2\xD5\x19\x3\x2\x2\x2\xD6\xD8\a\x1C\x2\x2\xD7" + "\xD9\x5\x6\x4\x2\xD8\xD7\x3\x2\x2\x2\xD8\xD9\x3\x2\x2\x2\xD9\xDA\x3\x2" + "\x2\x2\xDA\xDB\x5\x1C\xF\x2\xDB\x1B\x3\x2\x2\x2\xDC\xDE\a\x13\x2\x2\xDD" + "\xDF\x5\x6\x4\x2\xDE\xDD\x3\x2\x2\x2\xDE\xDF\x3\x2\x2\x2\xDF\xE1\x3\x2" + "\x2\x2\xE0\xE2\x5\x1E\x10\x2\xE1\xE0\x3\x2\x2\x2\xE1\xE2\x3\x2\x2\x2\xE2" + "\xE9\x3\x2\x2\x2\xE3\xE8\x5\x6\x4\x2\xE4\xE5\x5\x6\x4\x2\xE5\xE6\x5\x1E" + "\x10\x2\xE6\xE8\x3\x2\x2\x2\xE7\xE3\x3\x2\x2\x2\xE7\xE4\x3\x2\x2\x2\xE8" + "\xEB\x3\x2\x2\x2\xE9\xE7\x3\x2\x2\x2\xE9\xEA\x3\x2\x2\x2\xEA\xED\x3\x2" + "\x2\x2\xEB\xE9\x3\x2\x2\x2\xEC\xEE\x5\x6\x4\x2\xED\xEC\x3\x2\x2\x2\xED" + "\xEE\x3\x2\x2\x2\xEE\xEF\x3\x2\x2\x2\xEF\xF1\a\x14\x2\x2\xF0\xF2\a\x1E" + "\x2\x2\xF1\xF0\x3\x2\x2\x2\xF1\xF2\x3\x2\x2\x2\xF2\x1D\x3\x2\x2\x2\xF3" + "\xF5\x5\n\x6\x2\xF4\xF3\x3\x2\x2\x2\xF4\xF5\x3\x2\x2\x2\xF5\xFA\x3\x2" + "\x2\x2\xF6\xFA\x5\f\a\x2\xF7\xFA\x5\x14\v\x2\xF8\xFA\x5\x10\t\x2\xF9\xF4" + "\x3\x2\x2\x2\xF9\xF6\x3\x2\x2\x2\xF9\xF7\x3\x2\x2\x2\xF9\xF8\x3\x2\x2" + "\x2\xFA\x1F\x3\x2\x2\x2(!$.\x32\x37<LWZ\x61xz\x84\x89\x8E\x90\x96\x99" + "\x9F\xA3\xA9\xAB\xB2\xB6\xBB\xBF\xC2\xC9\xD2\xD8\xDE\xE1\xE7\xE9\xED\xF1" + "\xF4\xF9";
	public static readonly ATN _ATN =
		new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());

		public CalvaVelParser(ITokenStream input) : base(input) {
		_interp = new ParserATNSimulator(this,_ATN);
	}

	[RuleVersion(0)]
	public MainContext main() {
		MainContext _localctx = new MainContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_main);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 31;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,0,_ctx) ) {
			case 1:
				{
				State = 30; script();
				}
				break;
			}
			State = 34;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==Comment) {
				{
				State = 33; Match(Comment);
				}
			}

			State = 36; Match(Eof);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ScriptContext script() {
		ScriptContext _localctx = new ScriptContext(_ctx, State);
		EnterRule(_localctx, 2, RULE_script);
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 38; scriptStatement();
			State = 44;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input,2,_ctx);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					{
					{
					State = 39; endOfLine();
					State = 40; scriptStatement();
					}
					} 
				}
				State = 46;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,2,_ctx);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public EndOfLineContext endOfLine() {
		EndOfLineContext _localctx = new EndOfLineContext(_ctx, State);
		EnterRule(_localctx, 4, RULE_endOfLine);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 48;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==Comment) {
				{
				State = 47; Match(Comment);
				}
			}

			State = 50; Match(NewLine);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ScriptStatementContext scriptStatement() {
		ScriptStatementContext _localctx = new ScriptStatementContext(_ctx, State);
		EnterRule(_localctx, 6, RULE_scriptStatement);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 58;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,5,_ctx) ) {
			case 1:
				{
				State = 53;
				_errHandler.Sync(this);
				_la = _input.La(1);
				if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << UnaryOperator) | (1L << Minus) | (1L << Plus) | (1L << NumberToken) | (1L << BooleanToken) | (1L << StringToken) | (1L << LParen) | (1L << If) | (1L << Symbol))) != 0)) {
					{
					State = 52; expression(0);
					}
				}

				}
				break;
			case 2:
				{
				State = 55; unverifiedBlock();
				}
				break;
			case 3:
				{
				State = 56; branch();
				}
				break;
			case 4:
				{
				State = 57; htmlBlock();
				}
				break;
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ExpressionContext expression() {
		return expression(0);
	}

	private ExpressionContext expression(int _p) {
		ParserRuleContext _parentctx = _ctx;
		int _parentState = State;
		ExpressionContext _localctx = new ExpressionContext(_ctx, _parentState);
		ExpressionContext _prevctx = _localctx;
		int _startState = 8;
		EnterRecursionRule(_localctx, 8, RULE_expression, _p);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 95;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,9,_ctx) ) {
			case 1:
				{
				_localctx = new ParenthesesExpressionContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;

				State = 61; Match(LParen);
				State = 62; expression(0);
				State = 63; Match(RParen);
				}
				break;
			case 2:
				{
				_localctx = new UnaryOpExpressionContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 65;
				_la = _input.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << UnaryOperator) | (1L << Minus) | (1L << Plus))) != 0)) ) {
				_errHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == TokenConstants.Eof)
					    matchedEOF = true;
					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 66; expression(14);
				}
				break;
			case 3:
				{
				_localctx = new TernaryExpressionContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 67; Match(If);
				State = 68; Match(LParen);
				State = 69; expression(0);
				State = 70; Match(ListSeparator);
				State = 71; expression(0);
				State = 74;
				_errHandler.Sync(this);
				_la = _input.La(1);
				if (_la==ListSeparator) {
					{
					State = 72; Match(ListSeparator);
					State = 73; expression(0);
					}
				}

				State = 76; Match(RParen);
				}
				break;
			case 4:
				{
				_localctx = new FunctionCallExpressionContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 78; Match(Symbol);
				State = 79; Match(LParen);
				State = 88;
				_errHandler.Sync(this);
				_la = _input.La(1);
				if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << UnaryOperator) | (1L << Minus) | (1L << Plus) | (1L << NumberToken) | (1L << BooleanToken) | (1L << StringToken) | (1L << LParen) | (1L << If) | (1L << Symbol))) != 0)) {
					{
					State = 80; expression(0);
					State = 85;
					_errHandler.Sync(this);
					_la = _input.La(1);
					while (_la==ListSeparator) {
						{
						{
						State = 81; Match(ListSeparator);
						State = 82; expression(0);
						}
						}
						State = 87;
						_errHandler.Sync(this);
						_la = _input.La(1);
					}
					}
				}

				State = 90; Match(RParen);
				}
				break;
			case 5:
				{
				_localctx = new NumberLiteralContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 91; Match(NumberToken);
				}
				break;
			case 6:
				{
				_localctx = new BooleanLiteralContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 92; Match(BooleanToken);
				}
				break;
			case 7:
				{
				_localctx = new StringLiteralContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 93; Match(StringToken);
				}
				break;
			case 8:
				{
				_localctx = new IdentifierContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 94; Match(Symbol);
				}
				break;
			}
			_ctx.stop = _input.Lt(-1);
			State = 120;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input,11,_ctx);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					if ( _parseListeners!=null )
						TriggerExitRuleEvent();
					_prevctx = _localctx;
					{
					State = 118;
					_errHandler.Sync(this);
					switch ( Interpreter.AdaptivePredict(_input,10,_ctx) ) {
					case 1:
						{
						_localctx = new SixthLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 97;
						if (!(Precpred(_ctx, 13))) throw new FailedPredicateException(this, "Precpred(_ctx, 13)");
						State = 98; Match(SixthLevelBinaryOperator);
						State = 99; expression(14);
						}
						break;
					case 2:
						{
						_localctx = new FifthLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 100;
						if (!(Precpred(_ctx, 12))) throw new FailedPredicateException(this, "Precpred(_ctx, 12)");
						State = 101; Match(FifthLevelBinaryOperator);
						State = 102; expression(13);
						}
						break;
					case 3:
						{
						_localctx = new FourthLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 103;
						if (!(Precpred(_ctx, 11))) throw new FailedPredicateException(this, "Precpred(_ctx, 11)");
						State = 104;
						_la = _input.La(1);
						if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << Minus) | (1L << Plus) | (1L << FourthLevelBinaryOperator))) != 0)) ) {
						_errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof)
							    matchedEOF = true;
							_errHandler.ReportMatch(this);
							Consume();
						}
						State = 105; expression(12);
						}
						break;
					case 4:
						{
						_localctx = new ThirdLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 106;
						if (!(Precpred(_ctx, 10))) throw new FailedPredicateException(this, "Precpred(_ctx, 10)");
						State = 107; Match(ThirdLevelBinaryOperator);
						State = 108; expression(11);
						}
						break;
					case 5:
						{
						_localctx = new SecondLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 109;
						if (!(Precpred(_ctx, 9))) throw new FailedPredicateException(this, "Precpred(_ctx, 9)");
						State = 110;
						_la = _input.La(1);
						if ( !(_la==Eq || _la==SecondLevelBinaryOperator) ) {
						_errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof)
							    matchedEOF = true;
							_errHandler.ReportMatch(this);
							Consume();
						}
						State = 111; expression(10);
						}
						break;
					case 6:
						{
						_localctx = new FirstLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 112;
						if (!(Precpred(_ctx, 8))) throw new FailedPredicateException(this, "Precpred(_ctx, 8)");
						State = 113; Match(FirstLevelBinaryOperator);
						State = 114; expression(9);
						}
						break;
					case 7:
						{
						_localctx = new ZeroLevelBinaryOpExpressionContext(new ExpressionContext(_parentctx, _parentState));
						PushNewRecursionContext(_localctx, _startState, RULE_expression);
						State = 115;
						if (!(Precpred(_ctx, 7))) throw new FailedPredicateException(this, "Precpred(_ctx, 7)");
						State = 116; Match(ZeroLevelBinaryOperator);
						State = 117; expression(8);
						}
						break;
					}
					} 
				}
				State = 122;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,11,_ctx);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public UnverifiedBlockContext unverifiedBlock() {
		UnverifiedBlockContext _localctx = new UnverifiedBlockContext(_ctx, State);
		EnterRule(_localctx, 10, RULE_unverifiedBlock);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 123; Match(BeginUnverifiedPerl);
			State = 124; perlText();
			State = 125; Match(EndUnverifiedPerl);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public PerlTextContext perlText() {
		PerlTextContext _localctx = new PerlTextContext(_ctx, State);
		EnterRule(_localctx, 12, RULE_perlText);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 128;
			_errHandler.Sync(this);
			_alt = 1;
			do {
				switch (_alt) {
				case 1:
					{
					State = 127; Match(PerlWhitespace);
					}
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 130;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,12,_ctx);
			} while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber );
			State = 142;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==PerlWhitespace || _la==PerlContent) {
				{
				State = 133;
				_errHandler.Sync(this);
				_alt = 2;
				do {
					switch (_alt) {
					case 2:
						{
						State = 132;
						_la = _input.La(1);
						if ( !(_la==PerlWhitespace || _la==PerlContent) ) {
						_errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof)
							    matchedEOF = true;
							_errHandler.ReportMatch(this);
							Consume();
						}
						}
						break;
					default:
						throw new NoViableAltException(this);
					}
					State = 135;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input,13,_ctx);
				} while ( _alt!=1 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber );
				State = 138;
				_errHandler.Sync(this);
				_la = _input.La(1);
				do {
					{
					{
					State = 137; Match(PerlWhitespace);
					}
					}
					State = 140;
					_errHandler.Sync(this);
					_la = _input.La(1);
				} while ( _la==PerlWhitespace );
				}
			}

			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public HtmlBlockContext htmlBlock() {
		HtmlBlockContext _localctx = new HtmlBlockContext(_ctx, State);
		EnterRule(_localctx, 14, RULE_htmlBlock);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			{
			State = 144; Match(BeginHtml);
			State = 146;
			_errHandler.Sync(this);
			_alt = 2;
			do {
				switch (_alt) {
				case 2:
					{
					State = 145; Match(HtmlWhitespace);
					}
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 148;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,16,_ctx);
			} while ( _alt!=1 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber );
			State = 169;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << BeginScript) | (1L << HtmlWhitespace) | (1L << HtmlInput))) != 0)) {
				{
				State = 151;
				_errHandler.Sync(this);
				switch ( Interpreter.AdaptivePredict(_input,17,_ctx) ) {
				case 1:
					{
					State = 150; htmlText();
					}
					break;
				}
				State = 161;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,19,_ctx);
				while ( _alt!=1 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
					if ( _alt==2 ) {
						{
						State = 153; Match(BeginScript);
						State = 154; script();
						State = 155; Match(EndScript);
						State = 157;
						_errHandler.Sync(this);
						switch ( Interpreter.AdaptivePredict(_input,18,_ctx) ) {
						case 1:
							{
							State = 156; htmlText();
							}
							break;
						}
						}
					}
					State = 163;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input,19,_ctx);
				}
				State = 165;
				_errHandler.Sync(this);
				_alt = 2;
				do {
					switch (_alt) {
					case 2:
						{
						State = 164; Match(HtmlWhitespace);
						}
						break;
					default:
						throw new NoViableAltException(this);
					}
					State = 167;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input,20,_ctx);
				} while ( _alt!=1 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber );
				}
			}

			State = 171; Match(EndHtml);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public HtmlTextContext htmlText() {
		HtmlTextContext _localctx = new HtmlTextContext(_ctx, State);
		EnterRule(_localctx, 16, RULE_htmlText);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 174;
			_errHandler.Sync(this);
			_alt = 2;
			do {
				switch (_alt) {
				case 2:
					{
					State = 173;
					_la = _input.La(1);
					if ( !(_la==HtmlWhitespace || _la==HtmlInput) ) {
					_errHandler.RecoverInline(this);
					}
					else {
						if (_input.La(1) == TokenConstants.Eof)
						    matchedEOF = true;
						_errHandler.ReportMatch(this);
						Consume();
					}
					}
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 176;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,22,_ctx);
			} while ( _alt!=1 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber );
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public BranchContext branch() {
		BranchContext _localctx = new BranchContext(_ctx, State);
		EnterRule(_localctx, 18, RULE_branch);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 178; ifBranch();
			State = 185;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input,24,_ctx);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					{
					{
					State = 180;
					_errHandler.Sync(this);
					_la = _input.La(1);
					if (_la==Comment || _la==NewLine) {
						{
						State = 179; endOfLine();
						}
					}

					State = 182; elseIfBranch();
					}
					} 
				}
				State = 187;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,24,_ctx);
			}
			State = 192;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,26,_ctx) ) {
			case 1:
				{
				State = 189;
				_errHandler.Sync(this);
				_la = _input.La(1);
				if (_la==Comment || _la==NewLine) {
					{
					State = 188; endOfLine();
					}
				}

				State = 191; elseBranch();
				}
				break;
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public IfBranchContext ifBranch() {
		IfBranchContext _localctx = new IfBranchContext(_ctx, State);
		EnterRule(_localctx, 20, RULE_ifBranch);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 194; Match(If);
			State = 195; Match(LParen);
			State = 196; expression(0);
			State = 197; Match(RParen);
			State = 199;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==Comment || _la==NewLine) {
				{
				State = 198; endOfLine();
				}
			}

			State = 201; block();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ElseIfBranchContext elseIfBranch() {
		ElseIfBranchContext _localctx = new ElseIfBranchContext(_ctx, State);
		EnterRule(_localctx, 22, RULE_elseIfBranch);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 203; Match(ElseIf);
			State = 204; Match(LParen);
			State = 205; expression(0);
			State = 206; Match(RParen);
			State = 208;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==Comment || _la==NewLine) {
				{
				State = 207; endOfLine();
				}
			}

			State = 210; block();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ElseBranchContext elseBranch() {
		ElseBranchContext _localctx = new ElseBranchContext(_ctx, State);
		EnterRule(_localctx, 24, RULE_elseBranch);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 212; Match(Else);
			State = 214;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==Comment || _la==NewLine) {
				{
				State = 213; endOfLine();
				}
			}

			State = 216; block();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public BlockContext block() {
		BlockContext _localctx = new BlockContext(_ctx, State);
		EnterRule(_localctx, 26, RULE_block);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 218; Match(LCurlyBrace);
			State = 220;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,30,_ctx) ) {
			case 1:
				{
				State = 219; endOfLine();
				}
				break;
			}
			State = 223;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,31,_ctx) ) {
			case 1:
				{
				State = 222; blockStatement();
				}
				break;
			}
			State = 231;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input,33,_ctx);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					{
					{
					State = 229;
					_errHandler.Sync(this);
					switch ( Interpreter.AdaptivePredict(_input,32,_ctx) ) {
					case 1:
						{
						State = 225; endOfLine();
						}
						break;
					case 2:
						{
						State = 226; endOfLine();
						State = 227; blockStatement();
						}
						break;
					}
					}
					} 
				}
				State = 233;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,33,_ctx);
			}
			State = 235;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==Comment || _la==NewLine) {
				{
				State = 234; endOfLine();
				}
			}

			State = 237; Match(RCurlyBrace);
			State = 239;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,35,_ctx) ) {
			case 1:
				{
				State = 238; Match(Comment);
				}
				break;
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public BlockStatementContext blockStatement() {
		BlockStatementContext _localctx = new BlockStatementContext(_ctx, State);
		EnterRule(_localctx, 28, RULE_blockStatement);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 247;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,37,_ctx) ) {
			case 1:
				{
				State = 242;
				_errHandler.Sync(this);
				_la = _input.La(1);
				if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << UnaryOperator) | (1L << Minus) | (1L << Plus) | (1L << NumberToken) | (1L << BooleanToken) | (1L << StringToken) | (1L << LParen) | (1L << If) | (1L << Symbol))) != 0)) {
					{
					State = 241; expression(0);
					}
				}

				}
				break;
			case 2:
				{
				State = 244; unverifiedBlock();
				}
				break;
			case 3:
				{
				State = 245; branch();
				}
				break;
			case 4:
				{
				State = 246; htmlBlock();
				}
				break;
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public override bool Sempred(RuleContext _localctx, int ruleIndex, int predIndex) {
		switch (ruleIndex) {
		case 4: return expression_sempred((ExpressionContext)_localctx, predIndex);
		}
		return true;
	}
	private bool expression_sempred(ExpressionContext _localctx, int predIndex) {
		switch (predIndex) {
		case 0: return Precpred(_ctx, 13);
		case 1: return Precpred(_ctx, 12);
		case 2: return Precpred(_ctx, 11);
		case 3: return Precpred(_ctx, 10);
		case 4: return Precpred(_ctx, 9);
		case 5: return Precpred(_ctx, 8);
		case 6: return Precpred(_ctx, 7);
		}
		return true;
	}
}
}
