/*
 * Collects the text of every identifier symbol met while a parse tree is walked. A repeated name
 * is stored once, compared case-sensitively by the default string comparer.
 */
using System.Collections.Generic;
using CalvaVel.Tools.Parser;

namespace CalvaVel.Tools.Visitors
{
    public class IdentifierGathererListener : CalvaVelParserBaseListener
    {
        public ISet<string> IdentifierNames { get; } = new HashSet<string>();

        public override void EnterIdentifier(CalvaVelParser.IdentifierContext context)
        {
            IdentifierNames.Add(context.Symbol().GetText());
        }
    }
}
