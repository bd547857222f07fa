/*
 * Turns one named FEM object's native element record into node lists and then into numbered
 * triangle or quad elements, keeping node coordinates in the owning model. The node lists are read
 * once and cached, while the elements are rebuilt on each request. The model supplies both the
 * shared node store and the starting number of each object's elements. It numbers them from the
 * element counts of the objects that come before it in the model's object list.
 */
using System;
using C5;
using GartaVia.Steel.Fem.Impl;
using Soldemex.Legacy;
using IElement = GartaVia.Steel.Fem.IElement;
using INode = GartaVia.Steel.Fem.INode;
using NNativeAccess = Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Fem.Legacy
{
    /// <summary>
    /// Legacy FEM object used in SOLDEMEX.
    /// </summary>
    public class NFEMObject : IFEMObject, IMesh
    {
        private const int ELEMENT_RECORD = 400;
        private readonly IFEMModel _femModel;
        private readonly long _handle;
        private readonly string _name;
        private IList<IList<INode>> _elementNodeList;

        /// <summary>
        /// The name is stored before the native handle is looked up, because that lookup reads it
        /// back through the Name property.
        /// </summary>
        internal NFEMObject(IFEMModel m, string name)
        {
            _femModel = m;
            _name = name;
            _handle = NNativeAccess.FEM.Dmr(Name, "O");
        }

        internal IList<IList<INode>> ElementNodes
        {
            get
            {
                // A missing record returns an empty list without caching, so the record is queried
                // again on the next access.
                if (_elementNodeList != null) return _elementNodeList;
                NDescription fem = new NDescription(_handle);
                NIntegerRecord r = (NIntegerRecord) fem.GetRecordByNumber(ELEMENT_RECORD);
                if (r == null)
                    return Collections.EmptyList<IList<INode>>();
                // The reader walks the integer array and produces one node list per element; the
                // capacity of Size/4 only sizes the list up front.
                ElementReader reader = new ElementReader(_femModel, r.Values);
                IList<IList<INode>> elemNodes = new ArrayList<IList<INode>>(r.Size/4);
                while (reader.HasNext())
                    elemNodes.Add(reader.Next());
				_elementNodeList = elemNodes;
                return _elementNodeList;
            }
        }

        /// <summary>
        /// Legacy element reader which reads the elements defined in 
        /// the SOLDEMEX FEM record. Encapsulates the record interface.
        /// </summary>
        private sealed class ElementReader
        {
            private readonly int[] _iArr;
            private readonly IFEMModel _model;
            private int _pointer;

            public ElementReader(IFEMModel m, int[] iArr)
            {
                _pointer = 0;
                _model = m;
                _iArr = iArr;
            }

            public void Reset()
            {
                _pointer = 0;
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Element data starts at index 1; index 0 is never read as a node.
            /// </summary>
            public bool HasNext()
            {
                return _pointer < _iArr.Length - 1;
            }

            /// <summary>
            /// Each element is a run of node numbers ended by a negative value or by the array's
            /// end. The negative value is consumed. For {7,1,2,3,-1,4,5,6,8}, the first call yields
            /// nodes 1,2,3 and stops at index 4. The second call yields nodes 4,5,6,8 and leaves
            /// the pointer at 8, so HasNext becomes false.
            /// </summary>
            public IList<INode> Next()
            {
                if (!HasNext()) return null;
                ArrayList<INode> nodes = _model.Nodes;
                IList<INode> elemNodes = new ArrayList<INode>(4);
                do
                {
                    _pointer++;
                    int v = _iArr[_pointer];
                    if (v < 0)
                    {
                        break;
                    }
                    // Node numbers index the model's 1-based node list directly.
                    elemNodes.Add(nodes[v]);
                } while (_pointer < _iArr.Length - 1);
                return elemNodes;
            }

            public void Remove()
            {
                throw new NotSupportedException("Element Reader does not support remove");
            }
        }

        /// <summary>
        /// The model finds this object's first element number by summing the counts of the objects
        /// before it.
        /// </summary>
        public virtual IList<IElement> Elements
        {
            get { return ((NFEMModel) _femModel).GetElements(this); }
        }

        /// <summary>
        /// Map of element type with corresponding element lists.
        /// </summary>
        public virtual IDictionary<TypeofElement, IList<IElement>> ElementsByType
        {
            get { return FEMUtils.GetElementsByTypes(Elements); }
        }

        public virtual string Name
        {
            get { return _name; }
        }

        public virtual ArrayList<INode> Nodes
        {
            get { return _femModel.Nodes; }
        }

        /// <summary>
        /// Numbering is pre-incremented, so with startIndex 5 the first element gets number 6.
        /// </summary>
        internal IList<IElement> GetElements(int startIndex)
        {
            IList<IList<INode>> eList = ElementNodes;
            IList<IElement> nList = new ArrayList<IElement>(eList.Count);
            foreach (IList<INode> l in eList)
            {
                startIndex++;
                // Only lists of 3 or 4 nodes become elements; any other count throws.
                if (l.Count == 3)
                    nList.Add(new NTriElement(startIndex, l[0], l[1], l[2]));
                else if (l.Count == 4)
                    nList.Add(new NQuadElement(startIndex, new[] {l[0], l[1], l[2], l[3]}));
                else
                    throw new SoldemexRuntimeException("Cannot read element from nodes " + l);
            }
            return nList;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            else if (obj is NFEMObject)
            {
                NFEMObject o = (NFEMObject) obj;
                // Two objects are equal when their names match, whatever their model or handle.
                return Name.Equals(o.Name);
            }
            else
                return false;
        }
    }
}
