namespace Soldemex.Legacy
{
/// <summary> Defines which type of description is to be loaded/created. </summary>
/// <seealso cref="NDescription"/>
  public enum NDescriptionType {
		/// <summary>
		/// Start_ and End_ share values with other members, so a switch can't use both kinds; the
		/// Start_/End_ pairs mark inclusive ranges.
		/// </summary>
		Permanent = -2,None = 0,Last = -1,
		Table = 1970,
		Curve = 1001,TangentFunction = 1002,Surface = 1003,Room = 1004,
		SurfaceObject = 1005,
		Point = 1010,
		Drawing = 17000,
		List = 16000,Data = 29000,
		Start_GeometricObjects = 1001,End_GeometricObjects = 1009,
		Start_ContainerLoadingObjects = 1011,End_ContainerLoadingObjects = 1013
	}
}
