using C5;
using GartaVia;
using GartaVia.Geometry;
using Point3D=GartaVia.Geometry.Point3D;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Service functions for finite element method.<br>
	/// Terminal id: FEM<br>
	/// A 'pseudo' class mixin by hand code, complement to generated
	/// class FEMWrapper
	///</summary>
	public sealed class FEMExt
	{
		private FEMExt()
		{
		}

		///<summary>
		///Get warping
		///</summary>
		///<param name="p1">Corner point 1</param>
		///<param name="p2">Corner point 2</param>
		///<param name="p3">Corner point 3</param>
		///<param name="p4">Corner point 4</param>
		///<param name="method">
		/// <list type="table">
		/// <item>
		/// <term>WARP_METHOD_GEN</term>
		/// <description>1 = General method - Uses present height of the points. Step 0.01m</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_PAN</term>
		/// <description>2 = Panama Canal method - Uses present height of the points. Step 0.1m</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_SUEZ</term>
		/// <description>3 = Suez Canal method - Uses present height of the points. Step 0.1m</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_P_AD20</term>
		/// <description>4 = Panama Admeasurement 20 method - Uses height of the points at even draught 20m. Step 0.1m</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_S_AD15</term>
		/// <description>5 = Suez Admeasurement 15 method (LD overriding normal calculation method) - Uses height of the points at even draught 15m. Step 0.1m</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_GEN_K</term>
		/// <description>6 = K general method - Specify control points to warping. Step 0.1m. See function pointea UFEMARE.</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_P_AD20_K</term>
		/// <description>7 = Panama Admeasurement 20 K method) - Specify control points to warping. Step 0.1m. See function pointea UFEMARE.</description>
		/// </item>
		/// <item>
		/// <term>WARP_METHOD_GEN_EVEN</term>
		/// <description>8 = General even trim method - Uses height of the points at even draught at three times the plating thichness. Step 0.01m </description>
		/// </item>
		/// </list>
		/// </param>
		/// <returns></returns>
		public static double GetWarping(Point3D p1, Point3D p2, Point3D p3, Point3D p4, int method)
		{
			double[] x = new double[]{p1.X, p2.X, p3.X, p4.X};
			double[] y = new double[]{p1.Y, p2.Y, p3.Y, p4.Y};
			double[] z = new double[]{p1.Z, p2.Z, p3.Z, p4.Z};
			return FEMWrapper.GetWarping(x, y, z, method);
		}

		/// <summary>
		/// FEMSRT common area variable
		/// </summary>
		public static IIndexed<string> SelectedObjects
		{
			get
			{
				int[] type = new int[1];
				double[] value = new double[1];
				// Transporter slot 9 belongs to FEMSRT.
				JStringTransporter transporter = JStringTransporter.GetStringTransporter(9); // FEMSRT = 9
				int ret0 = FEMWrapper.VariableFromCommonArea("FEMSRT", type, value, (string[])transporter);
				// Type code 1 is required; anything else throws.
				if (ret0 != 1)
				{
					throw new SoldemexRuntimeException("Incorrect type of common area variable");
				}
				// The returned type slot carries the record reference of the string list.
				NStringRecord nsr = (NStringRecord)NRecord.Create(type[0]);
				IList<string> objs = CollectionConvertor.ToC5(nsr.GetValues());
				// Duplicates are dropped by the hashed list; order of first appearance is kept.
				if (objs.Count == 0) return new HashedArrayList<string>(0);
				IIndexed<string> col = new HashedArrayList<string>();
				foreach (string s in objs)
				{
					col.Add(s);
				}
				return col;
			}
		}

		/// <summary>
		/// FEMMNA common area variable
		/// </summary>
		public static string CurrentModelName
		{
			get
			{
				// Transporter slot 33 belongs to FEMMNA.
				JStringTransporter transporter = JStringTransporter.GetStringTransporter(33); // FEMMNA = 33
				int[] type = new int[1];
				double[] value = new double[1];
				int ret0 = FEMWrapper.VariableFromCommonArea("FEMMNA", type, value, (string[])transporter);
				// Type code 3 is required; anything else throws.
				if (ret0 != 3)
				{
					throw new SoldemexRuntimeException("Incorrect type of common area variable");
				}
				return transporter.OutString;
			}
		}
	}
}
