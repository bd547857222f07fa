/// <summary>
/// The running program. Its only implementation is <see cref="Soldemex.Legacy.NativeSoldemex"/>, which
/// <see cref="Soldemex.SoldemexFactory"/> hands out and the users cast to.
/// </summary>
public interface ISoldemex
{
}
