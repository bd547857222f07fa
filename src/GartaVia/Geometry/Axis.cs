namespace GartaVia.Geometry
{
	/// <summary>
	/// The coordinate axes. All spellings of "no axis" are one value, 0.
	/// </summary>
	public enum Axis
	{
		NONE = 0,
		X = 1,
		Y = 2,
		Z = 3,
		None = NONE,
		UNKNOWN = NONE,
		UNDEFINED = NONE
	}
	
	public static class AxisExtension
	{
		/// <summary>
		/// The native axis number: X 1, Y 2, Z 3, and 0 for no axis.
		/// </summary>
		public static int AxisToInteger(this Axis axis)
		{
			switch (axis)
			{
				case Axis.X:
					return 1;
				case Axis.Y:
					return 2;
				case Axis.Z:
					return 3;
				default:
					return 0;
			}
		}
		
		/// <summary>
		/// The unit vector along the axis; null for no axis.
		/// </summary>
		public static Vector3D GetVector(Axis axis)
		{
			switch (axis)
			{
				case Axis.X:
					return Vector3D.X_UNIT_VECTOR;
				case Axis.Y:
					return Vector3D.Y_UNIT_VECTOR;
				case Axis.Z:
					return Vector3D.Z_UNIT_VECTOR;
				default:
					return null;
			}
		}
	}
}
