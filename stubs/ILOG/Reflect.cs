// Replacement of the ILOG.J2CsMapping.Reflect helpers, written for this project from its
// callers: method lookup and call, modifier flags and parameter types.
using System;
using System.Reflection;

namespace ILOG.J2CsMapping.Reflect
{
    public static class Helper
    {
        private const BindingFlags AnyMethod =
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The method of <paramref name="type"/> or a base type with that name and those parameter
        /// types, public or not, instance or static; null when there is none.
        /// </summary>
        public static MethodInfo GetMethod(Type type, string name, params Type[] types)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, AnyMethod, null, types, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        /// <summary>Calls <paramref name="method"/>; its own exceptions come out as TargetInvocationException.</summary>
        public static object Invoke(MethodInfo method, object target, params object[] args)
        {
            return method.Invoke(target, args);
        }
    }

    /// <summary>The modifier flags of a method.</summary>
    public class IlrModifier
    {
        public const int PUBLIC = 1;
        public const int PRIVATE = 2;
        public const int PROTECTED = 4;
        public const int STATIC = 8;
        public const int INTERNAL = 16;

        private readonly int modifiers;

        public IlrModifier(MethodInfo method)
        {
            if (method.IsPublic)
                modifiers |= PUBLIC;
            if (method.IsPrivate)
                modifiers |= PRIVATE;
            if (method.IsFamily || method.IsFamilyOrAssembly || method.IsFamilyAndAssembly)
                modifiers |= PROTECTED;
            if (method.IsAssembly || method.IsFamilyOrAssembly || method.IsFamilyAndAssembly)
                modifiers |= INTERNAL;
            if (method.IsStatic)
                modifiers |= STATIC;
        }

        public int GetModifiers()
        {
            return modifiers;
        }

        public static bool IsStatic(int modifiers)
        {
            return (modifiers & STATIC) != 0;
        }
    }

    public static class ReflectionUtils
    {
        /// <summary>True for an internal member that is not also public, protected or private.</summary>
        public static bool IsPackageVisibleOnly(int modifiers)
        {
            return (modifiers & IlrModifier.INTERNAL) != 0
                && (modifiers & (IlrModifier.PUBLIC | IlrModifier.PRIVATE | IlrModifier.PROTECTED)) == 0;
        }

        /// <summary>True for the numeric primitive types.</summary>
        public static bool IsNumericClass(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return !type.IsEnum;
                default:
                    return false;
            }
        }
    }

    public static class AccessibleObject
    {
        /// <summary>Nothing to do: reflection here reaches non-public members without it.</summary>
        public static void SetAccessible(MemberInfo member, bool accessible)
        {
        }
    }

    /// <summary>The parameter types of a method.</summary>
    public class IlrMethodInfoAdapter
    {
        private readonly ParameterInfo[] parameters;

        public IlrMethodInfoAdapter(ParameterInfo[] parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>The parameter types in declaration order.</summary>
        public Type[] GetTypes()
        {
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                types[i] = parameters[i].ParameterType;
            return types;
        }
    }
}
