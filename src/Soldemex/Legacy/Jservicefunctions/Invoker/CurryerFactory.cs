/*
 * Resolves a method on a type by its name and the runtime arguments, then packs the arguments into
 * the shape that method needs and returns a MethodCurryer holding both. Five passes run in a fixed
 * order: same arity with exact or int/double-compatible types, then a trailing array filled from
 * same-typed extra arguments, then same arity with widening, then the trailing-array pass again
 * with widening, and last a trailing object[] that takes the rest. Matching may convert double
 * arguments to int inside the caller's array. When nothing fits, a boxed bool comes back instead
 * of a MethodCurryer.
 */
using System;
using System.Reflection;
using ILOG.J2CsMapping.Reflect;
using Soldemex.Util;

namespace Soldemex.Legacy.Jservicefunctions.Invoker
{
	/// <summary>
	/// Looks up a method by name whose parameters fit the given arguments
	/// and binds the method to these arguments.
	/// </summary>
	public class CurryerFactory
	{
		private CurryerFactory()
		{
		}

		/// <summary>
		/// Uses each argument's runtime type, so boxed numbers count as their value types, e.g. 2.0
		/// is seen as double.
		/// </summary>
		public static object GetMethodCurryer(Type classContainingMethod, string methodName, params object[] arguments)
		{
			Type[] argTypes = new Type[arguments.Length];
			for (int i = 0; i < arguments.Length; i++)
			{
				argTypes[i] = arguments[i].GetType();
			}
			return GetMethodCurryer(classContainingMethod, methodName, argTypes, arguments);
		}

		/// <summary>
		/// Returns a MethodCurryer, or the bool methodFound when no pass fits: false if no method
		/// has that name, true if some do but none accepts the arguments. The first hit wins, and
		/// within a pass overloads are tried in GetMethods order, which reflection does not
		/// specify.
		/// </summary>
		public static object GetMethodCurryer(Type classContainingMethod, string methodName, Type[] argTypes, params object[] arguments)
		{
			MethodInfo[] methods = classContainingMethod.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			C5.IList<MethodInfo> candidates = new C5.ArrayList<MethodInfo>();
			bool methodFound = false;
			int argCount = argTypes == null ? 0 : argTypes.Length;

			// same number of parameters, matching types
			foreach (MethodInfo method in methods)
			{
				if (!method.Name.Equals(methodName))
					continue;

				methodFound = true;
				Type[] paramTypes = GetParameterTypes(method);
				// With no arguments, a parameterless overload is taken at once. Such methods never
				// enter candidates, because the later passes index the last parameter.
				if (argCount == 0 && paramTypes.Length == 0)
					return new MethodCurryer(method, arguments);
				if (paramTypes.Length > 0)
					candidates.Add(method);
				if (argCount != paramTypes.Length)
					continue;
				// Example: M(int) called with 3.0 fails ClassesEqual, but ClassesSomewhatEqual
				// accepts double/int, and MatchParameters rewrites arguments[0] to 3 before the
				// curryer is built.
				if (MatchParameters(paramTypes, argTypes, arguments))
					return new MethodCurryer(method, arguments);
			}

			// variable arguments, matching types
			foreach (MethodInfo method in candidates)
			{
				Type[] paramTypes = GetParameterTypes(method);
				// Index of the trailing array parameter. Every candidate has at least one
				// parameter, so this is 0 or more.
				int fixedCount = paramTypes.Length - 1;
				if (argTypes.Length < fixedCount || !paramTypes[fixedCount].IsArray)
					continue;

				// With no trailing arguments there is no common type to check, and an empty array
				// is built. Example: argument types (string, int, int) against M(string, int[])
				// give common type int.
				Type commonType = arguments.Length == fixedCount ? null : GetArgumentCommonType(argTypes, fixedCount);
				Type elementType = paramTypes[fixedCount].GetElementType();
				if (commonType != null && !ClassesSomewhatEqual(commonType, elementType))
					continue;
				if (!MatchParameters(paramTypes, argTypes, arguments, fixedCount))
					continue;

				object[] paras = new object[paramTypes.Length];
				for (int i = 0; i < fixedCount; i++)
				{
					paras[i] = arguments[i];
				}
				int varCount = arguments.Length - fixedCount;
				Array varArgs = Array.CreateInstance(elementType, varCount);
				paras[paras.Length - 1] = varArgs;
				// Trailing doubles bound for an int[] go through Convert.ToInt32, which rounds to
				// nearest even (2.5 becomes 2, 3.5 becomes 4). Array.SetValue does not narrow a
				// boxed double into an int element.
				bool toInt = elementType.Equals(typeof(int));
				for (int i = 0; i < varCount; i++)
				{
					object value = toInt ? Convert.ToInt32(arguments[fixedCount + i]) : arguments[fixedCount + i];
					varArgs.SetValue(value, i);
				}
				return new MethodCurryer(method, paras);
			}

