using System;
using GartaVia.Geometry;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Legacy
{

	/// <summary> 
	/// NCutoutProfile is for accessing the datastructures of cutout profiles.
	/// </summary>
	/// <geninclude profileref="IPieceProfile"/>
	/// <geninclude attributeref="ProfileName"/>
	/// <geninclude methodref="GetProperty"/>
	/// <geninclude inpropsref="IPieceEntity"/>
	public class NCutoutProfile : NProfileSectionBase, IProfile
	{	
		/// <summary>
		/// Cutout profiles reuse the profile section data access; property lookup by name is not
		/// provided.
		/// </summary>
		internal NCutoutProfile(string profid) : base(profid)
		{}

		#region IProfile Members
		/// <summary>
		/// Profile name
		/// </summary>
		/// <geninclude />
		public virtual string ProfileName
		{
			get 
			{
				return ProfileId;
			}
		}

		/// <summary>
		/// Returns the value of profile attribute <em>property</em>
		/// </summary>
		/// <param name="property">
		/// Name of the attribute</param>
		/// <returns>Value of the attribute</returns>
		/// <geninclude />
		public virtual object GetProperty(string property)
		{
			// Named profile attributes are not available for cutouts; callers must use the section
			// properties instead.
			throw new NotSupportedException("Not supported for cutout profile");
		}
		#endregion
	}
}
