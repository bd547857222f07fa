using System;

namespace Soldemex
{
	/// <summary>
	/// Indicates the PropertyGrid view in which the property should be displayed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class PropertyViewAttribute : Attribute
	{
		/// <summary>
		/// Default property view.
		/// </summary>
		public static readonly PropertyViewAttribute Default = new PropertyViewAttribute();
		/// <summary>
		/// Details property view.
		/// </summary>
		public static readonly PropertyViewAttribute Details = new PropertyViewAttribute(PropertyView.Details);
		/// <summary>
		/// Names property view.
		/// </summary>
		public static readonly PropertyViewAttribute Names = new PropertyViewAttribute(PropertyView.Names);
		/// <summary>
		/// Properties property view.
		/// </summary>
		public static readonly PropertyViewAttribute Properties = new PropertyViewAttribute(PropertyView.Properties);

		/// <summary>
		/// Null marks the default attribute, which matches no view and reports PropertyView.None.
		/// </summary>
		private PropertyView? _views;

		private PropertyViewAttribute()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyViewAttribute"/> class.
		/// </summary>
		/// <param name="views">The property view that contains property.</param>
		public PropertyViewAttribute(PropertyView views)
		{
			_views = views;
		}

		/// <summary>
		/// Gets the property view which contains property.
		/// </summary>
		/// <value>The property view.</value>
		public PropertyView Views
		{
			get
			{
				// The default attribute has no view, so None is reported instead of throwing on an
				// empty nullable.
				if (_views == null)
					return PropertyView.None;
				return _views.Value;
			}
		}

		/// <summary>
		/// Determines whether this instance is the default attribute.
		/// </summary>
		/// <returns>
		/// true if no property view has been set; otherwise, false.
		/// </returns>
		public override bool IsDefaultAttribute()
		{
			// The default attribute is the one built by the private constructor, so only
			// PropertyViewAttribute.Default reports true.
			return _views == null;
		}
		/// <summary>
		/// When overridden in a derived class, returns a value indicating whether this instance
		/// equals a specified object.
		/// </summary>
		/// <param name="obj">An <see cref="T:System.Object"></see> to compare with this instance.</param>
		/// <returns>
		/// true if obj equals the type and value of this instance; otherwise, false.
		/// </returns>
		public override bool Match(object obj)
		{
			if (!(obj is PropertyViewAttribute))
				return false;
			var atrObj = (PropertyViewAttribute)obj;
			// Matching is a bitwise overlap rather than equality: a Details attribute matches one
			// declared with Details and Names. With a null _views the lifted AND is null, which is
			// unequal to 0, so the default attribute matches any PropertyViewAttribute.
			return ((atrObj.Views & _views) != 0);
		}
	}
}
