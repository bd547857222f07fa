using C5;
using GartaVia.Steel.Fem.Impl;
using Soldemex.Legacy;
using IElement = GartaVia.Steel.Fem.IElement;
using INode = GartaVia.Steel.Fem.INode;
using NNode = GartaVia.Steel.Fem.Impl.NNode;
using NTriElement = GartaVia.Steel.Fem.Impl.NTriElement;
using NQuadElement = GartaVia.Steel.Fem.Impl.NQuadElement;
using NNativeAccess = Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Fem.Legacy
{
    /// <summary>
    /// Legacy SOLDEMEX implementation of the IFEMModel.
    /// </summary>
    public class NFEMModel : IFEMModel, IMesh
    {
        /// <summary>
        /// Record holding the node coordinates as a flat list of x, y, z triples.
        /// </summary>
        private const int NODE_RECORD = 600;
        /// <summary>
        /// Record holding the names of the FEM objects, one string per object.
        /// </summary>
        private const int OBJECT_RECORD = 201;
        private readonly IFEMManager _fMgr;
        private readonly long _handle;
        private IList<IFEMObject> _allObjects;
        private IDictionary<int, IElement> _elements;
        private IDictionary<string, IFEMObject> _femobjectMap;
        /// <summary>
        /// Element numbers are 1-based; NextElementNumber hands out this value and then increments
        /// it.
        /// </summary>
        private int _nextElementIndex = 1;
        private ArrayList<INode> _nodes;

        internal NFEMModel(IFEMManager fMgr, long handle)
        {
            _fMgr = fMgr;
            _handle = handle;
        }

        private long Handle
        {
            get { return _handle; }
        }

        private NDescription ModelDescription
        {
            get { return new NDescription(Handle); }
        }

        /// <summary>
        /// Name of the FEM object.
        /// For model this is 'Complete model'.
        /// For Part the name of the main object is given
        /// and for panel the part name.plate name is given.
        /// </summary>
        public virtual string Name
        {
            // The name is read each time, so it follows the native current model name rather than
            // a value fixed at construction.
            get { return "Complete model: " + NNativeAccess.FEMExt.CurrentModelName; }
        }

        /// <summary>
        /// All elements of this FEM Object mapped by their ID.
        /// </summary>
        public virtual IDictionary<int, IElement> ElementMap
        {
            get
            {
                // Cached after the first build. Elements read later, after the selection changes,
                // are not reflected here.
                if (_elements != null) return _elements;
                IList<IElement> allElements = Elements;
                IDictionary<int, IElement> map = new HashDictionary<int, IElement>();
                foreach (IElement e in allElements)
                    map.Add(e.Number, e);
                return _elements = map;
            }
        }

        /// <summary>
        /// All elements of this FEM-model.
        /// </summary>
        public virtual IList<IElement> Elements
        {
            get
            {
                IList<IFEMObject> allObjects = FEMObjects;
                IList<IElement> allElements = new ArrayList<IElement>();
                foreach (IFEMObject o in allObjects)
                    allElements.AddAll(o.Elements);
                // reset to one since we likely did read nodes for each element multiple times
                _nextElementIndex = 1;
                return allElements;
            }
        }

        /// <summary>
        /// The next element number when creating objects.
        /// Increments by one every time it is called.
        /// </summary>
        public virtual int NextElementNumber
        {
            get { return _nextElementIndex++; }
        }

        /// <summary>
        /// List of all FEM-objects made for this model.
        /// May not include all FEM-objects if a selection
        /// state has been applied to the FEM manager.
        /// </summary>
        public virtual IList<IFEMObject> FEMObjects
        {
            get
            {
                // The full object list is read once and cached. The selection is applied again on
                // every call, so selection changes take effect without a reload.
                if (_allObjects == null)
                {
                    NDescription fem = ModelDescription;
                    NStringRecord r = (NStringRecord) fem.GetRecordByNumber(OBJECT_RECORD);
                    if (r == null)
                    {
                        // A missing record means the objects were never created. This is treated
                        // as an error, whereas an empty record gives an empty list.
                        throw new SoldemexRuntimeException("FEM objects not created");
                    }
                    if (r.Size == 0) return Collections.EmptyList<IFEMObject>();
                    IList<IFEMObject> allObjects = new ArrayList<IFEMObject>(r.Size);
                    // Each record value is an object name. NFEMObject resolves its own native
                    // handle from that name.
                    foreach (string id in CollectionConvertor.ToC5(r.GetValues()))
                        allObjects.Add(new NFEMObject(this, id));
                    _allObjects = allObjects;
                }
                return ApplySelection(_allObjects);
            }
        }

        /// <summary>
        /// The FEM Objects of this mesh.
        /// </summary>
        public virtual IDictionary<string, IFEMObject> FEMObjectMap
        {
            get
            {
                // Built from the selected objects on first use and cached. Later selection changes
                // do not update this map.
                if (_femobjectMap != null) return _femobjectMap;
                IDictionary<string, IFEMObject> map = new HashDictionary<string, IFEMObject>();
                foreach (IFEMObject o in FEMObjects)
                    map.Add(o.Name, o);
                return _femobjectMap = map;
            }
        }

        /// <summary>
        /// All nodes, a 1-base data store where node[0] is null
        /// </summary>
        public virtual ArrayList<INode> Nodes
        {
            get
            {
                // Cached after the first read. An empty or missing record caches an empty list
                // with no null at index 0.
                if (_nodes != null) return _nodes;
                NDescription fem = ModelDescription;
                NDoubleRecord nodeCoords = (NDoubleRecord) fem.GetRecordByNumber(NODE_RECORD);
                if (nodeCoords == null || nodeCoords.Size == 0)
                {
                    _nodes = new ArrayList<INode>();
                    return _nodes;
                }
                // Example: 9 coordinates give 3 nodes, so the capacity is 3 + 1 slots including
                // the null placeholder.
                ArrayList<INode> nodes = new ArrayList<INode>(nodeCoords.Size/3 + 1);
                int k = 1;
                // Placeholder so that node number k sits at index k, which matches the node
                // numbers stored in the element records.
                nodes.Add(null);
                double[] arr = nodeCoords.Values;
                // Assumes Size is a multiple of 3. A trailing partial triple would index past the
                // end of the array.
                for (int i = 0; i < nodeCoords.Size; i += 3)
                {
                    NNode node = new NNode(arr[i], arr[i + 1], arr[i + 2], k);
                    nodes.Add(node);
                    k++;
                }
                _nodes = nodes;
                return _nodes;
            }
        }

        /// <summary>
        /// Map of element types with corresponding element lists.
        /// </summary>
        public virtual IDictionary<TypeofElement, IList<IElement>> ElementsByTypes
        {
            get { return FEMUtils.GetElementsByTypes(Elements); }
        }

        internal IList<IElement> GetElements(NFEMObject o)
        {
            // Element numbers continue across objects. Each object's elements start after the
            // element count of every object before it in FEMObjects, so numbering depends on the
            // current selection.
            int runningNumber = 0;
            foreach (IFEMObject nfo in FEMObjects)
            {
                if (o.Equals(nfo))
                    return o.GetElements(runningNumber);
                runningNumber += ((NFEMObject) nfo).ElementNodes.Count;
            }
            // An object outside the current selection yields no elements.
            return Collections.EmptyList<IElement>();
        }

        private IList<IFEMObject> ApplySelection(IList<IFEMObject> allObjects)
        {
            IIndexed<string> selection = _fMgr.Selection;
            // An empty selection means no filter, and all objects are returned.
            if (selection.Count == 0)
                return allObjects;
            IList<IFEMObject> selObjects = new ArrayList<IFEMObject>(selection.Count);
            foreach (IFEMObject o in allObjects)
                if (selection.Contains(o.Name))
                    selObjects.Add(o);
            return selObjects;
        }
    }
}
