/*
 * Wraps a native steel object identified by a string id. Its kind is derived from the id's prefix,
 * and its quantities are fetched through the abstract GetQuantity. The list of available
 * quantities is queried natively and rebuilt on every access. The bounding box and the main object
 * are both derived from named quantities, and only the main object is cached.
 */
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Legacy;
using NativeAccess = Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Legacy
{
    public abstract class NSteelObject : ISteelObject
    {
        private readonly ISteelModel _model;
        private readonly string _stid;
        private IMainObject _mainObject;

        internal NSteelObject(string stid, ISteelModel model)
        {
            _mainObject = null;
            _stid = stid;
            _model = model;
        }

        public virtual SteelObjectType ObjectType
        {
            get
            {
                // The prefix is checked after upper-casing and trimming, so "p:12 " is read as
                // "P:12" and yields PLATE. Any id without a listed prefix is treated as a main
                // object.
                string id = _stid.ToUpper().Trim();
                if (id.StartsWith("S:"))
                    return SteelObjectType.STIFFENER;
                if (id.StartsWith("V:"))
                    return SteelObjectType.SEAM;
                if (id.StartsWith("O:"))
                    return SteelObjectType.OPENING;
                if (id.StartsWith("B:"))
                    return SteelObjectType.BRACKET;
                if (id.StartsWith("H:"))
                    return SteelObjectType.HOLE;
                return id.StartsWith("P:")
                           ? SteelObjectType.PLATE
                           : (id.StartsWith("C:")
                                  ? SteelObjectType.CUTOUT
                                  : (id.StartsWith("N:")
                                         ? SteelObjectType.NOTCH
                                         : SteelObjectType.MAIN_OBJECT));
            }
        }

        public virtual string ID
        {
            get { return _stid; }
        }

        public virtual ISteelModel SteelModel
        {
            get { return _model; }
        }

        public abstract object GetQuantity(string quantity);

        public override string ToString()
        {
            return ID;
        }

        public virtual Box BoundingBox
        {
            get
            {
                // Each value is unboxed to double, so a quantity that is null or of another type
                // throws instead of producing a box.
                double x0 = (double) GetQuantity("XMIN");
                double x1 = (double) GetQuantity("XMAX");
                double y0 = (double) GetQuantity("YMIN");
                double y1 = (double) GetQuantity("YMAX");
                double z0 = (double) GetQuantity("ZMIN");
                double z1 = (double) GetQuantity("ZMAX");
                return new Box(x0, x1, y0, y1, z0, z1);
            }
        }

        /// <summary>
        /// If the Steel-model object has a given quantity.
        /// </summary>
        /// <param name="symbol"></param> the quantity symbol
        /// <returns>true if quantity exists</returns>
        public bool HasQuantity(string symbol)
        {
            // The comparison is case-sensitive. Each call queries the native quantity list again
            // through AvailableQuantities.
            foreach (IQuantity q in AvailableQuantities)
                if (q.Symbol.Equals(symbol))
                    return true;
            return false;
        }

        public virtual IQuantity[] AvailableQuantities
        {
            get
            {
                // The temporary description is removed in the finally block, so it is released
                // even if the native call or the parsing throws.
                NDescription rec = NDescription.Create();
                try
                {
                    NStringRecord sRec = rec.CreateStringRecord();
                    // The native call fills the string record through its pointer with one entry
                    // per quantity.
                    NativeAccess.ST.Lq(_stid, sRec.SoldemexPointer);
                    System.Collections.Generic.IList<string> values = sRec.GetValues();
                    NQuantity[] quantities = new NQuantity[values.Count];
                    for (int i = 0; i < quantities.Length; i++)
                    {
                        quantities[i] = new NQuantity(values[i]);
                    }
                    return quantities;
                }
                finally
                {
                    rec.Remove();
                }
            }
        }

        public virtual IDictionary<string, IQuantity> AvailableQuantitiesMap
        {
            get
            {
                IQuantity[] quantities = AvailableQuantities;
                IDictionary<string, IQuantity> map = new HashDictionary<string, IQuantity>();
                foreach (IQuantity q in quantities)
                    map.Add(q.Symbol, q);
                return map;
            }
        }

        /// <summary>
        /// The main steel object for this steel object.
        /// </summary>
        public virtual IMainObject MainObject
        {
            get
            {
                // The lookup goes from the NAME quantity to the model's main object of that name.
                // Only a successful result is cached, so after a failure the next access tries
                // again.
                if (_mainObject == null)
                {
                    object name = GetQuantity("NAME");
                    if (name == null)
                        throw new SoldemexRuntimeException("failure retrieving main object, " + _stid + ", name is null");
                    // The cast requires NAME to be a string.
                    string n = (string) name;
                    _mainObject = _model.GetMainObjectByName(n);
                    if (_mainObject == null)
                        throw new SoldemexRuntimeException("failure retrieving main object " + n + ", " + _stid);
                }
                return _mainObject;
            }
        }

        public IProjectVersion ProjectVersion
        {
            // The project version comes from the owning steel model, not from this object.
            get { return _model.ProjectVersion; }
        }
    }
}
