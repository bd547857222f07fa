namespace Soldemex.Util.Observer
{
	/// <summary>A listener that an event source updates with the event's parameters.</summary>
	public interface IGenericListener
	{
		/// <summary>Handles an update; the meaning of the parameters is the source's.</summary>
		bool Update(params object[] parameters);
	}
}
