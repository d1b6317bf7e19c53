using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    /// <summary>
    /// Formats comparison values as constants for insertion into query expressions.
    /// Dates and guids are converted to strings; strings pass as they are, for the query builder
    /// quotes and escapes them.
    /// </summary>
    public class CloudStorageQueryValueFormatter
    {
        //the ISO8601 standard for dates
        private const string ISO8601 = "yyyy-MM-ddTHH:mmm:ssss.fffZ";

        /// <summary>
        /// Formats a value as a constant
        /// </summary>
        /// <param name="value">the value to format</param>
        /// <returns>An ConstantExpression that describes the how to insert the value into the expression.</returns>
        public ConstantExpression FormatValueAsConstant(object value)
        {
            if (value == null)
            {
                // The query builder writes a null string as JSON null.
                return Expression.Constant(null, typeof(string));
            }
            var valueType = value.GetType();
            if (valueType.Equals(typeof(DateTime)))
            {
                // The time is written as UTC, as its Z says. InvariantCulture keeps the digits and
                // separators the same on every machine, so the produced string does not change with
                // the user's regional settings.
                var strDate = ((DateTime)value).ToUniversalTime().ToString(ISO8601, CultureInfo.InvariantCulture);
                return Expression.Constant(strDate, strDate.GetType());
            }
            if (valueType.Equals(typeof(Guid)))
            {
                // "D" gives the 36-character hyphenated form, with no braces.
                var strGuid = ((Guid)value).ToString("D", CultureInfo.InvariantCulture);
                return Expression.Constant(strGuid, strGuid.GetType());
            }
            //IMPORTANT: to minimize the risk of injection attacks, 'stringify' all comparison values
            //so that they cannot be treated as literal values to add to the expression. Be extremely carefull
            //here, and get some penetration testing done if creating anything along these lines.
            if (valueType.Equals(typeof(string)))//stringify!
            {
                // JsonConvert.ToString in the query builder escapes it, backslashes included.
                var strValue = value as string;
                return Expression.Constant(strValue, strValue.GetType());
            }
            // Every other type passes through unchanged.
            return Expression.Constant(value);
        }
    }
}
