/*
 * Wraps one FrameSystemType and converts between coordinates and frame numbers by passing that
 * type to ADExt. Only the two conversions and Type work; setting the reference point, spacing
 * queries and spacing changes throw NotSupportedException.
 */
using System;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Referencesystem.Legacy
{
    public class NSimpleFrameSystem : ISimpleFrameSystem
    {
        /// <summary>
        /// Fixed at construction and passed to every ADExt call.
        /// </summary>
        private readonly FrameSystemType _type;

        public NSimpleFrameSystem(FrameSystemType type)
        {
            _type = type;
        }

        public virtual double ReferencePoint
        {
            set
            {
                throw new NotSupportedException("Not implemented yet");
            }
        }

        public virtual void SetSpacing(int from, double spacing)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual void RemoveSpacingChange(int frame)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual double GetFrameNumber(double coordinate)
        {
            // Frame numbers are doubles in both directions, so they need not be whole frames.
            return ADExt.GetFrame(coordinate, _type);
        }

        public virtual double GetCoordinate(double frame)
        {
            return ADExt.GetCoordinate(frame, _type);
        }

        public virtual double GetSpacing(double frame)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual FrameSystemType Type
        {
            get
            {
                return _type;
            }
        }
    }
}
