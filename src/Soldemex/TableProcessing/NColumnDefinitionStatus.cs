namespace Soldemex.TableProcessing
{
	/// <summary> Describes the status of the column. 
	/// <p> Each column has a status. This status describes, how the column should
	/// behave under certain circumstances. A column can have the following status.
	/// 
	/// <dl>
	/// <dt>
	/// Primary
	/// </dt>
	/// <dd>
	/// This is the normal column. It can be thought of as a spread-sheet column. It
	/// is completely bussiness free. No key or related are ever addressed to this column.
	/// 
	/// All transformations on columns which should work on the contents of this column are
	/// mainly designed and tested on columns which have this status. Meaning, there is 
	/// no guarantee that they work all together.
	/// </dd>
	/// </p>
	/// <dt>
	/// Calculated
	/// </dt>
	/// <dd>
	/// This status describes, that the content of a column is calculated. In a spread-sheet
	/// words, this column contains a formula, which should fix the values statically
	/// or linked to any other content. In the latter case, if one or more value that this
	/// column's value, the column is recalculated.
	/// </dd>
	/// </summary>
    public enum NColumnDefinitionStatus
	{
        /// <summary>
        /// The numbering jumps are deliberate; do not renumber, since the values are stored codes.
        /// </summary>
        None = 0, 
        Primary = 1,
        Calculated = 2,
        /// <summary> Below it a cleared value is zeroed; from it up clearing reverts to the calculated value. </summary>
        Composite = 2,
        /// <summary> Below it a value cannot differ from its definition. </summary>
        Declared = 2,
        //@deprecated
        SM = 4,
        /// <summary>
        /// Toggle and SM are deprecated but are still read.
        /// </summary>
        Toggle = 98,
        //</ deprecated
        Formula = 1000,
        /// <summary>
        /// Formula and Apply lie outside the small status range.
        /// </summary>
        Apply = 2000
	}
}
