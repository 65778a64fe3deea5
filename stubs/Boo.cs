// Stand-in for Boo.Lang.Runtime, which the registry does not serve: the conversions and operators
// that compiled scripts call.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>The value itself when it already has the type, else converted, else a throw.</summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, toType);
        }

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;

        /// <summary>Numbers compare by value, anything else by Equals.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null) return lhs == rhs;
            if (lhs is IConvertible && rhs is IConvertible && !(lhs is string) && !(rhs is string))
                try { return Convert.ToDouble(lhs) == Convert.ToDouble(rhs); } catch (InvalidCastException) { }
            return lhs.Equals(rhs);
        }
    }
}
