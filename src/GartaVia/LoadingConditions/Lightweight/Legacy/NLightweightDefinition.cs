using C5 = C5.Utils;
using GartaVia.LoadingConditions;
using GartaVia.LoadingConditions.Lightweight;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.LoadingConditions.Lightweight.Legacy
{
    /// <summary>
    /// A wrapper around a native lightweight record. The values are read and written through the
    /// native reference each time, not cached.
    /// </summary>
    public class NLightweightDefinition : ILightweightDefinition
	{
        #region Constants
        // The types of distribution methods available
		private const int LIGHTWEIGHT_DISTRIBUTION_UNDIMENSIONAL = 1;
		private const int LIGHTWEIGHT_DISTRIBUTION_LLOYDS = 2; 
		private const int LIGHTWEIGHT_DISTRIBUTION_DIMENSIONAL = 3;
		private const int LIGHTWEIGHT_DISTRIBUTION_BY_ELEMENTS = 4;
		private const int LIGHTWEIGHT_DISTRIBUTION_FROM_WG = 5;
        #endregion

		#region Constructors

		public NLightweightDefinition(string name)
		{
			_name = name;
			// The one-argument constructor creates a new native lightweight; the two-argument one
			// wraps an existing reference.
			_reference = LDExt.CreateLightweight(name);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="NLightweightDefinition"/> class.
        /// </summary>
        /// <param name="refnr">The reference nr.</param>
        /// <param name="name">The name of the lightweight.</param>
		public NLightweightDefinition (long refnr, string name)
		{
			_reference = refnr;
			_name = name;
		}

        #endregion Constructors

        #region Properties

        /// <value>Gets the name of the lightweight definition.</value>
        public virtual string Name
		{
			get
			{
				return _name;
			}
        }

        /// <value>Gets the weight of the lightweight.</value>
        public virtual double Weight
		{
			get
			{
				return LDExt.GetLightweightMass(_reference);
            }
			set
			{
				LDExt.SetWeight(_reference, value);
			}
		}

        /// <value>Gets the center of gravity of the lightweight.</value>
        public virtual CenterOfGravity CenterOfGravity
		{
			get
			{
				return LDExt.GetCenterOfGravity(_reference);
			}
			set
			{
				LDExt.SetCenterOfGravity(_reference, value);
			}
		}

        /// <summary>
        /// Adds a distributed element to the current lightweight.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="weight">The weight of the element.</param>
        /// <param name="xcg">The xcoordinate of the center of gravity.</param>
        /// <param name="ycg">The ycoordinate of the center of gravity.</param>
        /// <param name="zcg">The zccordinate of the center of gravity.</param>
        /// <param name="xaft">The xaft limit.</param>
        /// <param name="xfwd">The xfwd limit.</param>
        /// <param name="length">The longitudinal length of the girder.</param>
        /// <param name="descr">The descr of the element.</param>
		public virtual void AddElement(
			string name,
			double weight,
			double xcg,
			double ycg,
			double zcg,
			double xaft,
			double xfwd,
			double length,
			string descr)
		{
			LDExt.AddElement(_reference, name, weight, xcg, ycg, zcg, xaft, xfwd, length, descr);
		}

        /// <summary>
        /// Removes an element from the current lightweight definition.
        /// </summary>
        /// <param name="name">The name of the element.</param>
		public virtual void DeleteElement(string name)
		{
			LDExt.DeleteElement(_reference, name);
		}

        /// <summary>
        /// Removes all elements on the lightweight definition.
        /// </summary>
		public virtual void DeleteAllElements()
		{
			LDExt.DeleteAllLightweightElements(_reference);
		}

        /// <value>Gets all elements on the lightweight definition.</value>
        public virtual ILightweightElement[] Elements
		{
			get
			{
				return LDExt.GetElements(_reference);
			}
		}
		#endregion Properties

		#region Implementation
		
        /// <summary>
        /// The name of the current lightweight definition
        /// </summary>
        private string _name;

        /// <summary>
        /// A native pointer to the lightweight definition.
        /// </summary>
        private long _reference;

        /// <summary>
        /// Gets the distribution type.
        /// </summary>
        /// <value>The distribution type.</value>
        public int DistributionType
		{
			// This always reports distribution by elements, and the setter discards any value it
			// is given.
			get 
			{ 
				return LIGHTWEIGHT_DISTRIBUTION_BY_ELEMENTS; 
			}
			set
			{
			}
		}
        #endregion Implementation
    }
}
