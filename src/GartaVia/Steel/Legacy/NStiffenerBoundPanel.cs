/*
 * Models a panel bounded by stiffeners that finds the seam-bound panels inside it. Its inner
 * elements are looked up once from the main object's seam-bound-panel element collection and
 * cached. Each element is turned into a seam-bound panel through the plate at the element's index.
 * Equality and hash code follow the underlying element, so two wrappers of the same element
 * compare equal.
 */
using Soldemex;
using GartaVia.Project.Legacy;
using GartaVia.Topology;
using GartaVia.Geometry;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;
using C5;

namespace GartaVia.Steel.Legacy
{
	public class NStiffenerBoundPanel:NPanel, IStiffenerBoundPanel
	{
		/// <summary>
		/// Filled lazily by ElementsInside on first use and kept for the life of the panel.
		/// </summary>
		private IList<IElement> _elementsInside;
		
		internal NStiffenerBoundPanel(IMainObject mo, IElement element):base(mo, element){}
		 
		/// <summary>
		/// A null plane disables the filter. A missing plate throws, while a plate that gives no
		/// panel for the element ID is just skipped.
		/// </summary>
		public virtual IList<ISeamBoundPanel> GetSeamBoundPanels(GartaVia.Geometry.Plane plane)
		{
			IList<IElement> cache = ElementsInside;
			ArrayList<ISeamBoundPanel> sbplist = new ArrayList<ISeamBoundPanel>();
			foreach (IElement element in cache)
			{
				if ((plane != null) && (!(element.Intersects(plane)))) 
					continue;
				NPlate plate = (NPlate) _mobject.GetPlate (element.Index);
				if (plate == null)
					throw new SoldemexRuntimeException("Failed to obtain plate corresponding to seamboundpanel, "+ _mobject + ", "+ element.BoundingBox);
				ISeamBoundPanel sbp = plate.GetSeamBoundPanel(element.ID);				
				if (sbp!= null)
					sbplist.Add(sbp);
			}
			return sbplist;
		}
		 
		public virtual IList<ISeamBoundPanel> SeamBoundPanels
		{
			get
			{
				return GetSeamBoundPanels(null);
			}
		}
		
		/// <summary>
		/// Rebuilds the full SeamBoundPanels list on each call and keeps the entries whose plate
		/// equals the argument.
		/// </summary>
		public virtual IList<ISeamBoundPanel> GetSeamBoundPanelsOfPlate(IPlate plate)
		{
			ArrayList<ISeamBoundPanel>  sbplist = new ArrayList<ISeamBoundPanel> ();
			foreach (ISeamBoundPanel sbp in SeamBoundPanels)
			{
				if (sbp.Plate.Equals(plate))
				sbplist.Add(sbp);
			}
			return sbplist;
		}
		
		private IList<IElement> ElementsInside
		{
			get
			{
				if (_elementsInside == null)
				{
					IElementCollection sbpcollection = _mobject.GetElementCollection(GartaVia.Topology.ElementCollectionType.SEAM_BOUNDPANEL); 
					_elementsInside = _element.GetElementsInside(sbpcollection);
				}
				return _elementsInside;
			}
		}
		
		public override bool Equals (object obj)
		{
			bool eq;
			if (obj is NStiffenerBoundPanel)
			{
				NStiffenerBoundPanel mobj2 = (NStiffenerBoundPanel) obj;
				eq = _element.Equals(mobj2.Element);				
			}
			else
				eq = false;
			
			return eq;
		}
		
		public override int GetHashCode()
		{
			return _element.GetHashCode();
		}

		
		/// <summary>
		/// One entry per seam-bound panel, in the same order, without removing repeated subplates.
		/// </summary>
		public virtual IList<ISubPlate> ParentSubPlates
		{
			get
			{
				IList<ISeamBoundPanel> sbplist = SeamBoundPanels;
				IList<ISubPlate> spllist = new ArrayList<ISubPlate>(sbplist.Count);
				foreach (ISeamBoundPanel sbp in sbplist)
					spllist.Add(sbp.Subplate);
				return spllist;
			}
		}
		
	}
}
