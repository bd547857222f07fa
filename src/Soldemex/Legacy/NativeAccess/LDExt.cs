using System;
using C5;
using GartaVia.LoadingConditions.Lightweight;
using GartaVia.LoadingConditions.Lightweight.Legacy;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>LC Extension wrapper and utility class for dealing with Lightweight in SOLDEMEX.</summary>
	public sealed class LDExt
	{
		/// <summary>
		/// See Review and refactoring of GX commands for weighting, 
		/// Option 5.
		/// </summary>
		public static long CreateLightweight(string name)
		{
			// The name is wrapped as "LIGHTWEIGHT(name)", so "A" becomes "LIGHTWEIGHT(A)".
			String cookedName = "LIGHTWEIGHT(" + name + ")";
			return LDWrapper.CreateLightweight(cookedName);
		}

		/// <summary>See Review and refactoring of GX commands for weighting, Option 5.</summary>
		/// <param name="name">the name of the lightweight definition</param>
		/// <param name="version">the version (include/exclude)</param>
		/// <param name="unit">the unit (metric/non-metric)</param>
		/// <returns>the lightweight definition</returns>
		public static ILightweightDefinition GetLightweight(string name, string version, int unit)
		{
			// Same wrapping as CreateLightweight. The returned definition keeps the unwrapped
			// name.
			String cookedName = "LIGHTWEIGHT(" + name + ")";
			long ptr = LDWrapper.GetLightweight(cookedName, version, unit);
			return new NLightweightDefinition(ptr, name);
		}

		public static void SetWeight(long ptr, double weight)
		{
			LDWrapper.SetWeight((SoldemexPointer) ptr, weight);
		}


		public static void SetCenterOfGravity(long ptr, double xcg, double ycg, double zcg)
		{
			LDWrapper.SetCenterOfGravity((SoldemexPointer) ptr, xcg, ycg, zcg);
		}

		public static void SetWeightExtensions(long ptr, double xaft, double xfwd)
		{
			LDWrapper.SetWeightExtensions((SoldemexPointer) ptr, xaft, xfwd);
		}


		public static bool SaveLightweightDefinition(long ptr)
		{
			return LDWrapper.SaveLightweight((SoldemexPointer) ptr);
		}

		public static double GetLightweightMass(long ptr)
		{
			double npve;

			double[] somePek1 = new double[1];
			double[] somePek2 = new double[1];
			double[] somePek3 = new double[1];
			double[] somePek4 = new double[1];
			// Only the first total, the mass, is kept.
			LDWrapper.GetLightweightTotals((SoldemexPointer) ptr, somePek1, somePek2, somePek3, somePek4);
			npve = somePek1[0];
			return npve;
		}

		/// <summary>
		/// Returns the total center of gravity of this <code>ISoldemexLightWeightDefinition</code>.
		/// </summary>
		public static CenterOfGravity GetCenterOfGravity(long ptr)
		{
			// We don't need some of these but the interface forces us.
			double[] a = new double[1];
			double[] lst = new double[1];
			double[] tcg = new double[1];
			double[] vcg = new double[1];
			// The first total, the mass, is not used here.
			LDWrapper.GetLightweightTotals((SoldemexPointer) ptr, a, lst, tcg, vcg);
			CenterOfGravity result = new CenterOfGravity(lst[0], tcg[0], vcg[0]);
			return result;
		}

		public static void SetCenterOfGravity(long ptr, CenterOfGravity cg)
		{
			double xcg = cg.X;
			double ycg = cg.Y;
			double zcg = cg.Z;
			LDWrapper.SetCenterOfGravity((SoldemexPointer) ptr, xcg, ycg, zcg);
		}

		/// <summary>
		/// Will add a new lightweight element with a given name and parameters. Inputs need
		/// to be sanitized before this point.
		///  
		/// @param name name of the lightweight element
		/// @paran weight weight of the lightweight element
		/// @param x x of the center of gravity
		/// @param y y of the center of gravity
		/// @param z z of the center of gravity
		/// @param xAft left-bound x axis extension for weight
		/// @param xFwd right-bound x axis extension for weight
		/// @param length lightweight element length, only relevant for elements that extend over more than 1 computer location area (e.g. turret, piping system)
		/// 
		/// </summary>
		public static void AddElement(long ptr, string name, double weight, double x, double y, double z, double xaft, double xfwd, double length, string text)
		{
			// ptr is not passed on. The element goes to the lightweight the native side holds as
			// current.
			LDWrapper.AddElement(name, weight, x, y, z, xaft, xfwd, length, text);
		}

		/// <summary> Deletes a lightweight element with a given name.</summary>
		public static void DeleteElement(long ptr, string name)
		{
			LDWrapper.DeleteLightweightElement((SoldemexPointer) ptr, name);
		}

		public static void DeleteAllLightweightElements(long ptr)
		{
			LDWrapper.DeleteAllLightweightElements((SoldemexPointer) ptr);
		}

		public static ILightweightElement[] GetElements(long ptr)
		{
			// Get elements from legacy lightweight graph.
			long[] someNameRecord = new long[1];
			long[] someWeightRecord = new long[1];
			long[] someXCoordRecord = new long[1];
			long[] someYCoordRecord = new long[1];
			long[] someZCoordRecord = new long[1];
			long[] someTextRecord = new long[1];
			long[] somexCoordAftRecord = new long[1];
			long[] somexCoordFwdRecord = new long[1];
			LDWrapper.GetElementRecords(
				(SoldemexPointer) ptr,
				someNameRecord,
				someWeightRecord,
				someXCoordRecord,
				someYCoordRecord,
				someZCoordRecord,
				somexCoordAftRecord,
				somexCoordFwdRecord,
				someTextRecord);


			// Each record pointer is wrapped so its values can be read. The casts fail if a record
			// has another type.
			NStringRecord doh1 = (NStringRecord) NRecord.Create(someNameRecord[0]);
			NStringRecord doh2 = (NStringRecord) NRecord.Create(someTextRecord[0]);
			NDoubleRecord doh3 = (NDoubleRecord) NRecord.Create(someWeightRecord[0]);
			NDoubleRecord doh4 = (NDoubleRecord) NRecord.Create(someXCoordRecord[0]);
			NDoubleRecord doh5 = (NDoubleRecord) NRecord.Create(someYCoordRecord[0]);
			NDoubleRecord doh6 = (NDoubleRecord) NRecord.Create(someZCoordRecord[0]);
			NDoubleRecord doh7 = (NDoubleRecord) NRecord.Create(somexCoordAftRecord[0]);
			NDoubleRecord doh8 = (NDoubleRecord) NRecord.Create(somexCoordFwdRecord[0]);
			IList<string> names = CollectionConvertor.ToC5<string>(doh1.GetValues());
			IList<string> texts = CollectionConvertor.ToC5<string>(doh2.GetValues());
			double[] weights = doh3.Values;
			double[] xs = doh4.Values;
			double[] ys = doh5.Values;
			double[] zs = doh6.Values;
			double[] xAfts = doh7.Values;
			double[] xFwds = doh8.Values;

			// Result array.
			ILightweightElement[] result = new ILightweightElement[names.Count];

			// Arrange records into elements.
			for(int i = 0; i < names.Count; i++)
			{
				result[i] = new NLightweightElement(
					names[i],
					weights[i],
					new CenterOfGravity(xs[i], ys[i], zs[i]),
					xAfts[i],
					xFwds[i],
					texts[i]);
			}

			return result;
		}

		// We don't support the variaton weights yet.
		public static void SetDistribution(long ptr, string distribution, double par1)
		{
		}

		public static void SetUserDefinedDistribution(long ptr, double[] u, double[] v)
		{
		}

		public static void SetDimensionalDistribution(long ptr, double[] x, double[] w)
		{
		}

		public static void SetDimensionalDistribution(long ptr, double[] x, double[] y, double[] z, double[] w)
		{
		}

		/// <summary>
		/// Reports the native stability result for the current loading condition.
		/// </summary>
		public static bool CalculateStabilityForLoadingCondition()
		{
			return LDWrapper.CalculateStability();
		}
	}
}
