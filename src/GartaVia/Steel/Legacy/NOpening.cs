/*
 * Represents one opening of a main object. Every quantity, including Angle, Area and Location, is
 * read through STExt.GetOpeningQuantity using the main object's index and this opening's positive
 * index. Profile maps the OPENING quantity to a profile through the steel model. NormalVector
 * reads a per-opening integer from the main object's opening description and falls back to the
 * main object's orientation when that record is absent.
 */
using System;

using Soldemex.Util;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using GartaVia.Geometry;
using C5;

namespace GartaVia.Steel.Legacy {
    public class NOpening : NSteelObject, IOpening {


        /// <summary>
        /// Position of this opening within its main object; the constructor rejects zero or
        /// negative values.
        /// </summary>
        private readonly int _index;
        private readonly NMainObject _mainObject;

        /**
         * Constructor, do not use, to be used by others in this package.
         */
        internal NOpening(String stid, int index, NMainObject mo, ISteelModel model)
            : base(stid, model)
        {
            // Checked before any field is set, so no instance exists with an index below 1.
            if (index <= 0)
                throw new SoldemexRuntimeException("bad runtime index, " + index);
            _index = index;
            _mainObject = mo;
        }

        #region IOpening Members

        public virtual double Angle
        {
            get
            {
                // The direct cast requires GetQuantity to return a boxed double; any other type
                // throws InvalidCastException, and the same holds for Area and Location.
                return (double)GetQuantity("ANG");
            }
        }

        public virtual double Area
        {
            get
            {
                return (double)GetQuantity("AREA");
            }
        }

        public virtual Point3D Location
        {
            get
            {
                double x = (double)GetQuantity("X");
                double y = (double)GetQuantity("Y");
                double z = (double)GetQuantity("Z");
                Point3D p = new Point3D(x, y, z);
                return p;
            }
        }

        public virtual IProfile Profile
        {
            get
            {
                String p = (String)GetQuantity("OPENING");
                // An empty OPENING value yields null instead of a profile lookup.
                if (StringUtils.IsEmpty(p))
                    return null;
                return SteelModel.GetOpeningProfile(p);
            }
        }

        public virtual ICurve Curve
        {
            get
            {
                return STExt.GetGeometryAsCurve(ID, 0, 0.0, "SC");
            }
        }

        public virtual Vector3D NormalVector
        {
            get
            {
                Vector3D v;
                NDescription odesc = _mainObject.OpeningDescription();
                NIntegerRecord rec = (NIntegerRecord)odesc.GetRecordByNumber(1008);
                // Without record 1008 in the opening description, every opening of that main
                // object gets the main object's orientation vector.
                if (rec == null)
                {
                    v = _mainObject.OrientationAsVector;
                }
                else
                {
                    // Reads the entry at this opening's index and expands it into a vector with
                    // GBExt.GetVectorExpanded.
                    int i = rec.Get(_index); // index
                    v = GBExt.GetVectorExpanded(i);
                }
                return v;
            }
        }

        #endregion

        override public Object GetQuantity(String quantity)
        {
            return STExt.GetOpeningQuantity(_mainObject.Index, _index, quantity);
        }

        public override IMainObject MainObject
        {
            get
            {
                return  _mainObject ;
            }
        }
    }
}
