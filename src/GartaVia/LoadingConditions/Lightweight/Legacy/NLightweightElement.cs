using C5 = C5.Utils;
using GartaVia.Intactstability.Criteria;

namespace GartaVia.LoadingConditions.Lightweight.Legacy
{
    /// <summary>
    /// A lightweight element that holds its values in memory, with no link to the native record.
    /// </summary>
    public class NLightweightElement : ILightweightElement
	{

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NLightweightElement"/> class.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="weight">The weight of the element.</param>
        /// <param name="cg">The coordinates for the center of gravity.</param>
        /// <param name="limits">The limits of the element.</param>
        /// <param name="descriptiveText">The description of the element</param>
		public NLightweightElement(
			string name, 
			double weight, 
			CenterOfGravity cg,
			ElementLimits limits,
			string descriptiveText)
		{
			_name = name;
			_weight = weight;
			_cg = cg;
			_limits = limits;
			_description = descriptiveText;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="NLightweightElement"/> class.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="weight">The weight of the element.</param>
        /// <param name="cg">The center of gravity of the element.</param>
        /// <param name="xaft">The xaft limit.</param>
        /// <param name="xfwd">The xfwd limit.</param>
        /// <param name="descriptiveText">The description of the element</param>
		public NLightweightElement(
			string name,
			double weight,
			CenterOfGravity cg,
			double xaft,
			double xfwd,
			string descriptiveText)
		{
			_name = name;
			_weight = weight;
			_cg = cg;
			// Longitudinal limits only; the other limits stay at 0.
			_limits = new ElementLimits(xaft, xfwd);
			_description = descriptiveText;
		}
        #endregion Constructors

        #region Properties

        /// <value>
        /// Gets the name of the element.
        /// </value>
        public virtual string Name
        {
			get
			{
				return _name;
			}
		}

        public virtual CenterOfGravity CenterOfGravity
        {
			get
			{
				return _cg;
			}
		}

        /// <value>
        /// Gets the weight of the element.
        /// </value>
        public virtual double Weight
        {
			get
			{
				return _weight;
			}
		}

        /// <value>
        /// Gets the description of the element.
        /// </value>
        public string Description
        {
			get
			{
				return _description;
			}
		}

        /// <value>
        /// Gets the limits of the element.
        /// </value>
        public ElementLimits Limits
        {
			get
			{
				return _limits;
			}
        }

        #endregion Properties

        #region Instance fields
        /// <summary>
        /// The weight of this element
        /// </summary>
        private double _weight;

        /// <summary>
        /// The center of gravity on this element
        /// </summary>
        private CenterOfGravity _cg;
        /// <summary>
        /// The limits of the element in each direction, longitudinal,
        /// transversal and vertical
        /// </summary>
        private ElementLimits _limits;

        /// <summary>
        /// Name and textual description of the element.
        /// </summary>
        private string _name;

        private string _description;
        #endregion Instance fields
    }
}
