/*
 * Groups the reference data behind one object: a dimension set, a variable set, background
 * information and a frame system, each backed by its legacy N-prefixed implementation.
 */
namespace GartaVia.Referencesystem.Legacy
{
    public class NReferenceSystem : IReferenceSystem
    {
        /// <summary>
        /// Null until ReferenceDimensionSet is first read; the two fields below follow the same
        /// rule for their own properties.
        /// </summary>
        private IReferenceDimensionSet _refDimSet;

        private IVariableSet _refVarSet;

        private IBackgroundInformationSet _backgroundInfo;

        /// <summary>
        /// Created once and then reused; FrameSystem is new on every access.
        /// </summary>
        public virtual IReferenceDimensionSet ReferenceDimensionSet
        {
            get
            {
                if (_refDimSet == null)
                {
                    _refDimSet = new NReferenceDimensionSet();
                }
                return _refDimSet;
            }
        }

        public virtual IFrameSystem FrameSystem
        {
            get
            {
                // NFrameSystem has no fields, so a fresh instance per call costs only the
                // allocation.
                return new NFrameSystem();
            }
        }

        public virtual IVariableSet ReferenceVariables
        {
            get
            {
                if (_refVarSet == null)
                {
                    _refVarSet = new NReferenceVariableSet();
                }
                return _refVarSet;
            }
        }

        public virtual IBackgroundInformationSet BackgroundInfo
        {
            get
            {
                if (_backgroundInfo == null)
                {
                    _backgroundInfo = new NBackgroundInformationSet();
                }
                return _backgroundInfo;
            }
        }
    }
}
