/*
 * Hands out the ISoldemex instance held by NativeSoldemex; the private constructor throws, so only
 * the static members are usable.
 */
namespace Soldemex {

	using NativeSoldemex = Soldemex.Legacy.NativeSoldemex;
	
	public sealed class SoldemexFactory {
		private SoldemexFactory() {
			throw new System.SystemException("Not to be instantiated");
		}
		
		public static ISoldemex DefaultInstance
		{
			get
			{
				return NativeSoldemex.Instance_onlyToBeCalledFromSoldemexFactoryClass;
			}
		}
		
		/// <summary>
		/// Callers enter one at a time under the method-level lock, and each gets whatever
		/// DefaultInstance returns.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static ISoldemex CreateSoldemex() {
			return DefaultInstance;
		}
	}
}
