// Stand-in for Boo.Lang.Runtime: the late-bound operators and conversions that compiled UnityScript calls, done through reflection.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// Truth as UnityScript sees it: null, false, zero, an empty string and a destroyed Unity object are false.
        public static bool ToBool(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
                case UnityEngine.Object o: return o;
                case IConvertible c when value.GetType().IsPrimitive || value is decimal: return Convert.ToDouble(c, CultureInfo.InvariantCulture) != 0.0;
                default: return true;
            }
        }

        /// Equality that honours a type's == operator (so a destroyed Unity object equals null) and compares numbers by value.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is UnityEngine.Object || rhs is UnityEngine.Object)
            {
                if (lhs == null || rhs == null) return (lhs as UnityEngine.Object) == (rhs as UnityEngine.Object);
                return ReferenceEquals(lhs, rhs);
            }
            if (lhs == null || rhs == null) return lhs == null && rhs == null;
            if (IsNumber(lhs) && IsNumber(rhs))
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            return lhs.Equals(rhs);
        }

        static bool IsNumber(object o) { return o != null && (o.GetType().IsPrimitive && !(o is bool) && !(o is char) || o is decimal); }

        /// The 'in' operator: whether the container holds the item (a string's substring, a dictionary's key, a list's element).
        public static bool op_Member(object item, object container)
        {
            switch (container)
            {
                case null: return false;
                case string s: return item != null && s.Contains(item.ToString());
                case IDictionary d: return item != null && d.Contains(item);
                case IEnumerable e: return e.Cast<object>().Any(x => EqualityOperator(x, item));
                default: return false;
            }
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (toType == typeof(string)) return value.ToString();
            MethodInfo op = toType.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType
                    && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (op != null) return op.Invoke(null, new[] { value });
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
                return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
        }

        public static int UnboxInt32(object value) { return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture); }

        /// a[begin:] with Python-like negative indices.
        public static Array GetRange1(Array source, int begin) { return GetRange2(source, begin, source.Length); }

        /// a[begin:end] with Python-like negative indices, clamped to the array.
        public static Array GetRange2(Array source, int begin, int end)
        {
            int n = source.Length;
            if (begin < 0) begin = Math.Max(0, begin + n);
            if (end < 0) end = Math.Max(0, end + n);
            begin = Math.Min(begin, n);
            end = Math.Max(begin, Math.Min(end, n));
            Array result = Array.CreateInstance(source.GetType().GetElementType(), end - begin);
            Array.Copy(source, begin, result, 0, end - begin);
            return result;
        }

        public static Array AddArrays(Type resultingElementType, Array lhs, Array rhs)
        {
            int l = lhs?.Length ?? 0, r = rhs?.Length ?? 0;
            Array result = Array.CreateInstance(resultingElementType, l + r);
            if (l > 0) Array.Copy(lhs, 0, result, 0, l);
            if (r > 0) Array.Copy(rhs, 0, result, l, r);
            return result;
        }

        /// <summary>
        /// This stub uses plain reflection on the target's public instance methods. Boo's runtime
        /// first hands an IQuackFu target to its QuackInvoke, which this stub never does.
        /// </summary>
        public static object Invoke(object target, string name, object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, target, args);
        }

        /// <summary>
        /// An IQuackFu target is read by reflection here too, where Boo's runtime would call its
        /// QuackGet.
        /// </summary>
        public static object GetProperty(object target, string name)
        {
            return target.GetType().InvokeMember(name, BindingFlags.GetProperty | BindingFlags.GetField | BindingFlags.Public | BindingFlags.Instance, null, target, null);
        }

        public static object SetProperty(object target, string name, object value)
        {
            target.GetType().InvokeMember(name, BindingFlags.SetProperty | BindingFlags.SetField | BindingFlags.Public | BindingFlags.Instance, null, target, new[] { value });
            return value;
        }
    }
}
