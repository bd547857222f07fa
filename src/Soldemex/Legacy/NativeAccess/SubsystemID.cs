/*
 * Gives each subsystem a fixed integer ID and keeps a matching list of names. The constants and
 * the name array both follow the alphabetical order of the names, not the order of the IDs.
 */
namespace Soldemex.Legacy.NativeAccess
{
	public class SubsystemID
	{

		/// <summary>
		/// The values are unique and follow no order here, for example ABS is 61 and AD is 20; they
		/// span 0 to 76, with 18 and 56 unused.
		/// </summary>
		public const int ABS = 61;
		public const int AD = 20;
		public const int AI = 15;
		public const int AP = 16;
		public const int API = 41;
		public const int BUS = 75;
		public const int CH = 72;
		public const int CL = 22;
		public const int CP = 3;
		public const int CR = 7;
		public const int DA = 6;
		public const int DB = 11;
		public const int DBC = 59;
		public const int DM = 12;
		public const int DR = 21;
		public const int DUM = 42;
		public const int ER = 74;
		public const int EXT = 62;
		public const int FEM = 25;
		public const int FEMS = 68;
		public const int GB = 13;
		public const int GCS = 67;
		public const int GM = 1;
		public const int GME = 46;
		public const int GMT = 60;
		public const int GR = 17;
		public const int GRE = 52;
		public const int GRP = 70;
		public const int GS = 23;
		public const int GSQ = 69;
		public const int HD = 2;
		public const int HELP = 76;
		public const int IN = 14;
		public const int INC = 26;
		public const int IS = 34;
		public const int JN = 64;
		public const int LD = 5;
		public const int MA = 73;
		public const int MGR = 51;
		public const int MI = 8;
		public const int MN = 10;
		public const int MTF = 50;
		public const int NET = 63;
		public const int NPN = 53;
		public const int OGL = 47;
		public const int OS = 29;
		public const int RE = 65;
		public const int REP = 66;
		public const int RM = 44;
		public const int RR = 55;
		public const int SB = 57;
		public const int SH = 31;
		public const int SHA = 30;
		public const int SHE = 36;
		public const int SHF = 39;
		public const int SHG = 38;
		public const int SHM = 33;
		public const int SHN = 40;
		public const int SHP = 32;
		public const int SHS = 35;
		public const int SHW = 37;
		public const int SM = 4;
		public const int SP = 45;
		public const int SQL = 58;
		public const int ST = 24;
		public const int STP = 27;
		public const int SVG = 71;
		public const int TP = 19;
		public const int TPL = 54;
		public const int UI = 28;
		/// <summary>
		/// Zero is UNKNOWN_SUBSYSTEM, so an int left at its default reads as the unknown subsystem.
		/// </summary>
		public const int UNKNOWN_SUBSYSTEM = 0;
		public const int WG = 9;
		public const int WID = 49;
		public const int WIN = 48;
		public const int WPR = 43;

		/// <summary>
		/// The entries match the constants one to one and in the same order. An ID is not an index
		/// into this array: SubsystemNames[12] is "DBC", while DM is 12. A new name must be
		/// inserted at the same position as its constant.
		/// </summary>
		readonly static string[] g_subsystemNames = new string[]
		{
	"ABS",
	"AD",
	"AI",
	"AP",
	"API",
	"BUS",
	"CH",
	"CL",
	"CP",
	"CR",
	"DA",
	"DB",
	"DBC",
	"DM",
	"DR",
	"DUM",
	"ER",
	"EXT",
	"FEM",
	"FEMS",
	"GB",
	"GCS",
	"GM",
	"GME",
	"GMT",
	"GR",
	"GRE",
	"GRP",
	"GS",
	"GSQ",
	"HD",
	"HELP",
	"IN",
	"INC",
	"IS",
	"JN",
	"LD",
	"MA",
	"MGR",
	"MI",
	"MN",
	"MTF",
	"NET",
	"NPN",
	"OGL",
	"OS",
	"RE",
	"REP",
	"RM",
	"RR",
	"SB",
	"SH",
	"SHA",
	"SHE",
	"SHF",
	"SHG",
	"SHM",
	"SHN",
	"SHP",
	"SHS",
	"SHW",
	"SM",
	"SP",
	"SQL",
	"ST",
	"STP",
	"SVG",
	"TP",
	"TPL",
	"UI",
	"UNKNOWN_SUBSYSTEM",
	"WG",
	"WID",
	"WIN",
	"WPR"
		};

		/// <summary>
		/// The private constructor prevents instances; the class carries only constants and a
		/// static array.
		/// </summary>
		private SubsystemID () { }

		/// <summary>
		/// Returns the shared array itself, not a copy, so writing an element through it changes
		/// what every later caller reads.
		/// </summary>
		public static string[] SubsystemNames {
			get {
				return g_subsystemNames;
			}
		}
	}
}
