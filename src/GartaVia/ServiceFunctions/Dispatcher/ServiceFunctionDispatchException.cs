/*
 * Carries a dispatch failure together with a code for its cause, so callers can tell an unknown
 * name, unfit arguments and an ambiguous overload apart.
 */
namespace GartaVia.ServiceFunctions.Dispatcher
{
    using System;

    public class ServiceFunctionDispatchException : Exception
    {
        private readonly ServiceFunctionDispatchErrorCode _errorCode;

        /// <summary>
        /// Constructors given no code report Failed.
        /// </summary>
        public ServiceFunctionDispatchException(string message) : this(message,
                                                                        ServiceFunctionDispatchErrorCode.Failed)
        {
        }

        public ServiceFunctionDispatchException(string message, ServiceFunctionDispatchErrorCode errcode)
            : base(message)
        {
            _errorCode = errcode;
        }

        public ServiceFunctionDispatchException(string message, Exception cause, ServiceFunctionDispatchErrorCode errcode)
            : base(message, cause)
        {
            _errorCode = errcode;
        }

        public ServiceFunctionDispatchException(string message, Exception cause)
            : this(message, cause, ServiceFunctionDispatchErrorCode.Failed)
        {
        }

        public ServiceFunctionDispatchErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        /// <summary>
        /// The binder raises AmbiguousMatch and UnfitParameters, the dispatcher raises
        /// NoSuchServiceFunction, and Failed is used wherever no code is given.
        /// </summary>
        public enum ServiceFunctionDispatchErrorCode
        {
            AmbiguousMatch,
            Failed,
            NoSuchServiceFunction,
            UnfitParameters
        }
    }
}
