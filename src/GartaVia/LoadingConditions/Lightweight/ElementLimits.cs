namespace GartaVia.LoadingConditions.Lightweight
{
	/// <summary>
	/// Box limits of a lightweight element.
	/// </summary>
	public class ElementLimits
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementLimits"/> class.
        /// </summary>
        /// <param name="xmin">The xmin value.</param>
        /// <param name="xmax">The xmax value.</param>
        /// <param name="ymin">The ymin value.</param>
        /// <param name="ymax">The ymax value.</param>
        /// <param name="zmin">The zmin value.</param>
        /// <param name="zmax">The zmax value.</param>
		public ElementLimits(double xmin, 
			double xmax, 
			double ymin, 
			double ymax, 
			double zmin, 
			double zmax)
		{
            _xmin = xmin;
            _ymin = ymin;
            _zmin = zmin;
            _xmax = xmax;
            _ymax = ymax;
            _zmax = zmax;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementLimits"/> class.
        /// </summary>
        /// <param name="xmin">The element limits xmin value.</param>
        /// <param name="xmax">The element limits xmax value.</param>
		public ElementLimits(double xmin, double xmax)
		{
            _xmin = xmin;
            _xmax = xmax;
		}

        #region Implementation
        internal double _xmin;
        internal double _xmax;
        internal double _ymin;
        internal double _ymax;
        internal double _zmin;
        internal double _zmax;

		#endregion Implementation
	}
}
