using GartaVia.Geometry;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Topology.Legacy
{
    ///<summary>NElementG</summary>
    ///<remarks>
    /// Elements which should have area calculated by legacy area calculator.
    /// This gives weird results for general elements but small sagging lines or brackets might not form valid plane vertically or horizontally 
    /// and area and CoG values are not correct using standard Area method from NElement.
    /// This class is provided for that purpose and defines the area and CoG using legacy TPLEX GAREA.
    /// </remarks>
    public sealed class NElementG : NElement
	{
        #region Constructors
        public NElementG(NTopology top, NElementCollection ec, NIntegerRecord elements, int index) : base(top,ec,elements,index)
        {}
        #endregion

        #region Override NElement methods
		protected internal override void SetAreaAndCg() {
			// The collection's area data is set up before every call, which the per-index legacy
			// area call below uses.
			GetElementCollection().InitAreas();
			// The element is passed by collection pointer and index, not by its own pointer, with
			// 1.0e-3 as the first numeric argument.
			double[] aresult = TPLExt.Area(GetTopology().GetSoldemexPointer(), GetElementCollection().GetSoldemexPointer(), this.Index, 1.0e-3, -1.0, -1.0, -1.0, "");
			_area = aresult[3];
			_cg =  new Point3D(aresult[0],aresult[1],aresult[2]);
		}
        #endregion
    }//End NElementG
}//End Namespace
