/*
 * Defines a RelatedObjectsException for missing data. Both constructors forward the message, the
 * optional cause and the related object names unchanged.
 */
using System;

namespace GartaVia
{
    [Serializable]
    public class MissingDataException : RelatedObjectsException
    {
        public MissingDataException(string message, Exception cause, params string[] relatedObjects) : base(message, cause, relatedObjects)
        {
        }

        public MissingDataException(string message, params string[] relatedObjects) : base(message, relatedObjects)
        {
        }
    }
}
