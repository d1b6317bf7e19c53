/*
 * Translates a LINQ predicate into a JSON query string with $-prefixed operators.
 * BuildQueryFromExpression turns the body into a BinaryExpression and hands it to ParseExpression.
 * ParseExpression recurses through And and AndAlso nodes via BuildAndQuery into an $and array, and
 * sends every other node to BuildQuery. BuildQuery writes the left side as a quoted dotted member
 * path and the right side as a value, evaluating captured variables with EvaluateToConstant. The
 * operator tables are static and filled once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    public class CloudStorageQueryBuilder
    {
        private readonly CloudStorageQueryValueFormatter _valueFormatter = new CloudStorageQueryValueFormatter();
        /// <summary>
        /// Doubled braces are literal in string.Format, so key a and value b give "{ a : b }".
        /// </summary>
        private readonly string keyValueFormat = "{{ {0} : {1} }}";
        private static readonly Dictionary<ExpressionType, string> _operatorTokens;
        private static readonly Dictionary<ExpressionType, string> _conditionalTokens;

        static CloudStorageQueryBuilder()
        {
            _operatorTokens = new Dictionary<ExpressionType, string>();
            _conditionalTokens = new Dictionary<ExpressionType, string>();

            // Bitwise And is treated the same as AndAlso.
            _conditionalTokens[ExpressionType.And] = "$and";
            _conditionalTokens[ExpressionType.AndAlso] = "$and";

            // Equal has no entry; BuildQuery then writes a plain key and value, e.g. { ".A" : 5 }.
            _operatorTokens[ExpressionType.NotEqual] = "$ne";
            _operatorTokens[ExpressionType.LessThan] = "$lt";
            _operatorTokens[ExpressionType.LessThanOrEqual] = "$lte";
            _operatorTokens[ExpressionType.GreaterThan] = "$gt";
            _operatorTokens[ExpressionType.GreaterThanOrEqual] = "$gte";
        }

        /// <summary>
        /// Dispatches on node type: conjunctions recurse, while any other node is treated as one
        /// member-to-value comparison.
        /// </summary>
        private string ParseExpression(BinaryExpression binaryExpression, Dictionary<string, string> memberInjectionTokens)
        {
            ExpressionType nodeType = binaryExpression.NodeType;

            switch (nodeType)
            {
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                    // An operand that is not itself a binary expression, such as a plain boolean
                    // member, is compared with true.
                    var leftExpression = binaryExpression.Left as BinaryExpression ?? Expression.Equal(binaryExpression.Left, Expression.Constant(true));
                    var rightExpression = binaryExpression.Right as BinaryExpression ?? Expression.Equal(binaryExpression.Right, Expression.Constant(true));
                    return BuildAndQuery(binaryExpression.NodeType, leftExpression, rightExpression, memberInjectionTokens);

                default:
                    return BuildQuery(binaryExpression, memberInjectionTokens);
            }
        }

        private string BuildAndQuery(ExpressionType conditionalType, BinaryExpression leftExpression, BinaryExpression rightExpression, Dictionary<string, string> memberInjectionTokens)
        {
            string operatorFormat; 
            // ParseExpression only calls this with And or AndAlso, so the lookup succeeds on that
            // path.
            bool tokenFound = _conditionalTokens.TryGetValue(conditionalType, out operatorFormat);

            if (tokenFound)
            {
                string leftExpressionQuery = ParseExpression(leftExpression, memberInjectionTokens);
                string rightExpressionQuery = ParseExpression(rightExpression, memberInjectionTokens);
                // For x => x.A > 1 && x.B == 2 this yields { $and : [ { ".A" : { $gt : 1 } }, {
                // ".B" : 2 } ] }.
                string expressionValue = string.Format("[ {0}, {1} ]", leftExpressionQuery, rightExpressionQuery);
                string query = string.Format(keyValueFormat, operatorFormat, expressionValue);
                return query;
            }
            return string.Empty;
        }

        private string BuildQuery(BinaryExpression binaryExpression, Dictionary<string, string> memberInjectionTokens)
        {
            Expression members = binaryExpression.Left;
            // An enum or nullable member comes wrapped in a conversion; the key is the member's.
            if (members.NodeType == ExpressionType.Convert) members = ((UnaryExpression)members).Operand;
            // A right side that is not a literal, such as a captured local, is evaluated now and
            // wrapped by the value formatter.
            ConstantExpression constant = binaryExpression.Right as ConstantExpression;

            if (constant == null)
            {
                var constantValue = EvaluateToConstant(binaryExpression.Right);
                constant = _valueFormatter.FormatValueAsConstant(constantValue);
            }

            ExpressionType nodeType = binaryExpression.NodeType;

            string operatorFormat;
            // When no token is found, as for Equal, the comparison is written as a bare key and
            // value.
            bool tokenFound = _operatorTokens.TryGetValue(nodeType, out operatorFormat);
            StringBuilder memberTokenBuilder = new StringBuilder();

            if (members is ParameterExpression)
            {
                memberTokenBuilder.Append((members as ParameterExpression).Name);
            }
            else
            {
                string tokenPlaceholder = "";
                // Walks the member chain from the innermost access outward, prepending each name;
                // x.Data.Name builds "Name", then "Data.Name", then "{0}.Data.Name".
                while (members != null)
                {
                    if (members is MemberExpression == false)
                        break;

                    MemberExpression member = members as MemberExpression;
                    memberTokenBuilder.Insert(0, memberTokenBuilder.Length == 0 ? member.Member.Name : member.Member.Name + ".");
                    members = member.Expression;

                    if (members.NodeType == ExpressionType.Parameter)
                    {
                        // {0} marks where the injection placeholder goes once the chain reaches
                        // the lambda parameter.
                        memberTokenBuilder.Insert(0, "{0}.");
                    }
                    else if(memberInjectionTokens != null && memberInjectionTokens.TryGetValue(member.Member.Name, out string injectionToken))
                    {
                        // A member whose parent is not the parameter may have a token keyed by its
                        // name; a later, outer match replaces an earlier one.
                        tokenPlaceholder = injectionToken.Insert(0, ".");
                    }
                }

                string memberToken = memberTokenBuilder.ToString();
                memberTokenBuilder.Clear();
                // With no token, {0} becomes empty, so x.Data.Name gives ".Data.Name"; with token
                // "t" for Name it gives ".t.Data.Name".
                memberTokenBuilder.Append(string.Format(memberToken, tokenPlaceholder));
            }

            string memberValue = "\"" + memberTokenBuilder.ToString() + "\"";
            object value = constant.Value;

            if (constant.Type.Equals(typeof(string)))
            {
                // JsonConvert.ToString quotes and escapes the string. A null string becomes null.
                value = value == null ? "null" : JsonConvert.ToString((string)value);
            }

            if (constant.Type.Equals(typeof(bool)))
            {
                // Booleans become lowercase true or false as in JSON; other values are written
                // through string.Format.
                value = value.ToString().ToLower();
            }

            if (tokenFound)
            {
                // InvariantCulture keeps a value such as 1.5 written with a dot whatever the
                // current culture.
                string operatorValue = string.Format(CultureInfo.InvariantCulture, keyValueFormat, operatorFormat, value);
                string queryFormat = string.Format(keyValueFormat, memberValue, operatorValue);
                return queryFormat;
            }

            return string.Format(CultureInfo.InvariantCulture, keyValueFormat, memberValue, value);
        }

        /// <summary>
        /// A field or property read directly off a captured-variable constant, or a static member,
        /// is read by reflection; anything else, such as arithmetic, a conversion or a member of a
        /// captured object, is compiled and run.
        /// </summary>
        private object EvaluateToConstant(Expression expression)
        {
            MemberExpression memberExpression = expression as MemberExpression;
            if (memberExpression == null || (memberExpression.Expression != null && !(memberExpression.Expression is ConstantExpression)))
            {
                return Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();
            }
            // Wrapping the member expression in a constant and running it returns that same
            // expression, whose Expression is the captured closure constant.
            ConstantExpression constantValue = Expression.Constant(memberExpression, typeof(object));
            Expression<Func<object>> lambdaExpression = Expression.Lambda<Func<object>>(constantValue);
            Func<object> compiledExpression = lambdaExpression.Compile();
            ConstantExpression finalValue = Expression.Constant(compiledExpression(), typeof(object));
            var neededMemberAccess = finalValue.Value as MemberExpression;
            // For a static member Expression is null and finalValue keeps the MemberExpression,
            // which reflection ignores as the target of a static field or property.
            if (neededMemberAccess.Expression != null)
            {
                finalValue = neededMemberAccess.Expression as ConstantExpression;
            }

            // A MemberExpression accesses either a field or a property, so the else branch handles
            // properties.
            if (memberExpression.Member.MemberType == MemberTypes.Field)
            {
                var constantFieldValue = (memberExpression.Member as FieldInfo).GetValue(finalValue.Value);
                return constantFieldValue;
            }
            else
            {
                var constantPropertyValue = (memberExpression.Member as PropertyInfo).GetValue(finalValue.Value, null);
                return constantPropertyValue;
            }
        }

        public string BuildQueryFromExpression<T, TResult>(Expression<Func<T, TResult>> lambdaExpression, Dictionary<string, string> memberInjectionTokens = null)
        {
            // A body that is not a BinaryExpression, like x => x.Flag, is compared with true.
            BinaryExpression binaryExperssion = lambdaExpression.Body as BinaryExpression ?? Expression.Equal(lambdaExpression.Body, Expression.Constant(true));
            // E.g. x => x.Age >= 18 with no injection tokens returns { ".Age" : { $gte : 18 } }.
            return ParseExpression(binaryExperssion, memberInjectionTokens);
        }
    }
}
