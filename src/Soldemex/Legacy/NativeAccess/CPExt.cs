using System.IO;
using C5;
using Soldemex.Util;
using GartaVia;
using GartaVia.Geometry;
using GartaVia.Intactstability.Criteria;
using GartaVia.Shipmodel;
using Point3D=GartaVia.Geometry.Point3D;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Service functions for compartments<br>
	/// Terminal id: CP<br>
	/// mixin by hand code CSharpified
	///</summary>
	public class CPExt
	{
		private CPExt()
		{
		}

		///<summary>
		///Calculates volume of a rectangular floodable part between given z1 and z2.<br>
		/// In the case of quadri-linear compartments, the calculation is a general one.
		///</summary>
		///<param name="comp">Target compartment</param>
		///<param name="point">Any point from the compartment (does not belong to some separated volume)</param>
		///<param name="z">the waterline (WL) from which to calculate the volume</param>
		///<returns>the floodable part of the volume</returns>
		public static double GetVolumeFromBaseLine(ICompartment comp, Point3D point, double z)
		{
			NDescription descr = NDescription.Create();
			try
			{
				NDoubleRecord refpoint = descr.CreateDoubleRecord();
				double[] da = {3.0d, 0.0d, point.X, point.Y, point.Z};
				refpoint.Add(da);
				long drp = refpoint.SoldemexPointer;
				// Calls VOLG of subsystem 3; the result is cast, so a non-double return throws.
				return (double)ServiceFunctionUtil.InvokePlain(SubsystemID.CP, "VOLG", comp.Name, drp, z, 0, 0, "SM");
			}
			finally
			{
				descr.Remove();
			}
		}
	}
}
