/*
 * Wraps a native element selection of a topology. The constructor runs the native element query
 * into a new or overwritten description and keeps the returned integer record of element numbers.
 * Elements are addressed one-based and wrapped on demand as NElement. Plate and spatial queries
 * start from the full list or from the plate record in the same description, then filter in
 * managed code. The collection owns the description, so Remove must be the last call made on it.
 */
using System;
using System.Collections;
using C5;

using GartaVia.Geometry;
using GartaVia.Steel;
using Soldemex.Legacy;
using NativeAccess = Soldemex.Legacy.NativeAccess;
using Soldemex.Util;


namespace GartaVia.Topology.Legacy
{
    public class NElementCollection : IElementCollection
    {
	
	/// <summary>
	/// Record number under which the description holds one plate ID per element, in element order.
	/// </summary>
	private const int PLATE_RECORD_NUMBER = 1668;
	private NTopology _top;
	private NDescription _ed;
	private NIntegerRecord _elements;
	private bool _areasInitialized = false;
	
	
	System.Collections.Generic.IEnumerator<IElement> System.Collections.Generic.IEnumerable<IElement>.GetEnumerator()
	{
	    return new ElementIterator(this);
	}
	
	/// <summary>
	/// Only the generic enumerator is supported; iterating through the non-generic interface throws
	/// NotSupportedException.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
	    throw new NotSupportedException();
	}
	
	internal static IElementCollection Create(string name, NTopology top, string ifilter, string efilter, string opt)
	{
	    // Options containing G select the NElementCollectionG subclass; opt must not be null,
	    // since Contains is called on it.
	    if (opt.Contains("G"))
	      return new NElementCollectionG(name, top, ifilter, efilter, opt);
	    else
	      return new NElementCollection(name, top, ifilter, efilter, opt);
	}
	
	protected internal NElementCollection(string name, NTopology top, string ifilter, string efilter, string opt)
	{
		if(top == null)
			throw new ArgumentException("topology required");
	
		_top = top;
		// An empty name gives an unnamed description; a given name replaces any existing
		// description of that name.
		_ed = StringUtils.IsEmpty(name)? NDescription.Create():OverwriteDescription(name);
		
		try 
		{
			long elements = NativeAccess.TPL.Elements(_top.GetSoldemexPointer(), ifilter, efilter, _ed.SoldemexPointer,  opt);
			_elements = new NIntegerRecord(elements);
		} 
		catch (Exception e) 
		{
			// The description created above is released so a failed query leaves nothing behind,
			// then the error is rethrown with the topology name and the include filter.
			_ed.Remove();
			throw new SoldemexRuntimeException(_top.GetNameOfObject()+ ", if: " + ifilter, e);
		}
	}
	
	private static NDescription OverwriteDescription(string name)
	{
		return NDescription.Create(name, NDescriptionCreateOptions.Overwrite);
	}
	
	public virtual int Count()
	{
	    return _elements.Size;	
	}
	
	public virtual IElement Get(int index)
	{
		return new NElement(_top, this, _elements, index);
	}
	
	public IList<IElement> GetElements()
	{
		int size = _elements.Size;
		
		IList<IElement> elements = new C5.ArrayList<IElement>(size);
		// Indices are one-based, so a record of size 3 yields elements 1, 2 and 3.
		for (int i = 0; i < size; i++) 
		{
			elements.Add(Get(i+1));
		}
		return elements;
	}
	
	public IList<IElement> GetByPlate(string stid)
	{
		IList<IElement> elements = new ArrayList<IElement>();
		
		NStringRecord plates = GetPlateRecord();
		// Without a plate record this returns null, not an empty list; GetElements(plate, ...)
		// treats that as no matching elements.
		if (plates == null) return null;
		
		IList<string> platelist = PlateValues(plates);
		
		// Position i in the plate record belongs to element i + 1: with values P1, P2, P1 and stid
		// P1, elements 1 and 3 are returned.
		for (int i = 0; i < platelist.Count; i++) 
		{
			if (platelist[i].Equals(stid))
				elements.Add(Get(i + 1)); // TPL-elements are indexed 1...n
		}
		return elements;
	}
	
