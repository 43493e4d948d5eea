// Stand-in for the Boo and UnityScript runtime that the decompiled prototype scripts were compiled
// against (the real runtime ships only inside Unity): each member does the real operation.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static int UnboxInt32(object o) { return Convert.ToInt32(o, CultureInfo.InvariantCulture); }
        public static float UnboxSingle(object o) { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }

        /// <summary>String concatenation as Boo does it for "text" + value.</summary>
        public static string op_Addition(string lhs, object rhs) { return lhs + Convert.ToString(rhs, CultureInfo.InvariantCulture); }

        /// <summary>Applies the named operator: whole numbers stay whole, else the sum is worked in double
        /// and given back as float; other types use their own operator method.</summary>
        public static object InvokeBinaryOperator(string op, object lhs, object rhs)
        {
            if (IsNumber(lhs) && IsNumber(rhs))
            {
                bool whole = IsWhole(lhs) && IsWhole(rhs);
                double a = Convert.ToDouble(lhs, CultureInfo.InvariantCulture), b = Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
                double r;
                switch (op)
                {
                    case "op_Addition": r = a + b; break;
                    case "op_Subtraction": r = a - b; break;
                    case "op_Multiply": r = a * b; break;
                    case "op_Division": r = whole ? Math.Truncate(a / b) : a / b; break;
                    case "op_Modulus": r = a % b; break;
                    default: throw new MissingMethodException(op);
                }
                return whole ? (object)(int)r : (float)r;
            }
            var m = new[] { lhs.GetType(), rhs.GetType() }.SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .First(x => x.Name == op && x.GetParameters().Length == 2
                    && x.GetParameters()[0].ParameterType.IsInstanceOfType(lhs) && x.GetParameters()[1].ParameterType.IsInstanceOfType(rhs));
            return m.Invoke(null, new[] { lhs, rhs });
        }
        static bool IsNumber(object o) { return o is int || o is long || o is short || o is byte || o is float || o is double; }
        static bool IsWhole(object o) { return o is int || o is long || o is short || o is byte; }

        /// <summary>target.name[index...]: the member's value, indexed.</summary>
        public static object GetSlice(object target, string name, object[] args)
        {
            object value = GetMember(target, name);
            if (value is System.Array) return ((System.Array)value).GetValue(args.Select(Convert.ToInt32).ToArray());
            var indexer = value.GetType().GetProperties().First(p => p.GetIndexParameters().Length == args.Length);
            return indexer.GetValue(value, args);
        }

        internal static object GetMember(object target, string name)
        {
            var t = target.GetType();
            var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (p != null) return p.GetValue(target, null);
            return t.GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }
    }
}

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable array of objects.</summary>
    public class Array : ArrayList
    {
        public Array() { }
        public Array(ICollection items) : base(items) { }
        public int length { get { return Count; } }
        /// <summary>Removes and returns the first element.</summary>
        public object Shift()
        {
            object first = this[0];
            RemoveAt(0);
            return first;
        }
        public static implicit operator Array(System.Array items) { return new Array(items); }
    }

    public static class UnityRuntimeServices
    {
        /// <summary>Walks a list by index, so that Update can write a changed value type back.</summary>
        class ListEnumerator : IEnumerator
        {
            internal IList list; internal int index = -1;
            public object Current { get { return list[index]; } }
            public bool MoveNext() { return ++index < list.Count; }
            public void Reset() { index = -1; }
        }

        public static IEnumerator GetEnumerator(object o)
        {
            if (o is IList) return new ListEnumerator { list = (IList)o };
            return ((IEnumerable)o).GetEnumerator();
        }
        public static object GetProperty(object target, string name) { return Boo.Lang.Runtime.RuntimeServices.GetMember(target, name); }
        /// <summary>Stores the loop variable back into the list, for value types changed in the loop body.</summary>
        public static void Update(IEnumerator e, object current)
        {
            var le = e as ListEnumerator;
            if (le != null && current != null && current.GetType().IsValueType) le.list[le.index] = current;
        }
    }
}
