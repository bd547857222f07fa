/*
 * Wraps a mesh and shows only the elements whose Type equals the chosen type. Name and Nodes pass
 * through unchanged.
 */
using System;

using C5;

namespace GartaVia.Steel.Fem
{
    /// <summary>
    /// Masks all elements that are not of a certain type.
    /// </summary>
    public class ElementMaskDecorator : IMesh
    {
        public ElementMaskDecorator(IMesh m, TypeofElement eType)
        {
            _m = m;
            _eType = eType;
        }

        public IList<IElement> Elements
        {
            get
            {
                // A new list is built on each read, so it reflects the wrapped mesh's current
                // elements, and changes to the returned list do not reach that mesh.
                IList<IElement> toRet = new ArrayList<IElement>();
                foreach (IElement e in _m.Elements)
                    if (e.Type.Equals(_eType))
                        toRet.Add(e);
                return toRet;
            }
        }

        public string Name
        {
            get
            {
                return _m.Name;
            }
        }

        private readonly IMesh _m;

        private readonly TypeofElement _eType;

        #region IMesh Members


        public C5.ArrayList<INode> Nodes
        {
            get
            {
                // Nodes are not filtered, so nodes used only by masked elements still appear.
                return _m.Nodes;
            }
        }

        #endregion
    }
}
