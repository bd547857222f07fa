using System;
using C5;
using GartaVia.Geometry;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;
using Soldemex.Util.Measure;

namespace GartaVia.Steel.Legacy
{

	/// <summary>
	/// NProfileSectionBase is for accessing the datastructures of profiles.
	/// It is used also by some geometric objects.
	/// </summary>
	public class NProfileSectionBase : IProfileSection
	{	
		/// <summary>
		/// Each instance keeps its own cache of cross-section properties keyed by corrosion values;
		/// a null or empty profile id is rejected.
		/// </summary>
		internal NProfileSectionBase(string profid)
		{
			_csProp = new HashDictionary<LongArrayKey, CrossSectionProperties>();

			if(profid == null || profid.Length==0)
				throw new ArgumentException("Profile required");
			_profid = profid;
		}

		#region IProfileSection Members
		/// <summary>
		/// Profile identifier that looks like "SBULB-17.5 5.5/ -4"
		/// </summary>
		public virtual string ProfileId
		{
			get { return _profid; }
		}


		/// <summary>
		/// Identifier that looks like "SBULB" of the Profile "SBULB-17.5 5.5/ -4"
		/// </summary>
		public virtual string Id
		{
			get 
			{ 
				// Pdata position 0 holds the profile type name; numeric parameters start at
				// position 1.
				return (string)ST.Pdata(_profid, 0);
			}
		}

		/// <summary>
		/// Length of the moulded profile, that is, the length without sniped returns
		/// </summary>
		public virtual double MouldedLength
		{
			get 
			{
				return ST.Pdata(_profid, "SLEN");
			}
		}
	
		/// <summary>
		/// Length of the real profile
		/// </summary>
		public virtual double RealLength
		{
			get 
			{
				return ST.Pdata(_profid, "LWALL");
			}
		}

		/// <summary>
		/// TThe parameters of this profile
		/// </summary>
		/// <geninclude />
		public virtual double[] Parameters
		{
			get 
			{
				int count = ParameterCount;
				double [] par = new double[count];

				for(int i=0;i<count;i++)
				{
					par[i] = (double)ST.Pdata(_profid, i+1);
				}

				return par;
			}
		}

		/// <summary>
		/// The number of parameters in this profile
		/// </summary>
		public virtual int ParameterCount
		{
			get 
			{
				int count=0;
				int index=0;
				string str = _profid;
				string delimStr = Delimiter;
				index = str.IndexOf(delimStr);
				while(index >= 0)
				{
					count++;
					index = ILOG.J2CsMapping.Util.StringUtil.IndexOf(str, delimStr, index + 1);
				}
				return count;
			}
		}

		/// <summary>
		/// Delimiter used in profile and bracket ids
		/// </summary>
		public virtual string Delimiter
		{
			get 
			{
				return (string)STExt.VarFromCommonArea("STPDEL");
			}
		}


		/// <summary>
		/// Curve that represents this profile. This curve is created from the database
		/// everytime this attribute os queried, and should not be removed or changed by the user
		/// If you need to modify the curve call the Clone method.
		/// </summary>
		/// <geninclude />
		public virtual ICurve MoldedShape
		{
			get
			{	// Search the axes of the profile into the database, no removes
				// A new native curve is created on every call, so each access returns a separate
				// object.
				long result= ST.Profile(_profid, 0, "");
				return new Geometry.Legacy.NCurve(result);
			}
		}

		/// <summary>
		/// Curve that represents this profile after corrosion is applied. This curve is created 
		/// from the database everytime this attribute os queried, and should not be removed or changed 
		/// by the user. If you need to modify the curve call the Clone method.
		/// </summary>
		/// <geninclude />
		public virtual ICurve RealShape
		{
			get 
			{
				// Search the axes of the profile into the database, no removes
				long result= ST.Profile(_profid, 0, "T");
				return new Geometry.Legacy.NCurve(result);
			}
		}

		/// <summary>
		/// Returns the maximum extent of this profile
		/// </summary>
		/// <geninclude />
		public virtual Rectangle BoundingRectangle
		{
			get 
			{
				double xMin = ST.Pdata(_profid, "XMIN");
				double yMax = ST.Pdata(_profid, "YMAX");
				double xMax = ST.Pdata(_profid, "XMAX");
				double yMin = ST.Pdata(_profid, "YMIN");

				return new Rectangle(xMin, yMax, xMax, yMin);
			}
		}

		/// <summary>
		/// Returns the area of this profile
		/// </summary>
		public virtual double SectionArea
		{
			get
			{ 
				// The uncorroded values are those computed and cached for corrosion and plate
				// corrosion both zero.
				return GetProperties(0, 0).SectionArea;
			}
		}

		/// <summary>
		/// The center off gravity for the profile in coordinates corresponding to the global x and y axes of the main object.
		/// </summary>
		public virtual Point2D CenterOfGravity
		{
			get
			{
				return GetProperties(0, 0).CenterOfGravity;
			}
		}

