using System;
using System.Collections.Generic;

namespace Soldemex.Legacy.NativeAccess.Events {
    /// <summary>
    /// Represents an event from SOLDEMEX
    /// </summary>
    public sealed class SoldemexNativeEventArgs : EventArgs {
        #region EventNumbers
        /// <summary>
        /// Event number for module "General", eventid:AD_ADDREFPAR
        /// </summary>
        public const int AD_ADDREFPAR = 200001;
        /// <summary>
        /// Event number for module "General", eventid:AD_CHGREFPAR
        /// </summary>
        public const int AD_CHGREFPAR = 200002;
        /// <summary>
        /// Event number for module "General", eventid:FEM_CHANGE
        /// </summary>
        public const int FEM_CHANGE = 250001;
        /// <summary>
        /// Event number for module "General", eventid:GM_CHANGE
        /// </summary>
        public const int GM_CHANGE = 10001;
        /// <summary>
        /// Event number for module "General", eventid:GM_UPDATE
        /// </summary>
        public const int GM_UPDATE = 10002;
        /// <summary>
        /// Event number for module "General", eventid:MN_ERROR
        /// </summary>
        public const int MN_ERROR = 100023;
        /// <summary>
        /// Event number for module "General", eventid:MN_EXITVERSION
        /// </summary>
        public const int MN_EXITVERSION = 100015;
        /// <summary>
        /// Event number for module "General", eventid:MN_NOTICE
        /// </summary>
        public const int MN_NOTICE = 100021;
        /// <summary>
        /// Event number for module "General", eventid:MN_OPENPROJECT
        /// </summary>
        public const int MN_OPENPROJECT = 100005;
        /// <summary>
        /// Event number for module "General", eventid:MN_OPENVERSION
        /// </summary>
        public const int MN_OPENVERSION = 100006;
        /// <summary>
        /// Event number for module "General", eventid:MN_PROGRESS
        /// </summary>
        public const int MN_PROGRESS = 100012;
        /// <summary>
        /// Event number for module "General", eventid:MN_READY
        /// </summary>
        public const int MN_READY = 100013;
        /// <summary>
        /// Event number for module "General", eventid:MN_WARNING
        /// </summary>
        public const int MN_WARNING = 100022;
        /// <summary>
        /// Event number for module "General", eventid:ST_UPD
        /// </summary>
        public const int ST_UPD = 240004;
        /// <summary>
        /// Event number for module "General", eventid:TP_ADDLINE
        /// </summary>
        public const int TP_ADDLINE = 190010;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHANGE
        /// </summary>
        public const int TP_CHANGE = 190007;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHANGEANY
        /// </summary>
        public const int TP_CHANGEANY = 190009;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHECKVARDEF
        /// </summary>
        public const int TP_CHECKVARDEF = 190041;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHGCOLUMN
        /// </summary>
        public const int TP_CHGCOLUMN = 190013;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHGDEF
        /// </summary>
        public const int TP_CHGDEF = 190015;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHGINDB
        /// </summary>
        public const int TP_CHGINDB = 190029;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHGQNT
        /// </summary>
        public const int TP_CHGQNT = 190028;
        /// <summary>
        /// Event number for module "General", eventid:TP_CHGWA
        /// </summary>
        public const int TP_CHGWA = 190021;
        /// <summary>
        /// Event number for module "General", eventid:TP_CURRENT
        /// </summary>
        public const int TP_CURRENT = 190001;
        /// <summary>
        /// Event number for module "General", eventid:TP_CURRENTLINE
        /// </summary>
        public const int TP_CURRENTLINE = 190017;
        /// <summary>
        /// Event number for module "General", eventid:TP_CURRENTONLY
        /// </summary>
        public const int TP_CURRENTONLY = 190006;
        /// <summary>
        /// Event number for module "General", eventid:TP_CVISIBLE
        /// </summary>
        public const int TP_CVISIBLE = 190005;
        /// <summary>
        /// Event number for module "General", eventid:TP_DELCOLUMN
        /// </summary>
        public const int TP_DELCOLUMN = 190014;
        /// <summary>
        /// Event number for module "General", eventid:TP_DELLINE
        /// </summary>
        public const int TP_DELLINE = 190011;
        /// <summary>
        /// Event number for module "General", eventid:TP_DELWA
        /// </summary>
        public const int TP_DELWA = 190020;
        /// <summary>
        /// Event number for module "General", eventid:TP_ENTERMENU
        /// </summary>
        public const int TP_ENTERMENU = 190031;
        /// <summary>
        /// Event number for module "General", eventid:TP_ENTERTASK
        /// </summary>
        public const int TP_ENTERTASK = 190025;
        /// <summary>
        /// Event number for module "General", eventid:TP_EXITTASK
        /// </summary>
        public const int TP_EXITTASK = 190026;
        /// <summary>
        /// Event number for module "General", eventid:TP_LOADVARDEF
        /// </summary>
        public const int TP_LOADVARDEF = 190040;
        /// <summary>
        /// Event number for module "General", eventid:TP_LOADWA
        /// </summary>
        public const int TP_LOADWA = 190022;
        /// <summary>
        /// Event number for module "General", eventid:TP_LVISIBLE
        /// </summary>
        public const int TP_LVISIBLE = 190004;
        /// <summary>
        /// Event number for module "General", eventid:TP_MCHANGE
        /// </summary>
        public const int TP_MCHANGE = 190018;
        /// <summary>
        /// Event number for module "General", eventid:TP_NEWCOLUMN
        /// </summary>
        public const int TP_NEWCOLUMN = 190012;
        /// <summary>
        /// Event number for module "General", eventid:TP_PRECHECK
        /// </summary>
        public const int TP_PRECHECK = 190019;
        /// <summary>
        /// Event number for module "General", eventid:TP_QUITMENU
        /// </summary>
        public const int TP_QUITMENU = 190032;
        /// <summary>
        /// Event number for module "General", eventid:TP_READ
        /// </summary>
        public const int TP_READ = 190024;
        /// <summary>
        /// Event number for module "General", eventid:TP_REMOVE
        /// </summary>
        public const int TP_REMOVE = 190030;
        /// <summary>
        /// Event number for module "General", eventid:TP_RENAME
        /// </summary>
        public const int TP_RENAME = 190023;
        /// <summary>
        /// Event number for module "General", eventid:TP_SELECTION
        /// </summary>
        public const int TP_SELECTION = 190003;
        /// <summary>
        /// Event number for module "General", eventid:TP_SUBSET
        /// </summary>
        public const int TP_SUBSET = 190002;
        /// <summary>
        /// Event number for module "General", eventid:TP_UNLOADWA
        /// </summary>
        public const int TP_UNLOADWA = 190027;
        /// <summary>
        /// Event number for module "General", eventid:TP_UPDATE
        /// </summary>
        public const int TP_UPDATE = 190008;
        /// <summary>
        /// Event number for module "General", eventid:TP_UPDMENU
        /// </summary>
        public const int TP_UPDMENU = 190033;
        #endregion


