namespace Soldemex.Util.Observer
{
	/// <summary>Is told how far a long operation has come.</summary>
	public interface IProgressListener
	{
		void Update(double percentComplete);
	}
}
