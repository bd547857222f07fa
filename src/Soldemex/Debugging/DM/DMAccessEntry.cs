namespace Soldemex.Debugging.DM {
    /// <summary>
    /// Holds the current access flags for one watched shared memory pointer.
    /// </summary>
    internal class DMAccessEntry {
		/// <summary> this is an enumeration of flags:
		/// ACT_FL_NPRID : pointer
		/// ACT_FL_RW : write access
		/// ACT_FL_ROW : read access
		/// ACT_FL_USER : navigation model update
		/// </summary>
		internal AccessType AccessRights { get; set; }
		
		
		/// <summary> Constructs a new DMAccessEntry objet.</summary>
		/// <param name="accessRights">Access rights to this shared pointer.</param>
        internal DMAccessEntry(AccessType accessRights) {
			AccessRights = accessRights;
		}
	}
}
