using System.Globalization;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System;
using CalvaVel.Tools.Parser;

namespace CalvaVel.Tools.Visitors
{
    public abstract class TypeChecker : ITypeChecker
    {
        #region Properties

        // The symbol table in use for the script being checked.
        protected ISymbolTable SymbolTable { get; }

        // Stores the longest size of a statement path found by the LongestStatementPathVisitor.
        public int LongestStatementPathSize { get; protected set; } = -1;

        #endregion

        #region State

        private readonly ICalvaVelConfiguration _configuration;
        private readonly CultureInfo _locale;

        #endregion

        #region Constructors

        protected TypeChecker(ISymbolTable symbolTable,
            ICalvaVelConfiguration configuration, CultureInfo locale)
        {
            SymbolTable = symbolTable;
            _configuration = configuration;
            _locale = locale ?? CultureInfo.InvariantCulture;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Performs typecheck on the script, checking for types in variable names
        /// </summary>
        /// <param name="script">The script to check</param>
        /// <returns>The result of the typecheck, holding the possible types of the script</returns>
        public virtual ExpressionTypeCheckResult TypeCheck(string script)
        {
            return new TypeCheckVisitor(SymbolTable,
                _configuration.EnableExpandedVariableNames).Visit(Parse(script));
        }

        protected virtual IParseTree Parse(string script)
        {
            IParseTree parseTree;
            CalvaVelParser parser = SetupParser(script);
            try
            {
                parseTree = ParserContext(parser);
            }
            catch (ParseCanceledException exception)
            {
                throw CreateParseException(exception);
            }

            LongestStatementPathSize = new LongestStatementPathVisitor().Visit(parseTree);
            ConfigurationListener listener = new ConfigurationListener(_configuration);
            ParseTreeWalker.Default.Walk(listener, parseTree);

            return parseTree;
        }

        protected virtual IParseTree ParserContext(CalvaVelParser parser)
        {
            return parser.main();
        }

        protected virtual ExpressionTypeCheckResult TypeCheck(IParseTree parseTree)
        {
            return new TypeCheckVisitor(SymbolTable,
                _configuration.EnableExpandedVariableNames).Visit(parseTree);
        }

        private CalvaVelParser SetupParser(string input)
        {
            var lexer = new CalvaVelLexer(new AntlrInputStream(input), _configuration.EnableExpandedVariableNames, _locale);

            CheckInput(lexer);

            // Listeners may have acted on earlier tokens from the scan above. The token stream needs to be reset
            // so that it is going from the beginning. This allows for embedded listeners (such as the
            // ConfigurationListener) to trigger.
            lexer.Reset();
            return new CalvaVelParser(new CommonTokenStream(lexer))
            {
                ErrorHandler = new BailErrorStrategy()
            };
        }

        private void CheckInput(CalvaVelLexer lexer)
        {
            var errorCharacterTokens = lexer.GetAllTokens().Where(TokenUtilities.IsErrorCharacter).ToList();
            if (errorCharacterTokens.Count > 0)
            {
                throw new AggregateException(errorCharacterTokens.Select(t => new ParseException(t, _locale, null)));
            }
        }

        private Exception CreateParseException(ParseCanceledException exception)
        {
            IToken token = null;
            RuleContext context = null;
            if (exception.InnerException is RecognitionException recognitionException)
            {
                token = recognitionException.OffendingToken;
                context = recognitionException.Context;
            }

            if (context is ParserRuleContext parserContext)
            {
                string starterText = parserContext.GetText();
                while (starterText == string.Empty)
                {
                    if (!(parserContext.Parent is ParserRuleContext parentContext))
                    {
                        break;
                    }
                    parserContext = parentContext;
                    starterText = parserContext.GetText();
                }

                return new ParseException(token, _locale, parserContext);
            }

            return exception;
        }
        #endregion
    }
}
