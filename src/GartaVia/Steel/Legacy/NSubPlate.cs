/*
 * Represents a panel that belongs to a plate. It keeps the plate and takes its main object from
 * that plate. It also finds the stiffener-bound panels inside its element, optionally limited by a
 * plane, and resolves each found element through the main object.
 */
using GartaVia.Geometry;
using GartaVia.Topology;
using C5;

namespace GartaVia.Steel.Legacy
{
	public class NSubPlate : NPanel, ISubPlate
	{
		private IPlate _plate;

		public virtual IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Plane plane)
		{
			IElementCollection stfs = MainObject.GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL);
			// A null plane searches the whole element, which is what StiffenerBoundPanels passes.
			IList<IElement> elements = (plane == null)
			                                ? Element.GetElementsInside(stfs)
			                                : Element.GetElementsInside(stfs, plane);
			IList<IStiffenerBoundPanel> result = new ArrayList<IStiffenerBoundPanel>(stfs.Count());
			foreach (IElement e in elements)
			{
				result.Add(((NMainObject) MainObject).GetStiffenerBoundPanel(e));
			}
			// When no element is found, the shared empty list is returned instead of the new list.
			return (result.IsEmpty) ? Collections.EmptyList<IStiffenerBoundPanel>() : result;
		}

		public NSubPlate(IPlate plate, IElement element) : base(plate.MainObject, element)
		{
			_plate = plate;
		}

		public virtual IPlate Plate
		{
			get
			{
				return _plate;
			}
		}

		public virtual IList<IStiffenerBoundPanel> StiffenerBoundPanels
		{
			get
			{
				return GetStiffenerBoundPanels(null);
			}
		}
	}
}
