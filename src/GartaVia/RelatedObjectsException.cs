/*
 * Stores the params array of related object names alongside the message and optional cause, and
 * returns that same array from RelatedObjects.
 */
using System;

namespace GartaVia
{
    /// <summary>
    /// An exception that carries the names of the objects it concerns.
    /// </summary>
    [Serializable]
    public class RelatedObjectsException : SoldemexRuntimeException
    {
        private const long serialVersionUID = 158900233618075815L;

        private string[] _relatedObjects;

        public RelatedObjectsException(string message, params string[] relatedObjects) : base(message)
        {
            // The array is kept as given, not copied, so later changes by the caller show through
            // RelatedObjects; with no names passed it is empty rather than null.
            _relatedObjects = relatedObjects;
        }

        public RelatedObjectsException(string message, Exception cause, params string[] relatedObjects) : base(message, cause)
        {
            _relatedObjects = relatedObjects;
        }

        public string[] RelatedObjects
        {
            get
            {
                return _relatedObjects;
            }
        }
    }
}
