namespace Soldemex.TableProcessing
{
    /// <summary> 
    /// The different status for a column.
    /// </summary>
    public enum NColumnStatus
	{
        /// <summary>
        /// One status per column; KeyFixed joins Key and Fixed as its own value rather than as a
        /// flag.
        /// </summary>
        Normal = 0,
        Key = 1,
        Calculated = 2,
        /// <summary> Statuses up to this one are writable (Normal, Key, Calculated). </summary>
        Writable = 2,
		/// <summary>
		/// Combined is a plain value, not Key|Calculated, even though 1|2 = 3.
		/// </summary>
		Combined = 3,
		Fixed = 4,
		Hidden = 5,
        KeyFixed = 6
	}
}