			// same number of parameters, widened types
			foreach (MethodInfo method in candidates)
			{
				Type[] paramTypes = GetParameterTypes(method);
				if (argCount != paramTypes.Length)
					continue;
				// Unlike the first pass, a parameter declared object takes any argument. A first
				// mismatch only opens int/double leniency when ReflectionUtils.IsNumericClass
				// reports the parameter as numeric.
				if (MatchParametersWideningly(paramTypes, argTypes, arguments))
					return new MethodCurryer(method, arguments);
			}

			// variable arguments, widened types
			foreach (MethodInfo method in candidates)
			{
				Type[] paramTypes = GetParameterTypes(method);
				int fixedCount = paramTypes.Length - 1;
				if (argTypes.Length < fixedCount || !paramTypes[fixedCount].IsArray)
					continue;

				Type elementType = paramTypes[fixedCount].GetElementType();
				// With no trailing arguments, the leading ones must widen-match, and the method
				// gets an empty array of the element type.
				if (argTypes.Length == fixedCount && MatchParametersWideningly(paramTypes, argTypes, arguments, arguments.Length))
				{
					object[] emptyParas = new object[paramTypes.Length];
					Array.Copy(arguments, 0, emptyParas, 0, arguments.Length);
					emptyParas[emptyParas.Length - 1] = Array.CreateInstance(elementType, 0);
					return new MethodCurryer(method, emptyParas);
				}

				Type commonType = GetArgumentCommonType(argTypes, fixedCount);
				// An object[] parameter takes mixed trailing arguments, such as (1, "a"), whose
				// common type is object. Other element types need an identical common type or an
				// int/double pair.
				if (commonType != null && !typeof(object).Equals(elementType) && !ClassesSomewhatEqual(commonType, elementType))
					continue;
				if (!MatchParametersWideningly(paramTypes, argTypes, arguments, fixedCount))
					continue;

				int varCount = arguments.Length - fixedCount;
				Array varArgs = Array.CreateInstance(elementType, varCount);
				bool toInt = typeof(int).Equals(elementType);
				for (int i = 0; i < varCount; i++)
				{
					object value = toInt ? Convert.ToInt32(arguments[fixedCount + i]) : arguments[fixedCount + i];
					varArgs.SetValue(value, i);
				}
				object[] paras = new object[paramTypes.Length];
				Array.Copy(arguments, 0, paras, 0, fixedCount);
				paras[paras.Length - 1] = varArgs;
				return new MethodCurryer(method, paras);
			}

			// trailing object array takes the remaining arguments
			foreach (MethodInfo method in candidates)
			{
				Type[] paramTypes = GetParameterTypes(method);
				// At least one argument must be left for the object[] parameter. Example: N(int,
				// object[]) with (5, "x", 2.0) gets 5 and object[]{"x", 2.0}.
				if (argCount < paramTypes.Length)
					continue;

				Type lastType = paramTypes[paramTypes.Length - 1];
				if (!lastType.IsArray)
					continue;
				Type elementType = lastType.GetElementType();
				if (!typeof(object).Equals(elementType))
					continue;
				if (paramTypes.Length > 1 && !MatchParametersWideningly(paramTypes, argTypes, arguments, paramTypes.Length - 1))
					continue;

				object[] paras = new object[paramTypes.Length];
				Array.Copy(arguments, 0, paras, 0, paras.Length - 1);
				int varCount = arguments.Length - paramTypes.Length + 1;
				Array varArgs = Array.CreateInstance(elementType, varCount);
				Array.Copy(arguments, paras.Length - 1, varArgs, 0, varCount);
				paras[paras.Length - 1] = varArgs;
				return new MethodCurryer(method, paras);
			}

			return methodFound;
		}

		private static Type[] GetParameterTypes(MethodInfo method)
		{
			return new IlrMethodInfoAdapter(method.GetParameters()).GetTypes();
		}

		private static bool MatchParameters(Type[] margTypes, Type[] argTypes, object[] arguments)
		{
			return MatchParameters(margTypes, argTypes, arguments, arguments.Length);
		}

