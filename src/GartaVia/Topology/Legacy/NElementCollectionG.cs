using Soldemex.Legacy;

namespace GartaVia.Topology.Legacy
{
	/// <summary>NElementCollectionG</summary>
	/// <remarks>
	/// Elements of the collection create Area and CenterOfGravity through legacy function.
	/// </remarks>	
	public sealed class NElementCollectionG : NElementCollection
	{
        #region Constructors
		public NElementCollectionG(string name, NTopology top, string ifilter, string efilter, string opt)
			: base(name, top, ifilter, efilter, CheckOptions(opt))
		{ }

		private static string CheckOptions(string opt)
		{
            // The "G" option is appended only when missing, so "AB" becomes "ABG" and "G" stays
            // "G". A null opt throws here.
            if (!opt.Contains("G")) return opt + "G";
            else return opt;
		}
        #endregion

        #region Implements C5.IList<NElement> via NElementCollection
		public override IElement Get(int index)
		{
			// A new NElementG is built on each call, so two calls return different instances that
			// are still Equal by collection and index.
			return new NElementG(GetTopology(), this, GetElementRecord(), index);
		}
        #endregion
    }//End NElementCollectionG
}//End Namespace
