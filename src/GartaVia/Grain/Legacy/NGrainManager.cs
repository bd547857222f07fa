/*
 * Finds and creates grain cargo spaces whose descriptions are named with the prefix GCS*, and
 * passes criteria and VCG policy requests on to native GSExt calls. Each lookup or creation
 * returns a new wrapper object.
 */
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Grain.Legacy
{
    public class NGrainManager : IGrainManager
    {
        private const string PREFIX = "GCS*";

        public NGrainManager(IProjectVersion version)
        {
            _version = version;
        }

        #region IGrainManager Members

        /// <summary>
        /// Returns a new criteria object on each access.
        /// </summary>
        public virtual IGrainCriteria GrainCriteria
        {
            get { return new NGrainCriteria(); }
        }

        /// <summary>
        /// Asks the native layer first. The three listed error codes mean not found and leave refnr
        /// at 0, and any other error is rethrown. With refnr at 0 it falls back to a description
        /// named with the prefix, and returns null if none exists.
        /// </summary>
        public virtual IGrainCargoSpace GetGrainCargoSpace(string name)
        {
            long refnr = 0;
            try
            {
                refnr = GSExt.GetGrainCargoSpace(name, false);
            }
            catch (SoldemexNativeException e)
            {
                switch (e.SoldemexErrorCode)
                {
                    case (int)NSoldemexError.SOLDEMEX_UNDEFINED_OBJECT:
                    case (int)NSoldemexError.SOLDEMEX_UNINITIALIZED_OBJECT:
                    case (int)NSoldemexError.SOLDEMEX_MISSING_DESCRIPTION:
                        break;
                    default:
                        throw e;
                }
            }
            if (refnr == 0)
            {
                NDescription d = NDescription.Find(PREFIX + name);
                if (d == null) return null;
                refnr = (long)d.SoldemexPointer;
            }
            return new NGrainCargoSpace(this, name, refnr);
        }
        public IGeometryManager GeometryManger
        {
            get
            {
                return _version.GeometryManager;
            }
        }

        /// <summary>
        /// Overwrites any description with the same prefixed name, fills it from the room, then
        /// sets the hatch flag. The cargo space keeps the name as given.
        /// </summary>
        public virtual IGrainCargoSpace CreateGrainCargoSpace(string name, IRoom room, bool hatchIncluded)
        {
            string desName = GetNameWithPrefix(name);
            NDescription desc = NDescription.Create(desName, NDescriptionCreateOptions.Overwrite);
            IGrainCargoSpace gcs = new NGrainCargoSpace(this, name, desc, room);
            gcs.HatchIncluded = hatchIncluded;
            return gcs;
        }

        /// <summary>
        /// Adds the prefix unless it appears anywhere in the name: H1 becomes GCS*H1, while GCS*H1
        /// stays as it is.
        /// </summary>
        private string GetNameWithPrefix(string name)
        {
            return (name.IndexOf(PREFIX) < 0) ? PREFIX + name : name;
        }

        public virtual ICalculationMethod GetCalculationMethod(GrainLoadType load)
        {
            return GSExt.GetVCGPolicy(load);
        }

        public virtual void SetCalculationMode(GrainLoadType load, ICalculationMethod method)
        {
            GSExt.SetVCGPolicy(load, method);
        }

        #endregion
        private readonly IProjectVersion _version;
    }
}
