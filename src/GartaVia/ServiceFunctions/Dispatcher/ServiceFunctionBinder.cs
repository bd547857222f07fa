/*
 * Picks which method or property of a service-function class a call by name should reach, and
 * adapts the call's arguments to fit it. The constructor records the class, the requested name,
 * the arguments and their runtime types. SelectMethod finds candidates with the same name and
 * scores each by how many arguments need conversion. It keeps the lowest score and packs any
 * params tail into a typed array. Invoke must come after SelectMethod, because it passes the
 * arguments SelectMethod prepared; SelectProperty is the lookup used when no method has the name,
 * and the Binder overrides supply the numeric conversions reflection uses while invoking.
 */
namespace GartaVia.ServiceFunctions.Dispatcher
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Linq;
    using System.Collections.Generic;
    using Soldemex.Legacy;

    internal class ServiceFunctionBinder : Binder
    {
        /// <summary>
        /// The arguments exactly as the caller gave them; _parameterTypes holds their runtime types
        /// at the same positions.
        /// </summary>
        private readonly object[] _givenParameters;
        private readonly string _methodname;
        private readonly Type[] _parameterTypes;
        private readonly Type _sfclass;
        /// <summary>
        /// Null until SelectMethod picks a method; after that it holds either the given arguments
        /// or a copy whose params tail is packed into an array.
        /// </summary>
        private object[] _convertedParameters;


        public ServiceFunctionBinder(Type sfclass, string methodname, object[] parameters)
        {
            _sfclass = sfclass;
            _methodname = methodname;
            _givenParameters = parameters;
            // Each argument must be non-null, because GetType on a null element would throw here.
            _parameterTypes = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                _parameterTypes[i] = parameters[i].GetType();
        }

        #region implement of Binder

        /// <summary>
        /// Every Binder member except ChangeType forwards unchanged to Type.DefaultBinder.
        /// </summary>
        public override FieldInfo BindToField(BindingFlags bindingAttr, FieldInfo[] match, object value,
                                              CultureInfo culture)
        {
            return Type.DefaultBinder.BindToField(bindingAttr, match, value, culture);
        }

        public override MethodBase BindToMethod(BindingFlags bindingAttr, MethodBase[] match, ref object[] args,
                                                ParameterModifier[] modifiers
                                                , CultureInfo culture, string[] names, out object state)
        {
            return Type.DefaultBinder.BindToMethod(bindingAttr, match, ref args, modifiers, culture, names, out state);
        }

        /// <summary>
        /// Adds three numeric conversions ahead of the default binder: Double to Int32 or Int64 by
        /// a truncating cast, and Int32 to Double. For example, 2.7 becomes the Int32 2. A value
        /// already of the target type, or bound for object, is returned as it is.
        /// </summary>
        public override object ChangeType(object value, Type type, CultureInfo culture)
        {
            Type originalCls = value.GetType();

            if (originalCls == type || type == typeof (object))
                return value;
            if (type == typeof (Int32))
            {
                if (originalCls == typeof (Double))
                {
                    return (Int32) (Double) value;
                }
            }
            else if (type == typeof (Int64))
            {
                if (originalCls == typeof (Double))
                {
                    return (Int64) (Double) value;
                }
            }
            else if (type == typeof (Double))
            {
                if (originalCls == typeof (Int32))
                    return (Double) (Int32) value;
            }


            // Every other pair, including the pointer and record targets that IsConvertibleTo
            // accepts, goes to the default binder.
            return Type.DefaultBinder.ChangeType(value, type, culture);
        }

        public override void ReorderArgumentArray(ref object[] args, object state)
        {
            Type.DefaultBinder.ReorderArgumentArray(ref args, state);
        }

        public override MethodBase SelectMethod(BindingFlags bindingAttr, MethodBase[] match, Type[] types,
                                                ParameterModifier[] modifiers)
        {
            return Type.DefaultBinder.SelectMethod(bindingAttr, match, types, modifiers);
        }

        public override PropertyInfo SelectProperty(BindingFlags bindingAttr, PropertyInfo[] match, Type returnType,
                                                    Type[] indexes, ParameterModifier[] modifiers)
        {
            return Type.DefaultBinder.SelectProperty(bindingAttr, match, returnType, indexes, modifiers);
        }

        #endregion

        #region

        /// <summary>
        /// Decides whether an argument type may fill a parameter type during scoring. It mirrors
        /// ChangeType for the numeric pairs, and it also lets an Int64 or a SoldemexPointer fill
        /// any of the listed legacy object and record types.
        /// </summary>
        private bool IsConvertibleTo(Type original, Type target)
        {
            if (original == target || target == typeof (object))
                return true;
            if (original == typeof (SoldemexPointer) || original == typeof(Int64))
            {
                return new[]
                           {
                               typeof (Int64), typeof (SoldemexPointer),
                               typeof (NObject), typeof (NDescription),
                               typeof (NRecord), typeof (NStringRecord),
                               typeof (NIntegerRecord), typeof (NDoubleRecord)
                           }.Contains(target);
            }
            if (original == typeof (Double)) return (target == typeof (Int32) || target == typeof (Int64));
            if (original == typeof (Int32)) return (target == typeof (Double));
            return false;
        }

        /// <summary>
        /// Returns null only when the class has no method with the requested name, which lets
        /// Dispatch fall back to properties. If methods with that name exist but none fits, or
        /// several fit equally well, GetClosestMatch throws instead.
        /// </summary>
        internal MethodBase SelectMethod()
        {
            MethodInfo[] methods = FindMatchingMethods();

            if (methods.Length == 0)
            {
                return null;
            }
            var matchingMethod = GetClosestMatch(methods);
            // Must run before Invoke, which reads the arguments prepared here.
            ConvertInputParametersToMatchWhatMethodExpects(matchingMethod);
            return matchingMethod;
        }

        private void ConvertInputParametersToMatchWhatMethodExpects(MethodInfo matchingMethod)
        {
            // Only a params method needs repacking. For any other method the given arguments pass
            // through unchanged, and reflection converts them during Invoke through this binder's
            // ChangeType.
            if (IsVarargMethod(matchingMethod))
            {
                ParameterInfo[] parameters = matchingMethod.GetParameters();
                Type varargElType = parameters.Last().ParameterType.GetElementType();
                object[] convertedParams = new object[parameters.Length];
                // Fixed arguments are copied without conversion, and the count of trailing
                // arguments sizes the params array. For Foo(int a, params double[] r) called with
                // (2.0, 1, 3), 2.0 is copied and r becomes a double array of 3 - 2 + 1 = 2
                // elements, holding 1.0 and 3.0.
                Array.Copy(_givenParameters, convertedParams, parameters.Length - 1);
                Array varargs = Array.CreateInstance(varargElType, _givenParameters.Length - parameters.Length + 1);
                for (int i = 0; i < varargs.Length; i++)
                {
                    varargs.SetValue(ChangeType(_givenParameters[parameters.Length - 1 + i], varargElType, null), i);
                }
                convertedParams[convertedParams.Length - 1] = varargs;

                _convertedParameters = convertedParams;
            }
            else
            {
                _convertedParameters = _givenParameters;
            }
        }

        /// <summary>
        /// Maps the number of best-scoring methods to an outcome. None means the name exists but no
        /// overload accepts the arguments, one is the answer, and more than one is an ambiguity
        /// error.
        /// </summary>
        private MethodInfo GetClosestMatch(MethodInfo[] methods)
        {
            var closestMethods = FindClosestMatches(methods);

            switch (closestMethods.Length)
            {
                case 0:
                    throw new ServiceFunctionDispatchException(
                        "Could not match parameters to " + _sfclass.Name + "." + _methodname,
                        ServiceFunctionDispatchException.ServiceFunctionDispatchErrorCode.UnfitParameters);
                case 1:
                    return closestMethods[0];
                default:
                    throw new ServiceFunctionDispatchException("Ambiguous match for " + _sfclass.Name + "." + _methodname,
                                                               ServiceFunctionDispatchException.
                                                                   ServiceFunctionDispatchErrorCode.AmbiguousMatch);
            }
        }

        /// <summary>
        /// Drops methods scored -1, then returns every method that shares the lowest score, so a
        /// tie yields more than one. For example, Foo(int) and Foo(long) called with one Double
        /// both score 1 and become ambiguous.
        /// </summary>
        private MethodInfo[] FindClosestMatches(MethodInfo[] methods)
        {
            var methodsWithDistance =
                (from m in methods select new {method = m, distance = CalculateDistance(m)})
                    .Where(d => d.distance >= 0)
                    .OrderBy(d => d.distance);

            if (methodsWithDistance.Count() > 0)
            {
                var minDistance = methodsWithDistance.Min(d => d.distance);
                return (from d in methodsWithDistance where d.distance == minDistance select d.method).ToArray();
            }

            return new MethodInfo[0];
        }

        /// <summary>
        /// Scores a method as -1 when it cannot take the arguments. Otherwise it adds one point for
        /// each fixed argument whose type differs but converts, plus one point for being a params
        /// method. An exact match without params therefore scores 0 and beats a params overload.
        /// </summary>
        private int CalculateDistance(MethodInfo method)
        {
            var parameters = method.GetParameters();
            var parameterClasses = (from m in parameters select m.ParameterType).ToArray();
            int distance = 0;
            bool isVararg = IsVarargMethod(method);
            // A params method accepts any argument count from its fixed count upward, including an
            // empty params tail; any other method needs an exact count.
            if (_parameterTypes.Length != parameters.Length)
            {
                if (isVararg)
                {
                    if (_parameterTypes.Length < parameters.Length - 1)
                        return -1; // # of provided fewer than required
                }
                else
                {
                    return -1; // counts mismatched
                }
            }
            Type original;
            for (var pos = 0; pos < parameterClasses.Length; pos++)
            {
                // The params slot is scored in the separate loop below, where its element type is
                // the target.
                if (isVararg && pos == parameterClasses.Length - 1)
                {
                    continue; // skip vararg
                }
                Type target = parameterClasses[pos];
                Type providedTypeOfSuppliedArg = _parameterTypes[pos];
                if (isVararg && pos == parameterClasses.Length - 1)
                {
                    target = target.GetElementType();
                }
                if (target != providedTypeOfSuppliedArg)
                {
                    if (IsConvertibleTo(providedTypeOfSuppliedArg, target))
                    {
                        distance += 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            if (isVararg)
            {
                // Example: Foo(int a, params double[] r) called with (2.0, 1, 3) scores 1 for
                // converting 2.0 to Int32 and 1 for being params, then passes the tail check, for
                // a total of 2.
                ++distance;
                original = parameterClasses.Last().GetElementType();
                // Starts at the params slot, so every argument packed into the params array is
                // checked.
                for (var pos = parameterClasses.Length - 1; pos < _parameterTypes.Length; pos++) // check vararg part
                {
                    // The tail check only accepts or rejects; converted tail elements add no
                    // further points.
                    if (!IsConvertibleTo(_parameterTypes[pos], original)) return -1;
                }
            }
            return distance;
        }

        /// <summary>
        /// A method counts as params when its last parameter carries ParamArrayAttribute, which the
        /// C# params keyword emits.
        /// </summary>
        private static bool IsVarargMethod(MethodInfo m)
        {
            var parameters = m.GetParameters();
            return parameters.Length > 0 && parameters.Last().GetCustomAttributes(typeof (ParamArrayAttribute), false).Length > 0;
        }

        /// <summary>
        /// Without BindingFlags.Public, GetMethods returns only non-public members, so the service
        /// functions are the class's non-public static and instance methods.
        /// </summary>
        private MethodInfo[] FindMatchingMethods()
        {
            // include static methods as well.
            var methodsInSFClass = _sfclass.GetMethods(BindingFlags.IgnoreCase | BindingFlags.Instance
                                                       | BindingFlags.Static | BindingFlags.NonPublic);
            return SelectNamedMembers(methodsInSFClass);
        }

        /// <summary>
        /// Returns null when no property has the name and the single match when exactly one does;
        /// several matches throw an ambiguity error.
        /// </summary>
        internal PropertyInfo SelectProperty()
        {
            var props = FindMatchingProperties();

            switch (props.Length)
            {
                case 0:
                    return null;
                case 1:
                    return props[0];
                default:
                    throw new ServiceFunctionDispatchException(
                        "Ambiguous match for " + _sfclass.Name + "." + _methodname,
                        ServiceFunctionDispatchException.ServiceFunctionDispatchErrorCode.AmbiguousMatch);
            }
        }

        private PropertyInfo[] FindMatchingProperties()
        {
            // include static methods as well.
            var propertiesInSFClass = _sfclass.GetProperties(BindingFlags.IgnoreCase | BindingFlags.Instance
                                                             | BindingFlags.Static | BindingFlags.NonPublic);
            return SelectNamedMembers(propertiesInSFClass);
        }


        /// <summary>
        /// Matches names case-insensitively by comparing their upper-cased forms, and excludes any
        /// member marked with NoServiceAttribute.
        /// </summary>
        private T[] SelectNamedMembers<T>(T[] members)
            where T : MemberInfo
        {
            var methodInUpperCase = _methodname.ToUpper();
            IEnumerable<T> correctlyNamedMethods =
                (from m in members
                    where m.Name.ToUpper() == methodInUpperCase
                          && !Attribute.IsDefined(m, typeof (NoServiceAttribute))
                    select m);
            return correctlyNamedMethods.ToArray();
        }

        #endregion

        #region invokation

        /// <summary>
        /// Passes this binder so that reflection can apply ChangeType to arguments whose type
        /// differs from the parameter's.
        /// </summary>
        internal object Invoke(object invokee, MethodBase method)
        {
            return method.Invoke(invokee,
                                 BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static |
                                 BindingFlags.NonPublic | BindingFlags.InvokeMethod, this, _convertedParameters, null);
        }

        #endregion
    }
}
