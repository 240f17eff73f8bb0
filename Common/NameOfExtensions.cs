using System;
using System.Linq.Expressions;

namespace Dranetia.Phoenix
{
    public static class NameOfExtensions
    {
        /// <summary>
        /// The name of the member the expression reads, e.g. NameOf&lt;Vm&gt;(o =&gt; o.Position) is "Position".
        /// </summary>
        public static string NameOf<T>(this object source, Expression<Func<T, object>> member)
        {
            Expression body = member.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }
    }
}
