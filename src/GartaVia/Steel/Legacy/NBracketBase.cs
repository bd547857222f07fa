using GartaVia.Geometry;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Legacy
{
	/// <summary>
	/// NBracketBase is an abstract class for brackets
	/// </summary>
	public class NBracketBase : NSteelObject, IBracket
	{
		/// <summary>
		/// Resolves the geometric index from the stid and delegates, so the index-0 check below
		/// also covers this path.
		/// </summary>
		internal NBracketBase(
			string stid,
			NMainObject mo,
			ISteelModel model) 
			: this( 
				STExt.IndexFromStid(stid), 
				stid, 
				mo, 
				model )
		{ }

		internal NBracketBase(
			int index, 
			string stid, 
			NMainObject mo,
			ISteelModel model) : base(stid, model)
		{
			_material = null;
			_index = index;
			// Index 0 means the native side does not know the stid; construction fails rather than
			// producing a bracket that cannot be queried.
			if (_index == 0)
				throw new SoldemexRuntimeException("unknown object "+stid);

			_mainObject = mo;
		}
			
		#region IBracket Members

		/// <summary>
		/// Area of this bracket
		/// </summary>
		public virtual double Area
		{
			get 
			{ 
				// All typed quantities cast the native result directly, so an unknown or null
				// quantity throws instead of returning a default.
				return (double)GetQuantity("AREA"); 
			}
		}

        /// <summary>
        /// Center of gravity of this bracket
        /// </summary>
        public virtual Point3D CenterOfGravity
        {
            get 
            {
                double x = (double)GetQuantity("XCG");
                double y = (double)GetQuantity("YCG");
                double z = (double)GetQuantity("ZCG");
                return new Point3D(x, y, z); 
            }
        }

		private IMaterial _material;
		/// <summary>
		/// The material of this bracket
		/// </summary>
		public virtual IMaterial Material 
		{
			get 
			{ 
				// The material is looked up once and cached; a later change of the bracket
				// material is not seen by this instance.
				if(_material==null)
				{
					string materialName = (string)GetQuantity("MAT");
					_material = SteelModel.GetMaterial(materialName);
				}
				return _material; 
			}
		}

		/// <summary>
        /// The plate thickness of this bracket
		/// </summary>
		public virtual double Thickness
		{
			get 
			{ 
				return (double)GetQuantity("PLTH"); 
			}
		}

		/// <summary>
		/// Weight of this bracket
		/// </summary>
		public virtual double Weight
		{
			get 
			{ 
				return (double)GetQuantity("W"); 
			}
		}

		#endregion

		#region SteelObject Members
		/// <summary>
		/// Returns the quantity of identifier <em>quantity</em>
		/// </summary>
		/// <param name="quantity">
		/// String identifier describing the quantity of interest</param>
		/// <returns>The requested quantity, or null if the identifier <em>quantity</em> is not known
		/// </returns>
		/// <geninclude />
		public override object GetQuantity(string quantity)
		{
			return STExt.GetBracketQuantity(_mainObject.Index, _index, quantity);
		}

        /// <summary>
        /// Contour curve of this bracket
        /// <geninclude />
        /// </summary>
        public virtual ICurve BracketContour
        {
            get
            { 
                return STExt.GetGeometryAsCurve(ID, 0, 0, ""); 
            }
        }

		/// <summary>
		/// STd code name, e.g. "G2X3"
		/// <geninclude />
		/// </summary>
		public virtual string BracketName
		{
			get 
			{ 
				object res=GetQuantity("BRACKET");
				// A missing bracket name is returned as an empty string rather than null.
				if(res==null) return "";
				return (string)res; 
			}
		}

		/// <summary>
		/// Returns the bracket id, e.g. "G2X3-1.0/2.0/3.0/.../-1.0/.../. 
		/// <geninclude />
		/// </summary>
		public virtual string BracketId
		{
			get
			{
				return (string) GetQuantity("BRID");
			}
		}


		/// <summary>
		/// Short form of bracket id that looks like: G3X2-2.0/3.0 
		/// <geninclude />
		/// </summary>
		public virtual string ShortId
		{
			get
			{
				string str = BracketId;
				string delimStr = Delimiter;
				// Everything before the first delimiter is returned; if the id has no delimiter,
				// IndexOf yields -1 and Substring throws.
				return str.Substring(0, str.IndexOf(delimStr));
			}
		}


		/// <summary>
		///  The parameters of the bracket
		/// </summary>
		/// <geninclude />
		public virtual double[] Parameters
		{
			get
			{
				string str = BracketId;
				int paramCount = ParameterCount;
				double[] res = new double[paramCount];
				for(int i=0;i<paramCount;i++)
				{
					// Pdata is queried with 1-based positions; position 0 is not part of the
					// parameter list.
					res[i] = (double)ST.Pdata(str, i+1);
				}
				return res;
			}
		}

		private string Delimiter
		{
			get
			{
				return (string)STExt.VarFromCommonArea("STPDEL");
			}
		}

		/// <summary>
		/// The parameter count equals the number of delimiter occurrences, so each parameter is
		/// taken to follow one delimiter.
		/// </summary>
		private int ParameterCount
		{
			get
			{
				int count=0;
				int index=0;
				string str = BracketId;
				string delimStr = Delimiter;
				index = str.IndexOf(delimStr);
				while(index >= 0)
				{
					count++;
					// Each search starts one character past the previous hit; with a delimiter
					// longer than one character, overlapping occurrences are also counted.
					index = ILOG.J2CsMapping.Util.StringUtil.IndexOf(str, delimStr, index + 1);
				}
				return count;
			}
		}

		/// <summary>
		/// The main object this object belongs to
		/// </summary>
		public override IMainObject MainObject
		{
			get
			{
				return _mainObject;
			}
		}
		#endregion

		#region Internal

		internal int Index
		{
			get
			{
				return _index;
			}
		}
		#endregion

		#region Fields
		// Handle to MainObject
		readonly NMainObject _mainObject;

		// Cached geometric index
		readonly int _index;
		#endregion
	}
}
