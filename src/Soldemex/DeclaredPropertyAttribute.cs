/*
 * Marks a property as declared, with three states held in a nullable bool: Yes, No, and an unset
 * Default. IsDeclared reads the unset state as false, and IsDefaultAttribute is true only for the
 * unset state. Match compares the IsDeclared results, so Default matches No.
 */
namespace Soldemex
{
    [System.AttributeUsage(System.AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = true)]
    public sealed class DeclaredPropertyAttribute : System.Attribute
    {
        // Private fields
        private System.Nullable<bool> _declared;

        private DeclaredPropertyAttribute()
        {
        }

        public DeclaredPropertyAttribute(bool declared)
        {
            this._declared = declared;
        }

        // Default Property.
        public static readonly DeclaredPropertyAttribute Default = new DeclaredPropertyAttribute();

        public static readonly DeclaredPropertyAttribute No = new DeclaredPropertyAttribute(false);

        public static readonly DeclaredPropertyAttribute Yes = new DeclaredPropertyAttribute(true);

        public bool IsDeclared
        {
            get
            {
                if (_declared.HasValue)
                    return _declared.Value;
                return false;
            }
        }

        public override bool IsDefaultAttribute()
        {
            return !_declared.HasValue;
        }

        public override bool Match(object obj)
        {
            if (!(obj is DeclaredPropertyAttribute))
                return false;
            return ((DeclaredPropertyAttribute)obj).IsDeclared == this.IsDeclared;
        }
    }
}
