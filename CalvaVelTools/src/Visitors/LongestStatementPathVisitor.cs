/*
 * Counts the statements along the longest path through a script. Statements in a sequence add up,
 * a branch contributes only its longest arm, and every other statement counts as one whatever it
 * contains. Script and block bodies are summed by StatementListLogic, while each statement is
 * scored by StatementLogic, which recurses only into branches.
 */
using System.Collections.Generic;
using Antlr4.Runtime.Tree;
using System.Linq;
using CalvaVel.Tools.Parser;

namespace CalvaVel.Tools.Visitors
{
    public class LongestStatementPathVisitor : CalvaVelParserBaseVisitor<int>
    {
        public override int VisitMain(CalvaVelParser.MainContext context)
        {
            return Visit(context.script());
        }

        public override int VisitScript(CalvaVelParser.ScriptContext context)
        {
            return StatementListLogic(context.children);
        }

        public override int VisitBlock(CalvaVelParser.BlockContext context)
        {
            return StatementListLogic(context.children);
        }

        public override int VisitScriptStatement(CalvaVelParser.ScriptStatementContext context)
        {
            return StatementLogic(context.GetChild(0));
        }

        public override int VisitBlockStatement(CalvaVelParser.BlockStatementContext context)
        {
            return StatementLogic(context.GetChild(0));
        }

        public override int VisitBranch(CalvaVelParser.BranchContext context)
        {
            // Arms are compared rather than summed, because only one of them runs. An If of 2
            // statements, an Else If of 5 and an Else of 1 give 5. The If itself adds nothing
            // beyond its chosen arm, and with no Else the largest arm is still taken.
            List<int> routeLengths = new List<int>();
            routeLengths.Add(Visit(context.ifBranch()));
            routeLengths.AddRange(context.elseIfBranch().Select(b => Visit(b)));

            var elseContext = context.elseBranch();
            if (!(elseContext is null))
            {
                routeLengths.Add(Visit(elseContext));
            }
            return routeLengths.Max();
        }

        public override int VisitIfBranch(CalvaVelParser.IfBranchContext context)
        {
            return Visit(context.block());
        }

        public override int VisitElseIfBranch(CalvaVelParser.ElseIfBranchContext context)
        {
            return Visit(context.block());
        }

        public override int VisitElseBranch(CalvaVelParser.ElseBranchContext context)
        {
            return Visit(context.block());
        }

        private int StatementListLogic(IList<IParseTree> children)
        {
            int result = 0;
            // Children without children of their own, such as terminal tokens, are skipped and add
            // nothing. Each remaining child is visited and its count is added.
            foreach (var child in children.Where(s => s.ChildCount > 0))
            {
                result += Visit(child);
            }
            return result;
        }

        private int StatementLogic(IParseTree child)
        {
            // Only a branch is measured through its arms. For a block holding one plain statement
            // followed by an If whose body has two statements, the total is 1 + 2 = 3.
            if (child is CalvaVelParser.BranchContext)
            {
                return Visit(child);
            }
            else
            {
                return 1;
            }
        }
    }
}
