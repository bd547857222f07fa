using Soldemex.Legacy;

namespace Soldemex.Legacy
{
	/// <summary>
	/// An interface which an object can implement to provide logic for how to fill itself, typically from a database source.
	/// <p>
	/// Used for example by DatabaseDump to fill an object instance with data from a given IRecord.
	/// @see com.soldemex.dataaccess.DatabaseDump
	/// @see com.soldemex.dataaccess.IRecord
	/// </p>
	/// </summary>
	public interface IRecordFiller
	{
		
		/// <summary>
        /// Fills the instance of implementing class with data from row in the given IRecord.
		/// </summary>
        /// <param name="rec">the IRecord with data</param>
		void  Fill(NRecord rec);
	}
}
