/*
 * An immutable pair of a volume and its centre of gravity. NRoom.GetSubSpace builds one from a
 * native partial integral.
 */
namespace GartaVia.Geometry
{
	/// <summary> A class representing a volumetric object.</summary>
	public class Space
	{
		private readonly Point3D _cog;
		private readonly double _volume;
		
		public Space(double volume, Point3D centerOfGravity)
		{
			_cog = centerOfGravity;
			_volume = volume;
		}
		
		public Point3D CenterOfGravity
		{
			get
			{
				return (_cog);
			}
			
		}
		public double Volume
		{
			get
			{
				return (_volume);
			}
			
		}
	}
}