		/// <summary>
		/// Compares the first upto positions. Once a pair is not strictly equal, that pair and
		/// every later one must pass ClassesSomewhatEqual. Arguments are converted only after a
		/// successful inexact match, so a failed match leaves the array untouched.
		/// </summary>
		private static bool MatchParameters(Type[] margTypes, Type[] argTypes, object[] arguments, int upto)
		{
			bool exact = true;
			for (int i = 0; i < upto; i++)
			{
				if (exact && !ClassesEqual(argTypes[i], margTypes[i]))
					exact = false;
				if (!exact && !ClassesSomewhatEqual(argTypes[i], margTypes[i]))
					return false;
			}
			if (!exact)
				ConvertNumericArgs(margTypes, arguments, upto);
			return true;
		}

		private static bool MatchParametersWideningly(Type[] margTypes, Type[] argTypes, object[] arguments)
		{
			return MatchParametersWideningly(margTypes, argTypes, arguments, arguments.Length);
		}

		/// <summary>
		/// While all earlier pairs were equal, a mismatch on a parameter that is neither numeric
		/// nor object fails at once. After a numeric mismatch, later pairs may be int/double
		/// interchangeable. Object parameters accept anything in either state.
		/// </summary>
		private static bool MatchParametersWideningly(Type[] margTypes, Type[] argTypes, object[] arguments, int upto)
		{
			bool exact = true;
			for (int i = 0; i < upto; i++)
			{
				if (exact)
				{
					if (ClassesEqual(argTypes[i], margTypes[i]))
						continue;
					if (ReflectionUtils.IsNumericClass(margTypes[i]))
						exact = false;
				}
				if (typeof(object).Equals(margTypes[i]))
					continue;
				if (!exact && ClassesSomewhatEqual(argTypes[i], margTypes[i]))
					continue;
				return false;
			}
			if (!exact)
				ConvertNumericArgs(margTypes, arguments, upto);
			return true;
		}

		/// <summary>
		/// Writes into arguments in place: a boxed double headed for an int parameter becomes a
		/// boxed int. Int arguments for double parameters are left unchanged.
		/// </summary>
		private static void ConvertNumericArgs(Type[] margTypes, object[] arguments, int upto)
		{
			for (int i = 0; i < upto; i++)
			{
				if (margTypes[i].Equals(typeof(int)) && arguments[i] is double)
					arguments[i] = Convert.ToInt32(arguments[i]);
			}
		}

		/// <summary>
		/// The primitive branch only pairs a type with itself, so the result is true only for
		/// identical types.
		/// </summary>
		private static bool ClassesEqual(Type c1, Type c2)
		{
			if (c1 == c2 || c1.Equals(c2))
				return true;
			if (!c1.IsPrimitive && !c2.IsPrimitive)
				return false;
			return EitherOr(c1, c2, typeof(long), typeof(long))
				|| EitherOr(c1, c2, typeof(int), typeof(int))
				|| EitherOr(c1, c2, typeof(double), typeof(double));
		}

		/// <summary>
		/// Accepts identical types and an int/double pair in either order. For example, (double,
		/// int) is true while (long, int) is false.
		/// </summary>
		private static bool ClassesSomewhatEqual(Type c1, Type c2)
		{
			if (c1.Equals(c2))
				return true;
			if (!c1.IsPrimitive && !c2.IsPrimitive)
				return false;
			return EitherOr(c1, c2, typeof(long), typeof(long))
				|| ((c1.Equals(typeof(int)) || c1.Equals(typeof(double)))
					&& (c2.Equals(typeof(int)) || c2.Equals(typeof(double))));
		}

		private static bool EitherOr(Type c1, Type c2, Type c3, Type c4)
		{
			return (c1.Equals(c3) && c2.Equals(c4)) || (c1.Equals(c4) && c2.Equals(c3));
		}

		/// <summary>
		/// Returns the one type shared by all arguments from index from onward, object if they
		/// differ, or null if there are none. Example: (string, int, double) from 1 gives object.
		/// </summary>
		private static Type GetArgumentCommonType(Type[] argTypes, int from)
		{
			if (from >= argTypes.Length)
				return null;

			Type common = argTypes[from];
			for (int i = from; i < argTypes.Length; i++)
			{
				if (!argTypes[i].Equals(common))
				{
					common = typeof(object);
					break;
				}
			}
			return common;
		}
	}
}
