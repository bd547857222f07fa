namespace Soldemex.Debugging.DM {
    using SoldemexPointer = Soldemex.Legacy.SoldemexPointer;
	
	/// <summary> Watches shared memory access.</summary>
	internal class DMWatcher {
		/// <summary>
		/// Keyed by pointer; each pointer can be registered only once.
		/// </summary>
		private System.Collections.Generic.Dictionary<SoldemexPointer, DMAccessEntry> _accessEntries;
		
		/// <summary>Default constructor. </summary>
		internal DMWatcher() {
            _accessEntries = new System.Collections.Generic.Dictionary<SoldemexPointer, DMAccessEntry>();
		}
		
		internal bool IsWatched(SoldemexPointer referenceNumber) {
            return _accessEntries.ContainsKey(referenceNumber);
		}
		
		internal void Add(SoldemexPointer referenceNumber, AccessType access) 
        {
			DMAccessEntry entry = new DMAccessEntry(access);

            // Dictionary.Add throws if the pointer is already being watched.
            _accessEntries.Add(referenceNumber, entry);
		}
		
		/// <summary> Removes given shared memory pointer from hashtable.</summary>
		/// <param name="referenceNumber">Shared memory pointer.</param>
		internal void Remove(SoldemexPointer referenceNumber) {
            // Removing a pointer that is not watched does nothing.
            _accessEntries.Remove(referenceNumber);
		}
		
		/// <summary> Checks whether given acces right is ok or not.</summary>
		/// <param name="referenceNumber">Shared memory pointer which accesses are checked.</param>
		/// <param name="access">Access to be checked.</param>
		/// <returns> True if given access is ok, false otherwise.
		/// </returns>
		internal bool CheckAccessRight(SoldemexPointer referenceNumber,	AccessType access) { 
            // The indexer throws KeyNotFoundException for an unwatched pointer, and the same
            // applies to the other access methods.
            DMAccessEntry entry = _accessEntries[referenceNumber];
            // True if any requested flag is set, not all of them. For example, checking read or
            // write against read-only gives true.
            return (entry.AccessRights & access) != 0;
		}
		
		/// <summary> Sets given acces right to given memory pointer.
		/// </summary>
		/// <param name="referenceNumber">Shared memory pointer which acces rigth got modified.</param>
		/// <param name="access">New access right.</param>
		internal void SetAccessRight(SoldemexPointer referenceNumber, AccessType access) {
            // Replaces the flags completely, unlike AddAccessRight.
            _accessEntries[referenceNumber].AccessRights = access;
		}
		
		/// <summary> Removes given access rigth from given shared memory pointer.</summary>
		/// <param name="referenceNumber">Shared memory pointer which accesses are checked.</param>
		/// <param name="access">Access to be removed.</param>
		internal void RemoveAccessRight(SoldemexPointer referenceNumber, AccessType access) {
            DMAccessEntry entry = _accessEntries[referenceNumber];
			// Only the given flags are cleared and the others are kept.
			entry.AccessRights = entry.AccessRights & ~access;
		}
		
		
		/// <summary> Adds given access right to given shared memory pointer.</summary>
		/// <param name="referenceNumber">Shared memory pointer.</param>
		/// <param name="access">Access to be added.</param>
		internal void AddAccessRight(SoldemexPointer referenceNumber, AccessType access) {
            DMAccessEntry entry = _accessEntries[referenceNumber];
            entry.AccessRights |= access;
		}
		
		/// <summary> Clears  all access rights from given shared memory pointer.</summary>
		/// <param name="referenceNumber">Shared memory piinter.</param>
		internal void ClearAccessRights(SoldemexPointer referenceNumber) {
            DMAccessEntry entry = _accessEntries[referenceNumber];
            entry.AccessRights = AccessType.NONE;
		}
		
		
		/// <summary> Removes all pointers from access registry.</summary>
		internal void Reset() {
            _accessEntries.Clear();
		}
	}
}
