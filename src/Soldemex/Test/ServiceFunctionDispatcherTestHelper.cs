/*
 * Supplies static and instance members, a NoService method and params overloads as dispatch
 * targets. Calling the parameterless methods flips a flag, and the single-argument methods echo
 * their input back. This lets a test check that dispatch reached the right member and passed its
 * values through.
 */
using GartaVia.ServiceFunctions.Dispatcher;

namespace Soldemex.Test
{
    /// <summary>
    /// Helper class that provides service methods that can be accessed via the reflection API and can be
    /// dispatched by the service function dispatcher for testing purposes.
    /// </summary>
    internal class ServiceFunctionDispatcherTestHelper
    {
        #region SERVICE FUNCTIONS

        #region STATIC METHODS AND PROPERTIES

        static internal void MethodWithNoParametersOrReturnValue()
        {
            MethodWithNoParametersOrReturnValueInvoked = true;
        }

        static internal bool MethodWithNoParametersOrReturnValueInvoked { get; private set; }

        static internal int MethodWithSingleIntParam(int x)
        {
            return x;
        }

        static internal double MethodWithDoubleParam(double x)
        {
            return x;
        }

        static internal int StaticProperty { get; set; }

        #endregion STATIC METHODS AND PROPERTIES

        #region INSTANCE METHODS AND PROPERTY

        /// <summary>
        /// Shared instance created when the type is initialized; being private and readonly, its
        /// reference never changes after that.
        /// </summary>
        static private readonly ServiceFunctionDispatcherTestHelper SERVICE_PROVIDER = new ServiceFunctionDispatcherTestHelper();

        internal void InstanceMethodWithNoParametersOrReturnValue()
        {
            InstanceMethodWithNoParametersOrReturnValueInvoked = true;
        }

        internal bool InstanceMethodWithNoParametersOrReturnValueInvoked { get; private set; }

        internal int InstanceProperty { get; set; }
        #endregion INSTANCE METHODS AND PROPERTY

        #endregion SERVICE FUNCTIONS

        #region NON SERVICE FUNCTIONS

        [NoService]
        internal int NonServiceFunction()
        {
            // Returns a fixed, recognizable 123456 whenever it is invoked.
            return 123456;
        }

        #endregion NON SERVICE FUNCTIONS

        #region VARIABLE PARAMETER LIST

        /// <summary>
        /// Returns the argument count: VarargMethod() gives 0 and VarargMethod(1, "a") gives 2.
        /// </summary>
        internal int VarargMethod(params object[] args)
        {
            return args.Length;
        }

        /// <summary>
        /// Returns 0 for an empty argument list; for example, Sum(5, 0) gives 5.
        /// </summary>
        internal double Sum(params double[] nums)
        {
            double result = 0;
            foreach (var number in nums)
            {
                result += number;
            }
            return result;
        }

        /// <summary>
        /// For a single double argument, C# overload resolution prefers this non-params overload,
        /// so Sum(5) returns 15 instead of 5.
        /// </summary>
        internal double Sum(double x)
        {
            return x + 10;
        }

        #endregion VARIABLE PARAMETER LIST
    }
}