        /// <summary>
        /// The event number as specified
        /// in SOLDEMEXEventList.htm
        /// </summary>
        private readonly int _eventNumber;
        /// <summary>
        /// Holds the array passed to the constructor as it is, so a caller that passes an explicit
        /// array shares it with this object.
        /// </summary>
        private readonly IList<object> _eventParameters;
	    private readonly int _subsysId;

        /// <summary>
		/// Create an event
	    /// </summary>
		/// <param name="eventNr"></param>
		/// <param name="parameters"></param>
	    internal SoldemexNativeEventArgs(int eventNr, params object[] parameters) {
            // The event number is kept unchanged; the subsystem ID is derived from it below.
            _eventNumber = eventNr;
            // A params array is never null when the arguments are spread, but a caller can still
            // pass null explicitly. In that case EventParameters and the indexer would see null.
            _eventParameters = parameters;
            // Integer division drops the low four digits. For example, 190007 (TP_CHANGE) gives
            // 19, 100013 (MN_READY) gives 10 and 200001 gives 20.
            _subsysId = eventNr / 10000;
	    }

        /// <returns>The event number as specified in SOLDEMEXEventList.htm
        /// </returns>
        public int EventNumber {
            // Returns the number this object was built with, including numbers that have no
            // constant above.
            get {
                return _eventNumber;
            }
        }

        /// <summary>
        /// The Subsystem ID is the event number divided by 10000. </summary>
        /// <returns>The Subsystem ID of this event.
        /// </returns>
        public int SubsysID {
            // Computed once in the constructor, so it always matches EventNumber / 10000.
            get {
                return _subsysId;
            }
        }

        /// <summary>
        /// Get the generic list of parameters passed along with the event
        /// </summary>
        public IList<object> EventParameters {
            // Returns the stored list itself, not a copy. Its element types are set by
            // NativeEventDispatcher: double for numbers, string for strings, and SoldemexPointer
            // for any other type code.
            get {
                return _eventParameters;
            }
        }

        /// <summary>
        /// Get specific event parameter by index
        /// </summary>
        /// <param name="index">index of the event parameter requested</param>
        /// <returns></returns>
        public object this[int index] {
            // The index is zero-based over the parameters only. The event number is not part of
            // the list.
            get {
                // An index outside 0..Count-1 throws, and so does any index when the list is
                // empty.
                return _eventParameters[index];
            }
        }

        /// <summary>
        /// Get a textual representation of the event.
        /// </summary>
        /// <returns>textual representation of this event.
        /// </returns>
        public override string ToString() {
            // Falls back to the default object text, which is the type name; the event number and
            // parameters are not included.
            return base.ToString();
        }
    }
}
