/*
 * Contract for turning identifiers and function calls into LINQ expression trees from their
 * language types, with a flag for treating value types as nullable.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public interface IExpressionBuilderLogic
    {
        Expression IdentifierToExpressionTree(
            string identifierName,
            CalvaVelType valueType,
            ParameterExpression parameter);

        Expression FunctionCallToExpressionTree(string functionName, ISet<CalvaVelType>[] argumentTypes, Expression[] expressions);

        bool NullableValueTypes { get; }
    }
}
