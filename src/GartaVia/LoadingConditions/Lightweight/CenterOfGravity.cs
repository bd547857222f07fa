namespace GartaVia.LoadingConditions.Lightweight
{
	/// <summary>
	/// An immutable point holding a centre of gravity.
	/// </summary>
	public class CenterOfGravity
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CenterOfGravity"/> class.
        /// </summary>
        /// <param name="x">The x coordingate of the center of gravity.</param>
        /// <param name="y">The y coordingate of the center of gravity.</param>
        /// <param name="z">The z coordingate of the center of gravity.</param>
		public CenterOfGravity(double x, double y, double z)
		{
            _x = x;
            _y = y;
            _z = z;
		}
        #endregion Constructors

        #region Properties
        /// <value>
        /// Gets the x coordinate of the center of gravity.
        /// </value>
        public double X
        {
            get { return _x; }
        }

        /// <value>
        /// Gets the y coordinate of the center of gravity.
        /// </value>
        public double Y
        {
            get { return _y; }
        }

        /// <value>
        /// Gets the z coordinate of the center of gravity.
        /// </value>
        public double Z
        {
            get { return _z; }
        }
        #endregion Properties

        #region Implementation
        internal double _x;
        internal double _y;
        internal double _z;
		#endregion Implementation
	}
}
