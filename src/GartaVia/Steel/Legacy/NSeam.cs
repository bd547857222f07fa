/*
 * Represents a weld seam of a main object, identified by its stid. It reads the seam's length,
 * type, axis, welding length and trace from native data, using the seam index derived from that
 * stid.
 */
using GartaVia.Geometry.Legacy;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace GartaVia.Steel.Legacy {
    public class NSeam : NSteelObject, ISeam {
        private readonly int _index;

        internal NSeam(string stid, ISteelModel model)
            : base(stid, model) {
            // An index of 0 marks an unknown stid, so construction fails rather than creating a
            // seam with no native data.
            _index = STExt.IndexFromStid(stid);
            if (_index == 0) throw new SoldemexRuntimeException("unknown object " + stid);
        }

        public virtual double Length {
            get {
                return (double) GetQuantity("L");
            }
        }

        public virtual string SeamType {
            get {
                return (string) GetQuantity("SEAM");
            }
        }

        public virtual ITrace Trace {
            get {
                var seamDesc = ((NMainObject)MainObject).SeamDescription;
                // Integer record 1699 of the seam description holds, per seam index, the index of
                // the seam's path; that index is used to build the trace.
                var seamPath = (NIntegerRecord) seamDesc.GetRecordByNumber(1699);
                var pathIndex = seamPath.Get(_index);
                return new NTrace(pathIndex, MainObject, true);
            }
        }

        public virtual string Axis {
            get {
                return (string) GetQuantity("AXIS");
            }
        }

        public virtual double WeldingLength {
            get {
                return (double) GetQuantity("WLDL");
            }
        }

        public override object GetQuantity(string quantity) {
            var stid = ID;
            var parentMo = (NMainObject) SteelModel.GetRelatedMainObject(stid);
            // The parent main object is found from the part of the stid after the first slash, and
            // its index together with the seam index selects the native quantity.
            return STExt.GetSeamQuantity(parentMo.Index, _index, quantity);
        }
    }
}
