namespace Soldemex.Legacy {
	using IList = C5.IList<string>;
    using Util = GartaVia.Util;
    using Soldemex.Legacy.NativeAccess;
	
	/// <summary>
	/// Defines NDescription streams mapping in Native NDescription module.
	/// Defines which type of description is to be loaded/created.
	/// </summary>
	/// <seealso cref="NDescription"/>
	/// <remarks>
	/// Start_ and End_ share values with other members, so a switch can't use both kinds; the
	/// Start_/End_ pairs mark inclusive ranges.
	/// </remarks>
	public enum NDescriptionType {
        None = 0,
		/// <summary> CDU curve description.
		/// </summary>
        Curve = 1001,
        /// <summary>
        /// The enum values are the native stream codes, but GetTypeCode maps them explicitly and
        /// may differ from these values.
        /// </summary>
        TangentFunction = 1002,
        Surface = 1003,
        Room = 1004,
		/// <summary> Modeling object: aggregate, pad foundation, pile foundation, temperature node, categorized Articles Definition</summary>
        SurfaceObject = 1005,
        Table = 1970,
        Drawing = 17000,
        List = 16000,
		/// <summary> Data description.
		/// 
		/// </summary>
        Data = 29000,
        Point = 1010,
        /// <summary>
        /// Negative values are sentinels rather than stream codes.
        /// </summary>
        Permanent = - 2,
        Last = -1,
        Start_GeometricObjects = 1001,
        End_GeometricObjects = 1009,
        Start_ContainerLoadingObjects = 1011,
        End_ContainerLoadingObjects = 1013
	}

    /// <summary>
    /// Extension methods for enumeration <see cref="NDescriptionType"/>.
    /// <para/>
    /// Provides methods for retrieving the type code of the description and 
    /// prefixes used for the round parenthesis description of the type.
    /// </summary>
    /// <seealso cref="NDescriptionTypeExtension.GetTypeCode"/>
    /// <seealso cref="NDescriptionTypeExtension.GetKnownPrefixes"/>
    public static class NDescriptionTypeExtension {
		/// <summary>
		/// Returns description stream mapping to identify
		/// the description handled within this class.
		/// </summary>
		/// <returns>Description stream constant value.</returns>
		/// <seealso cref="GetKnownPrefixes"/>
		public static int GetTypeCode(this NDescriptionType extensionParam) {
			// GetTypeCode does not simply return the enum value: SurfaceObject maps to -2, the
			// same code as Permanent.
			switch (extensionParam) {
				case NDescriptionType.Curve: 
					return 1001;
				
				case NDescriptionType.TangentFunction: 
					return 1002;
				
				case NDescriptionType.Surface: 
					return 1003;
				
				case NDescriptionType.Room: 
					return 1004;
				
				case NDescriptionType.SurfaceObject: 
					// Maps to -2 rather than 1005, so this type shares its code with Permanent.
					return - 2;
				
				case NDescriptionType.Point: 
					return 1010;
				
				case NDescriptionType.Table: 
					return 1970;
				
				case NDescriptionType.Drawing: 
					return 17000;
				
				case NDescriptionType.List: 
					return 16000;
				
				case NDescriptionType.Data: 
					return 29000;
				
				case NDescriptionType.Last: 
					return - 1;
				
				case NDescriptionType.Permanent: 
					return - 2;
			}
			// End_GeometricObjects and any unlisted value fall through to -1, the same code as
			// Last.
			return - 1;
		}
		
		/// <summary> Returns detected prefixes in the round parenthesis description
		/// in the script language definition.
		/// </summary>
		/// <returns> List of known prefixes.
		/// </returns>
        /// <seealso cref="NDescriptionTypeExtension.GetTypeCode"/>
		public static IList GetKnownPrefixes(this NDescriptionType extensionParam) {
			switch (extensionParam) {
				
				case NDescriptionType.Drawing: 
					return NativeAccess.GRExt.KNOWN_DRAWING_PREFIXES;
				
				case NDescriptionType.List: 
					
					return C5.CollectionConvertor.ToC5(NativeAccess.AD.KNOWN_LIST_PREFIXES);
				
				case NDescriptionType.Data: 
					return C5.Utils.Arrays.AsList(new string[]{"DATA*"});
				
				case NDescriptionType.Table: 
					return NativeAccess.TP.KNOWN_PREFIXES;
				
				case (NDescriptionType.Surface): 
				case (NDescriptionType.TangentFunction): 
				case (NDescriptionType.Curve): 
				case NDescriptionType.Point:
				case NDescriptionType.SurfaceObject:
				case NDescriptionType.Room:
					// Geometric types have no prefixes: they get an empty list, not null.
					return Util.EmptyCollectionsUtil.StringEmptyList;
				
				default:
					// Null, as opposed to an empty list, marks types with no prefix handling, such
					// as Last, Permanent and End_GeometricObjects.
					return null;
				
			}
		}
	}
}
