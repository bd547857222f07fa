/*
 * Routes a call, given as a class name, a member name and arguments, to a registered
 * service-provider object. Register reads each class's static provider instance and stores it
 * under the provider's own runtime type. Dispatch resolves the class name against those types and
 * lets a ServiceFunctionBinder pick a method. When no method has the name, it falls back to
 * reading or writing a property of that name. A class must be registered before any call to it can
 * be dispatched.
 */
namespace GartaVia.ServiceFunctions.Dispatcher
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using GartaVia.ServiceFunctions;

    internal class ServiceFunctionDispatcher
    {
        internal const BindingFlags METHOD_LOOKUP_FLAGS = BindingFlags.IgnoreCase | BindingFlags.Instance
                                                          | BindingFlags.Static | BindingFlags.NonPublic;

        /// <summary>
        /// The class must declare a static non-public field named SERVICE_PROVIDER that holds a
        /// non-null object. That object's runtime type, not the type passed in, becomes the key.
        /// </summary>
        internal void Register(Type classContainingStaticMethodsToBeInvokedAsServiceFunctions)
        {
            Register(GetServiceProviderObject(classContainingStaticMethodsToBeInvokedAsServiceFunctions));
        }

        private void Register(object serviceProvider)
        {
            // Dictionary.Add throws ArgumentException when a provider of the same type is already
            // registered.
            _sfClass2ServiceProviderObject.Add(serviceProvider.GetType(), serviceProvider);
        }

        internal bool IsRegistered(Type klass)
        {
            return _sfClass2ServiceProviderObject.ContainsKey(klass);
        }

        internal object Dispatch(string className, string methodname, params object[] parameters)
        {
            Type sfclass = FindSFClass(className);

            var binder = new ServiceFunctionBinder(sfclass, methodname, parameters);

            // A null result means no method has this name. A method that exists but does not fit
            // throws from the binder instead of reaching the property lookup.
            MethodBase method = binder.SelectMethod();
            if ( method != null )
            {
                return binder.Invoke(_sfClass2ServiceProviderObject[sfclass], method);
            }
            PropertyInfo property = binder.SelectProperty();
            if ( property != null )
            {
                // The argument count chooses the access: none reads the property, one writes it
                // and returns the written value, and more than one is an error.
                switch ( parameters.Length )
                {
                    case 0:
                        return property.GetValue(_sfClass2ServiceProviderObject[sfclass],
                                                 BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static |
                                                 BindingFlags.NonPublic | BindingFlags.GetProperty, binder, null, null);
                    case 1:
                        property.SetValue(_sfClass2ServiceProviderObject[sfclass], parameters[0],
                                          BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static |
                                          BindingFlags.NonPublic | BindingFlags.SetProperty, binder, null, null);
                        return parameters[0];
                    default:
                        throw new ServiceFunctionDispatchException("Too many parameters (" + parameters.Length + ") for " +
                                                                   className + "." + methodname);
                }
            }
            throw new ServiceFunctionDispatchException(
                className + "." + methodname + " not found",
                ServiceFunctionDispatchException.ServiceFunctionDispatchErrorCode.NoSuchServiceFunction);
        }

        private Type FindSFClass(string className)
        {
            // Compares only the short type name, ignoring case, so types with equal names in
            // different namespaces cannot be told apart and the first one enumerated wins.
            IEnumerable<Type> foundTypes = from s in _sfClass2ServiceProviderObject.Keys
                                           where s.Name.ToUpper() == className.ToUpper()
                                           select s;
            if ( foundTypes.Count() == 0 )
            {
                throw new ServiceFunctionDispatchException("Could not find " + className);
            }
            return foundTypes.First();
        }

        private static object GetServiceProviderObject(Type klass)
        {
            var serviceProviderField = klass.GetField("SERVICE_PROVIDER",
                                                      BindingFlags.Static | BindingFlags.NonPublic);
            // Returns null when the field is absent.
            return serviceProviderField == null ? null : serviceProviderField.GetValue(null);
        }

        private readonly Dictionary<Type, object> _sfClass2ServiceProviderObject =
            new Dictionary<Type, object>();
    }
}
