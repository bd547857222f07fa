/*
 * Holds a resolved method and its prepared argument array, so the call can be made later on an
 * instance, or with null for a static method.
 */
using System;
using System.Reflection;

namespace Soldemex.Legacy.Jservicefunctions.Invoker
{
	/// <summary>
	/// A method bound to its invocation parameters.
	/// </summary>
	public class MethodCurryer
	{
		private readonly MethodInfo _methodToInvoke;
		/// <summary>
		/// Stored as given, so it is the same array object the factory built or received.
		/// </summary>
		private readonly object[] _parameters;

		internal MethodCurryer(MethodInfo m, object[] paras)
		{
			_methodToInvoke = m;
			_parameters = paras;
		}

		public object Invoke(object instance)
		{
			try
			{
				// A TargetInvocationException is unwrapped so callers see the target's own
				// exception. Access failures become a SystemException with an empty message.
				return ILOG.J2CsMapping.Reflect.Helper.Invoke(_methodToInvoke, instance, _parameters);
			}
			catch (MemberAccessException e)
			{
				throw new SystemException(string.Empty, e);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public object Invoke()
		{
			return Invoke(null);
		}

		public MethodInfo Method
		{
			get { return _methodToInvoke; }
		}

		internal object[] Parameters
		{
			get { return _parameters; }
		}
	}
}