	private static IList<string> PlateValues(NStringRecord rec)
	{
		return C5.Utils.Arrays.AsList(rec.Values);
	}
	
	internal NStringRecord GetPlateRecord()
	{
		NStringRecord plates = (NStringRecord)_ed.GetRecordByNumber(PLATE_RECORD_NUMBER);
		return plates;
	}
	
	public virtual IList<IElement> GetElements(IPlate plate, Plane plane)
	{
		IList<IElement>elements;
		if (plate == null)
		{
			elements = GetElements();
		} else
		{
			elements = GetByPlate(plate.ID) ?? new C5.ArrayList<IElement>();
		}
		IList<IElement> fitting = new C5.ArrayList<IElement>();
		foreach (IElement el in elements)
		{
			if (el.Intersects(plane))
				fitting.Add(el);
		}
		
		return fitting;
	}
	
	public virtual IList<IElement> GetElements(Plane plane)
	{
		return GetElements(null, plane);
	}
	
	public virtual IList<IElement> GetElements(IPlate plate, Box box)
	{
		IList<IElement>elements;
		if (plate == null)
		{
			elements = GetElements();
		} else
		{
			elements = GetByPlate(plate.ID) ?? new C5.ArrayList<IElement>();
		}
		IList<IElement> fitting = new C5.ArrayList<IElement>();
		Box boundingBox;
		foreach (IElement el in elements)
		{
			boundingBox = el.BoundingBox;
			// Only bounding boxes are compared, so an element whose box overlaps the query box is
			// kept even if its own shape does not reach the box.
			if (boundingBox.IsOverlapping(box))
				fitting.Add(el);
		}
		
		return fitting;
	}
	
	public virtual IElement FindElement(Point3D p)
	{
		double[] coord = new double[] {p.X, p.Y, p.Z};
		int idx = NativeAccess.TPL.FindElement(_top.GetSoldemexPointer(),
		                             _ed.SoldemexPointer,
		                             0,
		                             coord,
		                            "GL");
		// The native search reports a one-based element index, with 0 meaning nothing was found.
		if (idx == 0) return null;
		return Get(idx);
	}
	
	public virtual void Remove()
	{
		// After this the fields are null, so every member that reads the description or the record
		// fails; the collection must not be used again.
		if (_ed != null) _ed.Remove();
		_ed = null;
		_elements = null;
	}
	
	public NDescription ElementDescription
	{
		get
		{
			return _ed;
		}
	}
	
	internal long GetSoldemexPointer()
	{
		return _ed.SoldemexPointer;
	}
	
	internal NIntegerRecord GetElementRecord()
	{
		return _elements;
	}
	
	internal NTopology GetTopology()
	{
		return _top;
	}
	
	internal string GetID()
	{
		return $"{GetSoldemexPointer()}";
	}
	
	public override bool Equals(Object obj)
	{
		if (obj is NElementCollection)
		{
			NElementCollection elc = (NElementCollection)obj;
			// Two collections are equal when they share the same native description handle,
			// whatever their names or filters.
			if (_ed.SoldemexPointer == elc.ElementDescription.SoldemexPointer)
				return true;
		}
		return false;
	}
	
	public void InitAreas()
	{
	    // The native area computation runs at most once per instance; later calls return
	    // immediately.
	    if (!_areasInitialized)
	    {
		NativeAccess.TPLExt.Area(
				    _top.GetSoldemexPointer(),
	                            GetSoldemexPointer(),
				    0,
				    0.001,
				    -1.0, -1.0, -1.0,
				    "");
		_areasInitialized = true;
	    }
	}
	
    }
}
