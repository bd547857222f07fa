/*
 * Walks an NElementCollection by integer index, taking its Count once at construction as the fixed
 * bound.
 */
using System.Collections;
using System.Collections.Generic;

namespace GartaVia.Topology.Legacy
{
    internal class ElementIterator : IEnumerator<IElement>
    {
        private readonly int _size;
        private int _currentIndex;
        private NElementCollection _elementCollection;

        public ElementIterator( NElementCollection elementCollection )
        {
            _elementCollection = elementCollection;
            _size = _elementCollection.Count();
            _currentIndex = 0;
        }

        #region IEnumerator<IElement> Members

        public virtual bool MoveNext()
        {
            // The post-increment moves the index before Current reads it. With a count of 2,
            // MoveNext returns true, true, then false, and Current reads Get(1) and then Get(2).
            return _currentIndex++ < _size;
        }

        public void Dispose()
        {
            _elementCollection = null;
            _currentIndex = -1;
        }

        public void Reset()
        {
            _currentIndex = 0;
        }

        #endregion

        #region IEnumerator Members

        IElement IEnumerator<IElement>.Current
        {
            get { return _elementCollection.Get( _currentIndex ); }
        }

        object IEnumerator.Current
        {
            get { return _elementCollection.Get( _currentIndex ); }
        }

        #endregion
    }
}
