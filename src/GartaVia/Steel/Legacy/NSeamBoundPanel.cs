/*
 * Wraps a seam-bound panel element of a main object. It reaches the panel's plate, thickness,
 * material, enclosing stiffener-bound panel and subplate through the main object and the element's
 * parent elements. Thickness and material come from the plate and throw if the main object finds
 * no plate. The stiffener-bound panel is looked up once and cached, while the subplate is looked
 * up on every call.
 */
using GartaVia.Topology;
using Soldemex.Legacy;
using Soldemex.Util;

namespace GartaVia.Steel.Legacy {
    public class NSeamBoundPanel : NPanel, ISeamBoundPanel {
        private readonly NMainObject _mo;
        private IStiffenerBoundPanel _sbPanel;

        internal NSeamBoundPanel(IMainObject mo, IElement element)
            : base(mo, element) {
            // The main object is required because every lookup here goes through it.
            if (mo == null) { throw new System.ArgumentException("main object missing"); }
            _mo = (NMainObject) mo;
        }



        public virtual IPlate Plate {
            get {
                return _mo.GetPlate(this);
            }
        }


        public virtual double Thickness {
            get {
                IPlate plate = Plate;
                if (plate == null) { throw new SoldemexRuntimeException("null in SeamBoundPanel.getThickness"); }
                return plate.Thickness;
            }
        }

        public virtual IMaterial Material {
            get {
                IPlate plate = Plate;
                if (plate == null) {
                    string message = "getPlate of a SeamBoundPanel in the MainObject " + _mo.Name + "returned null";
                    throw new SoldemexRuntimeException(message);
                }
                return plate.Material;
            }
        }

        public virtual IStiffenerBoundPanel GetStiffenerBoundPanel() {
            // The lookup runs only while nothing is cached; a failure throws and leaves the cache
            // empty, so a later call tries again.
            if (_sbPanel == null) {
                IElementCollection cs = _mo.GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL);
                // The parent element within the stiffener-bound panel collection is the panel that
                // encloses this one.
                IElement element = _element.GetParentElement(cs);
                if (element == null) { throw new SoldemexRuntimeException("no parent obtained for panel: " + base.ToString()); }
                _sbPanel = _mo.GetStiffenerBoundPanel(element);
                if (_sbPanel == null) { throw new SoldemexRuntimeException("no parent obtained for panel: " + base.ToString());
                }
            }
            return _sbPanel;
        }

        public virtual ISubPlate Subplate {
            get {
                IElementCollection cs = _mo.GetElementCollection(ElementCollectionType.SUBPLATE);
                // The parent element in the subplate collection identifies which subplate of the
                // plate contains this panel.
                IElement element = Element.GetParentElement(cs);
                if (element == null) { throw new SoldemexRuntimeException("No parent Subplate obtained for seambound panel: " + this); }
                NPlate plate = (NPlate) Plate;
                ISubPlate subplate = plate.GetSubPlate(element);
                if (subplate == null) {
                    string message = "Subplate element not found from plate " + plate.ID + " for SeamBound panel " + ID;
                    throw new SoldemexRuntimeException(message);
                }
                return subplate;
            }
        }
    }
}