		/// <summary>
		/// Moment of inertia for the profile about the axis passing through the profiles center of gravity
		/// corresponding to the U coordinate axis, i.e. the direction of the profile as given by its definition.
		/// </summary>
		public virtual IMeasurable MomentOfInertiaU
		{
			get
			{
				return new Measure(GetProperties(0, 0).MomentOfInertiaU, Unit.CENTIMETER_4);
			}
		}

		/// <summary>
		/// Moment of inertia for the profile about the axis passing through the profiles center of gravity
		/// corresponding to the V coordinate axis, i.e. the transverse direction of the profile
		/// as given by its definition.
		/// </summary>
		public virtual IMeasurable MomentOfInertiaV
		{
			get
			{
				return new Measure(GetProperties(0, 0).MomentOfInertiaV, Unit.CENTIMETER_4);
			}
		}

		/// <summary>
		/// The center off gravity for the profile in coordinates corresponding to the global x and y axes of the main object.
		/// </summary>
		/// <param name="corrosion">Corrosion</param>
		/// <param name="plateCorrosion">Plate Corrosion</param>
		/// <returns>Center of gravity</returns>
		public virtual Point2D GetCenterOfGravity(double corrosion, double plateCorrosion)
		{
			return GetProperties(corrosion, plateCorrosion).CenterOfGravity;
		}

		/// <summary>
		/// Moment of inertia for the profile about the axis passing through the profiles center of gravity
		/// corresponding to the U coordinate axis, i.e. the direction of the profile as given by its definition
		/// with the corrosion settings given as parameters.
		/// </summary>
		/// <param name="corrosion">Corrosion</param>
		/// <param name="plateCorrosion">Plate Corrosion</param>
		/// <returns>Moment of inertia</returns>
		public virtual IMeasurable GetMomentOfInertiaU(double corrosion, double plateCorrosion)
		{
			return new Measure(GetProperties(corrosion, plateCorrosion).MomentOfInertiaU, Unit.CENTIMETER_4);
		}

		/// <summary>
		/// Moment of inertia for the profile about the axis passing through the profiles center of gravity
		/// corresponding to the V coordinate axis, i.e. the transverse direction of the profile as given by
		/// its definition with the corrosion settings given as parameters.
		/// </summary>
		/// <param name="corrosion">Corrosion</param>
		/// <param name="plateCorrosion">Plate Corrosion</param>
		/// <returns>Moment of inertia</returns>
		public virtual IMeasurable GetMomentOfInertiaV(double corrosion, double plateCorrosion)
		{
			return new Measure(GetProperties(corrosion, plateCorrosion).MomentOfInertiaV, Unit.CENTIMETER_4);
		}

		/// <summary>
		/// The area of the cross-section of the profile using the corrosion settings 
		/// given as parameters.
		/// </summary>
		/// <param name="corrosion">Corrosion</param>
		/// <param name="plateCorrosion">Plate Corrosion</param>
		/// <returns>Area</returns>
		public virtual double GetSectionArea(double corrosion, double plateCorrosion)
		{
			return GetProperties(corrosion, plateCorrosion).SectionArea;
		}

		/// <summary>
		/// Calculates cross section properties with corrosion settings given as parameters.
		/// </summary>
		/// <param name="corrosion">Corrosion</param>
		/// <param name="plateCorrosion">Plate Corrosion</param>
		/// <returns>Area properties</returns>
		public virtual CrossSectionProperties GetProperties(double corrosion, 
			double plateCorrosion)
		{
			LongArrayKey key = GetKey(corrosion, plateCorrosion);
			
			CrossSectionProperties properties = _csProp.Get(key);
			
			if(properties == null)
			{
				double[] csProp = GetCSProperties(corrosion, plateCorrosion);

				properties = new CrossSectionProperties(
					csProp[0],
					csProp[1],
					csProp[2],
					csProp[3],
					csProp[4],
					csProp[5],
					Unit.CENTIMETER_4);

				// Each result is cached per rounded corrosion pair, so repeated queries do not
				// call the native routine again.
				_csProp.Add(key, properties);
			}
			
			return properties;
		}

		private LongArrayKey GetKey(double corrosion, double plateCorrosion)
		{
			 // Corrosion is scaled by 10000 and rounded, so values closer than 0.00005 share a
			 // cache entry; for example 0.00012 and 0.000118 both map to 1.
			 return new LongArrayKey(
				new long[]
					{
						(long)Math.Round(10000 * corrosion), (long)Math.Round(10000 * plateCorrosion)
					}
				);
		}

		private double[] GetCSProperties(double corrosion, double plateCorrosion)
		{
			double[] result = new double[6];
			// The native routine fills six values in place, and the constructor above reads them
			// by position 0 to 5.
			ST.Csprop(_profid, corrosion, plateCorrosion, result);
			return result;
		}
			
		#endregion

		#region private_fields 
		private readonly string _profid;

		private readonly IDictionary<LongArrayKey, CrossSectionProperties> _csProp;
		#endregion

	}
}
