namespace Soldemex.Legacy.NativeAccess.Events {
    /// <summary>
    /// Numbers of the native events the GartaVia objects listen to (cast to int when registered).
    /// </summary>
    public enum EventNumber {
        /// <summary>A reference system variable was added (AD_ADDREFPAR).</summary>
        REFERENCE_SYSTEM_VARIABLE_ADDED = SoldemexNativeEventArgs.AD_ADDREFPAR,
        /// <summary>A reference system dimension was modified (AD_CHGREFPAR).</summary>
        REFERENCE_SYSTEM_DIMENSION_MODIFIED = SoldemexNativeEventArgs.AD_CHGREFPAR,
        /// <summary>The project version is left (MN_EXITVERSION); the host has no project-closed event of its own.</summary>
        PROJECT_CLOSED = SoldemexNativeEventArgs.MN_EXITVERSION,
        // The host list has no numbers for the next three; they only need to differ, since one
        // listener registers for all of them.
        USERDEF_ARRAY_VARIABLE_UPDATED = 200003,
        AGGREGATION_UPDATED = 200004,
        PROJECT_AGGREGATION_UPDATED = 200005
    }

    /// <summary>
    /// Indexes into SoldemexNativeEventArgs.EventParameters.
    /// </summary>
    public enum EventParameterIndex {
        /// <summary>The key of the reference system dimension or variable, e.g. "LREF".</summary>
        REFERENCE_SYSTEM_DIMENSION_VARIABLE_NAME = 0
    }
}
