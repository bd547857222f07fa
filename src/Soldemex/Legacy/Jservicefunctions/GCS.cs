using System;
using System.Collections.Generic;
using System.Linq;
using GartaVia;
using GartaVia.Geometry;
using GartaVia.Grain;
using GartaVia.Grain.Legacy;
using GartaVia.Project;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;
using HeightMeasure = GartaVia.Grain.HeightMeasure; // Special case - name is used both in Definition and Consequence

namespace Soldemex.Legacy.Jservicefunctions
{
	/// <summary>
	/// Backward compatability support for jServices code
	/// </summary>
	public sealed class GCS
	{
		public const int FALSE = 0;
		public const int TRUE = 1;
		public readonly int ID = 67; //$NON-NLS-1$
		private const int HIGHEST_DECK = 0;
		private const int HATCH_BEAM_FORWARD = 4;
		private const int HATCH_BEAM_AFT = 3;
		private const int HATCH_GIRDER_RIGHT = 2;
		private const int HATCH_GIRDER_LEFT = 1;
		public const int MEASURED_FROM_DECK = 0;
		public const int MEASURED_FROM_BASELINE = 1;

		#region ========== Constructor ==========

		/// <summary>
		/// Private so the class is used only through its static members.
		/// </summary>
		private GCS()
		{

		}

		#endregion // Constructor

		#region ========== createhold ==========

		/// <summary>
		///	createhold creates the cargo space <i>hold</i> . No decks are associated with the <i>hold</i>. 
		/// The <i>baseRoom</i> can be any name of a currently existing room.
		/// If the <i>option</i> is 0 (stripped), the hold is created without hatch openings. 
		/// When the option is 1 (hatch included), a normal hold with hatch openings is created.
		/// </summary>
		/// <param name="hold">Name of the grain cargo space to create</param>
		/// <param name="baseRoom">Name of a room</param>
		/// <param name="option">An integer in the range [0,1]</param>
		/// <returns>A Soldemex pointer (64 bits)</returns>
		/// <exception cref="ArgumentException">if an invalid option (not 0 or 1) is used</exception>
		/// <exception cref="ArgumentNullException"></exception>
		internal static long Createhold(string hold, string baseRoom, params int[] option)
		{
			int option_ = 0;

			// Option is optional. When it is absent the hold is created stripped, without hatches.
			if (option.Length > 0)
				option_ = option[0];

			if (option_ < 0 || option_ > 1)
				throw new ArgumentException("Option should be either (0=stripped) or (1=hatch included)");

			var gm = GrainManager;
			var room = GeometryManager.GetRoom(baseRoom);
			// An unknown room throws SystemException, not the ArgumentException that is
			// documented.
			if (room == null)
				throw new SystemException("Room " + baseRoom + " could not be found");
			
			var holdObj = gm.CreateGrainCargoSpace(hold, room, option_ == 1);
			// A failed creation returns 0 as the null pointer value rather than throwing.
			if (holdObj == null) return 0;
			return ((GartaVia.Grain.Legacy.NGrainCargoSpace) holdObj).SoldemexPointer;
		}

		#endregion // createhold

		#region ========== sethatchincluded ==========

		/// <summary>
		///	<i>value</i> is 1 or 0. This function defines if the <i>hold</i> has hatch openings 
		/// or not (internal tank) after the hold object has been created by <code>createHold</code> function.
		/// The default value is 1, which means a normal hold with hatch openings.
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="value_ren">1 or 0</param>
		/// <exception cref="ArgumentException">if hold does not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Sethatchincluded(string hold, int value_ren)
		{
			IGrainCargoSpace gcs = GetGrainCargoSpace(hold);
			// Any value other than 1 clears the flag, so 2 counts as false.
			gcs.HatchIncluded = value_ren == 1;
		}

		#endregion // sethatchincluded

		#region ========== ishatchincluded ==========

		/// <summary> 
		/// <i>Value</i> is 1 or 0. Calling this function, it is possible to ask if the hold 
		/// <i>hold</i> has hatch openings or not (internal tanks).
		/// </summary>
		/// <param name="hold"></param>
		/// <returns></returns>
		internal static int Ishatchincluded(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.HatchIncluded ? 1 : 0;
		}

		#endregion // Ishatchincluded

		#region ========== gethold ==========

		/// <summary>
		/// Get a <c>long</c> that is a 'soldemex pointer' which identifies the cargo space. 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static long Gethold(string name)
		{
			var gcs = GetGrainCargoSpace(name);
			// Unreachable in practice: GetGrainCargoSpace throws rather than return null, so a
			// missing hold raises an exception instead of returning 0.
			if (gcs == null) return 0;
			return gcs.SoldemexPointer;
		}

		#endregion // gethold

		#region ========== removecargospace ==========

		/// <summary>
		/// <c>removecargospace</c> removes the cargo space <i>hold</i>.
		/// </summary>
		/// <param name="hold"></param>
		/// <exception cref="ArgumentException">if hold is not found</exception>
		/// <exception cref="ArgumentNullException">if required arguments are null</exception>
		internal static void Removecargospace(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.Delete();
		}

		#endregion // removecargospace

		#region ========== savecargospace ==========

		/// <summary>
		/// <c>savecargospace</c> saves the cargo space <i>hold</i> with all its data in 
		/// memory to be used by other functions. If the cargo space <i>hold</i> already 
		/// exists, the old one is replaced.
		/// </summary>
		/// <param name="hold"></param>
		/// <exception cref="ArgumentException">if hold is not found</exception>
		/// <exception cref="ArgumentNullException">if required arguments are null</exception>
		internal static void Savecargospace(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			var soldemexPtr = gcs.SoldemexPointer;
			// Writes the current in-memory state by its pointer, replacing any earlier saved copy.
			DB.Write(soldemexPtr);
		}

		#endregion // savecargospace

		#region ========== setdeck ==========

		/// <summary>
		/// The surface coordinate should extend beyond the outside of the hold in all directions 
		/// so that edges of the deck are found correctly.			
		/// </summary>
		/// <param name="hold">Name of the cargo space</param>
		/// <param name="index">An integer that represents the position of the deck in a sorted list 
		/// according its height. The lowest deck starts at <code>index=-1</code> and the first 
		/// deck would get <code>index=0</code>, and if deck 1 has a height that is higher than 
		/// deck 0 or deck 2, it will get <code>index=2</code> </param>
		/// <param name="surface">Name of a surface</param>
		/// <exception cref="ArgumentException">if hold does not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Setdeck(string hold, int index, string surface)
		{
			var gcs = GetGrainCargoSpace(hold);
			var gm = GeometryManager;
			var surfaceObj = gm.GetSurface(surface);
			if (surfaceObj == null)
				throw new SystemException("Undefined object " + surface);
			gcs.AddDeck(index, surfaceObj);
		}

		/// <summary>
		/// <c>setdeck</c> defines the deck for the cargo space named hold. Before using the 
		/// function a grain object name needs to be created with the creategrainobject function.
		/// </summary>
		/// <param name="hold">Name of the cargo space</param>
		/// <param name="index">An integer that represents the position of the deck in a sorted 
		/// list according its height. The lowest deck starts at Z=<i>height</i> and the first 
		/// deck would get <code>index=0</code>, and if deck 1 has the lowest height, it will get 
		/// <code>index=0</code></param>
		/// <param name="height">A floating value that says the height of the deck from the 
		/// baseline as default. If there are more than one deck, index=deck number.</param>
		/// <exception cref="ArgumentException">If hold does not exist or height is negative</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Setdeck(string hold, int index, double height)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.AddDeck(index, Plane.GetZNormalInstance(height));
		}
		#endregion

		#region ========== getdeckheight ==========

		/// <summary>
		/// This function returns the height of a previously defined deck for a relevant hold. 
		/// If more than one deck is defined, you can get the height of the relevant deck by 
		/// using deckIndex. The information about the deck index is in <a style="text-decoration:none" href="#setdeck_1_quick_10_ABD">setdeck</a> section.
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="deckIndex">index of deck</param>
		/// <returns>The height of the deck identified by the deck index</returns>
		/// <exception cref="ArgumentException">if hold does not exist or index is not valid</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static double Getdeckheight(string hold, int deckIndex)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			return deck.Height;
		}

		#endregion

		#region ========== removedeck ==========

		/// <summary>
		/// <c>removedeck</c> removes deck, which code name is considered as the value of <i>index</i>,  
		/// from a previously defined hold, which code name is considered as the value of <i>hold</i> 
		/// This is only possible if neither girders nor hatches are defined to the deck.
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="index">An integer that represents the position of the deck in a sorted list according its height. 
		/// The lowest deck starts at <code>index=-1</code> and the first deck would get <code>index=0</code>, 
		/// and if deck 1 has a height that is higher than deck 0 or deck 2, it will get <code>index=2</code></param>
		/// <exception cref="ArgumentException">if hold does not exist or has no relevant deck index</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Removedeck(string hold, int index)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.RemoveDeck(index);
		}
		#endregion // Removedeck

		#region ========== getnumberofdecks ==========

		/// <summary> 
		/// An integer which gives number of decks in the grain cargo space identified by the value <i>hold</i>. 
		/// </summary>
		/// <param name="hold">Code name of an existing grain cargo space</param>
		/// <returns>number of decks</returns>
		/// <exception cref="ArgumentException">if cargo space is not found</exception>
		/// <exception cref="ArgumentNullException">if cargo space is not found</exception>
		internal static int Getnumberofdecks(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.Decks.Count;
		}
		#endregion // getnumberofdecks

		#region ========== addhatch ==========

		/// <summary>
		/// Adds a hatch for a given cargo space, deck and dimensions (x,y,z).
		/// </summary>
		/// <param name="hold">Name of the cargo space</param>
		/// <param name="deckIndex">index of the deck</param>
		/// <param name="dimensions">REF_NR to a record containing 6 doubles.</param>
		/// <param name="measuredfrom">either a surface or zero if the x,y,z-record contains 6 number (where zlimits are real (>=0.0) numbers</param>
		/// <returns>the index of the added hatch, or -1 if it couldnæt be added</returns>
		/// <exception cref="ArgumentException">if hold or deck level does not exist, or hatch could not be added</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static int Addhatch(string hold, int deckIndex, long dimensions, int measuredfrom)
		{
			NGrainCargoSpace gcs = GetGrainCargoSpace(hold); 
			if (gcs == null)
				throw new SystemException("Grain cargo space " + hold + " not found");
			var decks = gcs.Decks;
			// An index past the last deck returns -1 instead of throwing. A negative index is not
			// caught here and fails in the indexer.
			if (decks.Count < (deckIndex + 1))
				return -1;
            
			NDeck deckObj = (NDeck) decks[deckIndex];
			// The record is expected to hold six doubles. Fewer values make the index reads below
			// throw.
			NDoubleRecord record = (NDoubleRecord) NRecord.Create(dimensions);
			double[] data = record.Values;
			NHatch hatch;

            // From baseline, all six values form a box. Otherwise only x min/max (0,1), y min/max
            // (2,3) and data[5] as the height are used; data[4] is ignored.
            if (measuredfrom == MEASURED_FROM_BASELINE)
			{
				Box box = new Box(data[0], data[1], data[2], data[3], data[4], data[5]);
				hatch = (NHatch) deckObj.AddHatch(box);
			}
			else
			{
				var xlim = new Limits(data[0], data[1]);
				var ylim = new Limits(data[2], data[3]);
				var height = data[5];
				hatch = (NHatch) deckObj.AddHatch(xlim, ylim, height);
			}
			return hatch.HatchIndex;
		}

		/// <summary>
		/// Adds hatch with coordinates that are measured from the top of the deck given as a surface
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="deckNumber">number of deck</param>
		/// <param name="hatchgeom">Name of surface</param>
		/// <exception cref="ArgumentException">if hold or deck doesnæt exists or if it could not be added</exception>
		internal static void Addhatch(string hold, int deckNumber, string hatchgeom)
		{
			IGrainCargoSpace gcs = GetGrainCargoSpace(hold); 
			var gm = GeometryManager;
			var deck = gcs.Decks[deckNumber];
			var hatchObj = gm.GetObject(hatchgeom);
			deck.AddHatch(hatchObj);
		}
		#endregion // addhatch

		#region ========== getnumberofhatches ==========

		/// <summary>
		/// Get the number of hatches for the <i>hold</i> identified by <i>deckIndex</i>.
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="deckIndex">Index of the deck. First deck has index 0</param>
		/// <returns>The number of hatches for the given deck</returns>
		/// <exception cref="ArgumentException">if hold or deck does not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		/// <see cref="NativeFunction.REF_NROFHATCHES">REF_NROFHATCHES</see>
		internal static int Getnumberofhatches(string hold, int deckIndex)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			return deck.Hatches.Count;
		}

		#endregion // getnumberofhatches

		#region ========== removehatch ==========

		/// <summary>
		/// Removed a hatch specified by <i>hold</i>, <i>deckNumber</i> and <i>hatchnumber</i>. 
		/// </summary>
		/// <param name="hold">The name of the grain cargo space for which the hatch should be removed</param>
		/// <param name="deckNumber">The index of the deck</param>
		/// <param name="hatchnumber">The index of the hatch</param>
		/// <exception cref="ArgumentException">If cargo space does not exist</exception>
		/// <exception cref="ArgumentNullException">If cargo space is not found or hold is null</exception>
		internal static void Removehatch(string hold, int deckNumber, int hatchnumber)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckNumber];
			deck.RemoveHatch(deck.Hatches[hatchnumber]);
		}
		#endregion // removehatch

		#region ========== sethatchgirderheights ==========

		/// <summary>
		/// Sets the height of all four hatch girders
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="deckIndex">deck number</param>
		/// <param name="hatchNumber">hatch number</param>
		/// <param name="hba">height of aft beam</param>
		/// <param name="hbf">height of forward beam</param>
		/// <param name="hgl">height of left girder</param>
		/// <param name="hgr">height of right girder</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <exception cref="ArgumentException">if hold or deck does not exist</exception>
		internal static void Sethatchgirderheights(string hold, int deckIndex, int hatchNumber, double hba, double hbf, double hgl, double hgr, int measuredFrom)
		{ 
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			var hatch = deck.Hatches[hatchNumber];
			var aftBeam = hatch.AftBeam;
			var fwdBeam = hatch.ForwardBeam;
			var lg = hatch.LeftGirder;
			var rg = hatch.RightGirder;

			// Any value other than MEASURED_FROM_BASELINE, including an invalid one, is stored as
			// measured from deck.
			if (measuredFrom == MEASURED_FROM_BASELINE)
			{
				aftBeam.Height = new HeightMeasure(hba, MeasuredFrom.BASELINE);
				fwdBeam.Height = new HeightMeasure(hbf, MeasuredFrom.BASELINE);
				lg.Height = new HeightMeasure(hgl, MeasuredFrom.BASELINE);
				rg.Height = new HeightMeasure(hgr, MeasuredFrom.BASELINE);
			}
				// assume that the measured from is MEASURED_FROM_DECK
			else
			{
				aftBeam.Height = new HeightMeasure(hba, MeasuredFrom.DECK);
				fwdBeam.Height = new HeightMeasure(hbf, MeasuredFrom.DECK);
				lg.Height = new HeightMeasure(hgl, MeasuredFrom.DECK);
				rg.Height = new HeightMeasure(hgr, MeasuredFrom.DECK);
			}
		}
		#endregion // Sethatchgirderheights 

		#region ========== sethatchgirderleft ==========

		/// <summary>
		/// sets left hatch girder height for cargo space <i>hold</i>, deck <i>deckIndex</i>, hatch <i>hatchNumber</i>. <i>value</i> is given in metres 
		/// MEASURED_FROM_DECK 0 or MEASURED_FROM_BASELINE 1
		/// </summary>
		/// <param name="hold">The name of the cargo space</param>
		/// <param name="deckIndex">The index of the deck</param>
		/// <param name="hatchNumber">The index of the hatch</param>
		/// <param name="value_ren">The height in meters</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <exception cref="Exception">If one or more arguments are invalid</exception>
		internal static void Sethatchgirderleft(string hold, int deckIndex, int hatchNumber, double value_ren, int measuredFrom)
		{
			Sethatchgirderheight(hold, deckIndex, hatchNumber, value_ren, measuredFrom, GCS.HATCH_GIRDER_LEFT);
		}
		#endregion // Sethatchgirderleft

		#region ========== sethatchgirderright ==========

		/// <summary>
		/// Sets the height of the right hatch girder
		/// </summary>
		/// <param name="hold">The name of the grain cargo space</param>
		/// <param name="deckIndex">The index of the deck</param>
		/// <param name="hatchNumber">The index of the hatch</param>
		/// <param name="value_ren">The height in meters</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <exception cref="Exception">If one or more arguments are invalid</exception>
		internal static void Sethatchgirderright(string hold, int deckIndex, int hatchNumber, double value_ren, int measuredFrom)
		{
			Sethatchgirderheight(hold, deckIndex, hatchNumber, value_ren, measuredFrom, GCS.HATCH_GIRDER_RIGHT);
		}
		#endregion // Sethatchgirderright

		#region ========== sethatchbeamaft ==========

		/// <summary>
		/// sets aft hatch beam height for cargo space <i>hold</i>, deck <i>deckIndex</i>, hatch <i>hatchNumber</i>. <i>value</i> is given in metres
		/// MEASURED_FROM_DECK 0 or MEASURED_FROM_BASELINE 1
		/// </summary>
		/// <param name="hold">The name of the cargo space</param>
		/// <param name="deckIndex">The index of the deck</param>
		/// <param name="hatchNumber">The index of the hatch</param>
		/// <param name="value_ren">The height in metres</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <exception cref="Exception">If one or more arguments are invalid</exception>
		internal static void Sethatchbeamaft(string hold, int deckIndex, int hatchNumber, double value_ren, int measuredFrom)
		{
			Sethatchgirderheight(hold, deckIndex, hatchNumber, value_ren, measuredFrom, GCS.HATCH_BEAM_AFT);
		}
		#endregion // Sethatchbeamaft

		#region ========== sethatchbeamfwd ==========

		/// <summary>
		/// sets forward hatch beam height for cargo space <i>hold</i>, deck, 
		/// <i>deckIndex</i>, hatch <i>hatchNumber</i>. <i>value</i> is given in metres
		/// MEASURED_FROM_DECK 0 or MEASURED_FROM_BASELINE 1
		/// </summary>
		/// <param name="hold">The name of the grain cargo space</param>
		/// <param name="deckIndex">The index of the deck</param>
		/// <param name="hatchNumber">The index of the hatch</param>
		/// <param name="value_ren">The height in metres</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <exception cref="Exception">If one or more arguments are invalid</exception>
		internal static void Sethatchbeamfwd(string hold, int deckIndex, int hatchNumber, double value_ren, int measuredFrom)
		{
			Sethatchgirderheight(hold, deckIndex, hatchNumber, value_ren, measuredFrom, GCS.HATCH_BEAM_FORWARD);
		}

		#endregion // Sethatchbeamfwd

		#region ========== sethatchgirderheight ==========

		/// <summary>
		/// Sets a hatch girder height for cargo space <i>hold</i>, deck number <i>deckIndex</i>, 
		/// hatch index <i>hatchIndex</i>. <i>girder</i> should have one of the values of
		/// HATCH_BEAM_AFT, HATCH_BEAM_FORWARD, HATCH_GIRDER_RIGHT, HATCH_GIRDER_LEFT.
		/// <i>height</i> is given in metres. Either measured from deck (0) or from 
		/// baseline (1).
		/// </summary>
		/// <param name="hold">The name of the grain cargo space</param>
		/// <param name="deckIndex">The index of the deck</param>
		/// <param name="hatchNumber">the number of the hatch</param>
		/// <param name="value_ren">The height in metres</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <param name="girder">One of the hatch girder constants of this class</param>
		/// <exception cref="ArgumentException">if cargo space has no deck or hatch. Argument error if girder is not valid</exception>
		private static void Sethatchgirderheight(string hold, int deckIndex, int hatchNumber, double value_ren, int measuredFrom, int girder)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			var hatch = deck.Hatches[hatchNumber];
			IHatchEndBeam beam;
			IHatchSideGirder side;
			HeightMeasure hm;

			// Any value other than MEASURED_FROM_DECK is treated as baseline, unlike GetMeasure,
			// which rejects unknown values.
			if (measuredFrom == MEASURED_FROM_DECK)
			{
				hm = new HeightMeasure(value_ren, MeasuredFrom.DECK);
			}
			else
			{
				hm = new HeightMeasure(value_ren, MeasuredFrom.BASELINE);
			}

			switch (girder)
			{
				case HATCH_BEAM_AFT:
					beam = hatch.AftBeam;
					beam.Height = hm;
					break;
				case HATCH_BEAM_FORWARD:
					beam = hatch.ForwardBeam;
					beam.Height = hm;
					break;
				case HATCH_GIRDER_LEFT:
					side = hatch.LeftGirder;
					side.Height = hm;
					break;
				case HATCH_GIRDER_RIGHT:
					side = hatch.RightGirder;
					side.Height = hm;
					break;
				default:
					// Reachable only through a wrong constant passed by the public wrappers, since
					// this method is private.
					throw new ArgumentException("internal error");
			}
		}
		#endregion // Sethatchgirderheight

        #region ========== gethatchbeamaftheight ==========

        /// <summary>
        /// Gets the height of the aft beam from baseline.
        /// </summary>
        /// <param name="hold">name of grain cargo space</param>
        /// <param name="deckIndex">index of deck</param>
        /// <param name="hatchNumber">index of hatch</param>
        /// <returns>Height of aft hatch end beam in metres</returns>
        /// <exception cref="ArgumentException">indexes are not valid or the hatch has no aft beam.</exception>
        internal static double Gethatchbeamaftheight(string hold, int deckIndex, int hatchNumber)
        {
            return GetHatchGirderHeight(hold, deckIndex, hatchNumber, GCS.HATCH_BEAM_AFT);
        }

        #endregion // Gethatchbeamaftheight

        #region ========== gethatchbeamfwdheight ==========

        /// <summary>
        /// Gets the height of the fwd beam in metres from baseline
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Index of deck</param>
        /// <param name="hatchNumber">index of hatch</param>
        /// <returns>Height of fwd hatch beam in metres</returns>
        /// <exception cref="ArgumentException">indexes are not valid or the hatch has no fwd beam.</exception>
        internal static double Gethatchbeamfwdheight(string hold, int deckIndex, int hatchNumber)
        {
            return GetHatchGirderHeight(hold, deckIndex, hatchNumber, GCS.HATCH_BEAM_FORWARD);
        }

        #endregion // Gethatchbeamfwdheight

        #region ========== gethatchgirderleftheight ==========

        /// <summary>
        /// Gets the left hatch girder height in metres from baseline
        /// </summary>
        /// <param name="hold">name of grain cargo space</param>
        /// <param name="deckIndex">index of deck</param>
        /// <param name="hatchNumber">index of hatch</param>
        /// <returns>Height of left hatch girder in metres</returns>
        /// <exception cref="ArgumentException">indexes are not valid or the hatch has no left girder.</exception>
        internal static double Gethatchgirderleftheight(string hold, int deckIndex, int hatchNumber)
        {
            return GetHatchGirderHeight(hold, deckIndex, hatchNumber, GCS.HATCH_GIRDER_LEFT);
        }

        #endregion // Gethatchgirderleftheight

        #region ========== gethatchgirderrightheight ==========

        /// <summary>
        /// Gets the height of the right hatch girder in metres from baseline
        /// </summary>
        /// <param name="hold">name of grain cargo space</param>
        /// <param name="deckIndex">index of deck</param>
        /// <param name="hatchNumber">Index of hatch</param>
        /// <returns>Height of right hatch girder in metres</returns>
        /// <exception cref="ArgumentException">indexes are not valid or the hatch has no right girder.</exception>
        internal static double Gethatchgirderrightheight(string hold, int deckIndex, int hatchNumber)
        {
            return GetHatchGirderHeight(hold, deckIndex, hatchNumber, GCS.HATCH_GIRDER_RIGHT);
        }

        #endregion // Gethatchgirderrightheight

        #region ========== GetHatchGirderHeight ==========

        /// <summary>
        /// Gets one of the deck girders determined by the grain cargo space <i>hold</i>,
        /// <i>deckIndex</i> and <i>hatchNumber</i>. <i>Girder</i> describes which
        /// deck girder is taken. It is one of the hatch girder constants of this class.
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Number of deck</param>
        /// <param name="hatchNumber">Number of hatch</param>
        /// <param name="girder">One of the hatch girder constants of this class</param>
        /// <returns>Height of deck girder in metres</returns>
        /// <exception cref="ArgumentException">indexes are not valid or girder param is wrong</exception>
        private static double GetHatchGirderHeight(string hold, int deckIndex, int hatchNumber, int girder)
        {
            var gcs = GetGrainCargoSpace(hold);
            var deck = gcs.Decks[deckIndex];
            var hatch = deck.Hatches[hatchNumber];
            IHatchEndBeam beam;
            IHatchSideGirder side;

            switch (girder)
            {
                case HATCH_BEAM_AFT:
                    beam = hatch.AftBeam;
                    return GetBeamHeight(beam);
                case HATCH_BEAM_FORWARD:
                    beam = hatch.ForwardBeam;
                    return GetBeamHeight(beam);
                case HATCH_GIRDER_LEFT:
                    side = hatch.LeftGirder;
                    return GetGirderHeight(side);
                case HATCH_GIRDER_RIGHT:
                    side = hatch.RightGirder;
                    return GetGirderHeight(side);
                default:
                    throw new ArgumentException("internal error"); //$NON-NLS-1$
            }
        }
        #endregion

        #region ========== GetGirderHeight ==========

        /// <summary>
        /// Gets the height of the measure from the baseline
        /// </summary>
        /// <param name="girder">the girder which is to be measured</param>
        /// <returns>The height of the girder</returns>
        private static double GetGirderHeight(IHatchSideGirder girder)
        {
            var hm = girder.Height;
            var value = hm.Value;
            // A deck-measured value is returned as it is; a baseline-measured value comes back
            // negated, so 2.5 m from baseline is returned as -2.5. The sign tells callers which
            // reference was stored.
            return hm.MeasuredFrom == MeasuredFrom.DECK ? value : -value;
        }
        #endregion // GetGirderHeight

        #region ========== GetBeamHeight ==========

        /// <summary>
        /// Gets the height of the beam from the baseline
        /// </summary>
        /// <param name="beam">the beam that is to be measured</param>
        /// <returns>The height of the beam from the baseline</returns>
        private static double GetBeamHeight(IHatchEndBeam beam)
        {
            var hm = beam.Height;
            var value = hm.Value;
            // Same sign convention as GetGirderHeight: positive means from deck, negative means
            // from baseline.
            return hm.MeasuredFrom == MeasuredFrom.DECK ? value : -value;
        }
        #endregion // GetBeamHeight

        #region ========== setfeedingholes ==========

        /// <summary>
        /// Sets the name for the grain feeding hole files for all four sides.
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Number of the deck</param>
        /// <param name="hatchIndex">Number of the hatch</param>
        /// <param name="aft">Name of grain feeding holes file for aft side</param>
        /// <param name="fwd">Name of grain feeding holes file for forward side</param>
        /// <param name="left">Name of grain feeding holes file for left side</param>
        /// <param name="right">Name of grain feeding holes file for right side</param>
        /// <exception cref="ArgumentException">if cargospace is not found</exception>
        internal static void Setfeedingholes(string hold, int deckIndex, int hatchIndex, string aft, string fwd, string left, string right)
        {
            var gcs = GetGrainCargoSpace(hold);
            var desc = new NDescription(gcs.SoldemexPointer);

            // Record number encodes deck and hatch: deck 1, hatch 2 gives 13000 + 100 + 2 + 1 =
            // 13103. Hatch indexes of 99 or more collide with the next deck's range.
            var refNr = 13000 + 100 * deckIndex + hatchIndex + 1;

            var record = (NStringRecord) desc.GetRecordByNumber(refNr);

            // Either all four sides "-" or all four empty means clear; the record is deleted if
            // present and a missing record is left alone. A null side throws here on Equals before
            // any check for emptiness.
            if (aft.Equals("-") && fwd.Equals("-") && left.Equals("-") && right.Equals("-") ||
                StringUtils.IsEmpty(aft) && StringUtils.IsEmpty(fwd) && StringUtils.IsEmpty(left) && StringUtils.IsEmpty(right))
            {
                // we are removing things
                if (record != null)
                    desc.DeleteRecord(record);
            }
            else
            {
                if (record == null)
                    record = desc.CreateStringRecord(refNr, 4, NRecordPosition.First);

                // An existing record may hold a different number of entries; it is resized to four
                // so that positions 1 to 4 can always be set.
                if (record.Size != 4) // ensure we have 4 entries
                    record.Size = 4;

                // Entries are set 1-based in the order aft, forward, left, right.
                record.Set(1, aft);
                record.Set(2, fwd);
                record.Set(3, left);
                record.Set(4, right);
            }
        }

        /// <summary>
        /// Sets the name for the grain feeding hole files for the side defined by side.
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Number of the deck</param>
        /// <param name="hatchIndex">Number of the hatch</param>
        /// <param name="side">One of HATCH_BEAM_AFT, HATCH_BEAM_FORWARD, HATCH_GIRDER_RIGHT, HATCH_GIRDER_LEFT</param>
        /// <param name="table">Name of grain feeding holes table</param>
        internal static void Setfeedingholes(string hold, int deckIndex, int hatchIndex, int side, string table)
        {
            var gcs = GetGrainCargoSpace(hold);
            var desc = new NDescription(gcs.SoldemexPointer);

            var refNr = 13000 + 100 * deckIndex + hatchIndex + 1;

            // Unlike the four-name overload, this never deletes the record; "-" or an empty name
            // is stored as given.
            var record = (NStringRecord) desc.GetRecordByNumber(refNr);
            if (record == null)
                record = desc.CreateStringRecord(refNr, 4, NRecordPosition.First);

            if (record.Size != 4)
                record.Size = 4;

            // The entries are aft, forward, left, right, as in the four-name overload.
            record.Set(new[] { 0, 3, 4, 1, 2 }[side], table);
        }

        /// <summary>
        /// Sets the name for the grain feeding hole files for the avaialable two first ends, the other sides
        /// will become empty (set to "-")
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Number of the deck</param>
        /// <param name="hatchIndex">Number of the hatch</param>
        /// <param name="aft">Name of grain feeding holes file for aft side</param>
        /// <param name="fwd">Name of grain feeding holes file for forward side</param>
        internal static void Setfeedingholes(string hold, int deckIndex, int hatchIndex, string aft, string fwd)
        {
            // The left and right sides are written as "-". If aft and fwd are also "-", the
            // four-name overload deletes the whole record.
            Setfeedingholes(hold, deckIndex, hatchIndex, aft, fwd, "-", "-");
        }
        #endregion // Setfeedingholes

        #region ========== addgirder ==========

        /// <summary>
        /// <c>addgirder</c> adds a deck girder at the given y coordinate with the height and x limits. 
        /// It can have one or more gaps.
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckNumber">index of the deck</param>
        /// <param name="yCoordinate">[MIN, MAX]</param>
        /// <param name="height">height of the deck girder</param>
        /// <param name="xLimits">Two limits for the x-direction [xMin, xMax, xMin, xMax,.....] Should appear pairwise.</param>
        /// <exception cref="ArgumentException">if hold or deck do not exist, or that xlimits has an incorrect number of values</exception>
        /// <exception cref="ArgumentNullException">if hold is null</exception>
        internal static void Addgirder(string hold, int deckNumber, double yCoordinate, double height, params double[] xLimits)
		{
			// Limits come in (min, max) pairs; an odd count is rejected before the hold is looked
			// up. An empty array passes and gives a girder with no x-ranges.
			if (xLimits.Length % 2 > 0)
				throw new ArgumentException("The number of x-limits should be even");
			IGrainCargoSpace gcs = GetGrainCargoSpace(hold); 			
			var deck = gcs.Decks[deckNumber];
			C5.IList<Limits> limits = new C5.ArrayList<Limits>();

			// Values [1, 5, 8, 12] give the two ranges (1,5) and (8,12).
			for (var i = 0; i < xLimits.Length; i += 2)
			{
				limits.Add(new Limits(xLimits[i], xLimits[i+1]));
			}
			deck.AddGirder(yCoordinate, height, limits.ToArray());
		}
		#endregion // addgirder

		#region ========== removegirder ==========

		/// <summary>
		/// <c>removegirder</c> removes the deck girder from the deck; for the cargo 
		/// space hold and girder on the deck with <i>deckNumber</i> and <i>index</i>.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="deckNumber">Index of the deck</param>
		/// <param name="girderIndex">Index of the deck girder</param>
		/// <exception cref="ArgumentException">if hold, deckNumber or girderIndex do not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Removegirder(string hold, int deckNumber, int girderIndex)
		{
			var gcs = GetGrainCargoSpace(hold);
			var decks = gcs.Decks;
			var deck = decks[deckNumber];
            // The lookup is done first so that a bad index fails before RemoveGirder is called.
            var girder = deck.Girders[girderIndex]; // Test existence, might throw ArgumentException
            deck.RemoveGirder(girder);
		}
		#endregion // removegirder

		#region ========== setdivision ==========

		/// <summary>
		/// Sets the loading information at the cargospace for one or more conditions. 
		/// It adds a division line at a given y coordinate, on a given deck with xlimits
		/// and zlimits. 
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="y">y-coordinate</param>
		/// <param name="zmin">min height</param>
		/// <param name="zmax">max height</param>
		/// <param name="xmin">min on x-axis</param>
		/// <param name="xmax">max on x-axis</param>
		/// <param name="conditional">0=false, 1=true</param>
		/// <exception cref="ArgumentException">if cargo space does not extist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Adddivision(string hold, double y, double zmin, double zmax, double xmin, double xmax, int conditional)
		{
			var gcs = GetGrainCargoSpace(hold);
			// Only 1 makes the division conditional.
			gcs.AddDivision(y, new Limits(xmin, xmax), new Limits(zmin, zmax), conditional == 1);
		}

		/// <summary>
		/// Sets the loading information at the cargospace for one or more conditions. 
		/// It adds a division line at a given y coordinate, on a given deck with 
		/// zlimits. 
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="y">y-coordinate</param>
		/// <param name="zmin">min height</param>
		/// <param name="zmax">max height</param>
		/// <param name="conditional">0=false, 1=true</param>
		/// <exception cref="ArgumentException">if cargo space does not extist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Adddivision(string hold, double y, double zmin, double zmax, int conditional)
		{
			var gcs = GetGrainCargoSpace(hold);
			// A null x-limit means the division has no x restriction.
			gcs.AddDivision(y, null, new Limits(zmin, zmax), conditional == 1);
		}

		#endregion // setdivision

		#region ========== hasdivision ==========

		/// <summary>
		/// Test if the cargospace contains a division plane
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <returns>1 if the division is set, 0 otherwise</returns>
		/// <exception cref="ArgumentException">if cargo space does not extist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static int Hasdivision(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.Division == null ? 0 : 1;
		}
		#endregion // hasdivision

		#region ========== removedivision ==========

		/// <summary>
		/// removedivision removes the division line from the cargospace.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <exception cref="ArgumentException">if cargo space does not extist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Removedivision(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.RemoveDivision();
		}
		#endregion // removedivision

		#region ========== setcalculationdepths ==========

		/// <summary>
		/// setcalculationdepths sets one or more calculation depths in centimetres for one cargo space.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="values">This is the link to Soldemex record where the set centimetres are stored.
		/// All the values are given in centimetres by using this function. Below deckindices is defined
		/// in code by counting the number of height measures. The default definition of height is
		/// measured from the baseline of the ship, but it can also be measured from the bottom of the
		/// hold or from the deck or from the tanktop. When count = (endIndex - firstindex)/2 +1 the
		/// deckindices are defined as
		///		for i=0 to count-1, deckindices[i]=firstindex + 2i
		///		for the rest deckindices[i] = firstindex + [i-count+1]/2
		///		e.g. for 21 measures firstindex=true=1, count = (21-1)/2+1=11,
		///		1,3,5,7,9,11,13,14,16,18,20
		///</param>
		///<param name="definedAs">
		///		Defined as the distance from the cargo space container, 
		///		0=baseline, 1=holdbottom or 2=ullage.
		///</param>
		/// <exception cref="Exception">If hold or record does not exist, or if depths could not be set</exception>
		internal static void Setcalculationdepths(string hold, long values, int definedAs)
		{
			// values is a record pointer; its doubles are passed on unchanged, in centimetres.
			var record = (NDoubleRecord)NRecord.Create(values);
			var heights = record.Values;
			var gcs = GetGrainCargoSpace(hold);
			LoadHeightDefinition def;

			// Maps 0, 1 and 2 to the baseline, hold-bottom and ullage definitions. The heights are
			// read from the record before this check, so a bad record fails first.
			switch (definedAs)
			{
				case 0:
					def = LoadHeightDefinition.HEIGHT_FROM_BASELINE;
					break;
				case 1:
					def = LoadHeightDefinition.HEIGHT_FROM_HOLD_BOTTOM;
					break;
				case 2:
					def = LoadHeightDefinition.ULLAGE;
					break;
				default:
					throw new ArgumentException("The third parameter should be between 0 and 2");
			}
			gcs.SetCalculationDepths(heights, def);
		}

		#endregion // setcalculationdepths

		#region ========== setreferenceheightforullage ==========

		/// <summary>
		/// Sets the reference height for ullage, used when calculating the ullage depth.
		/// </summary>
		/// <param name="hold">name of the grain cargo space</param>
		/// <param name="zCoordinate">height</param>
		/// <exception cref="Exception">If hold does not exist</exception>
		internal static void Setreferenceheightforullage(string hold, double zCoordinate)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.ReferenceHeightForUllage = zCoordinate;
		}

		#endregion // setreferenceheightforullage

		#region ========== getreferenceheightforullage ==========

		internal static double Getreferenceheightforullage(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.ReferenceHeightForUllage;
		}

		#endregion // getreferenceheightforullage

		#region ========== getreferenceheightforholdbottom ==========

		internal static double Getreferenceheightforholdbottom(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.ReferenceHeightForHoldBottom;
		}

		#endregion // getreferenceheightforholdbottom

		#region ========== setreferenceheightforholdbottom ==========

		/// <summary>
		/// Sets the reference height for hold bottom, used when calculating the ullage depth.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="zCoordinate">Height</param>
		/// <exception cref="Exception">If hold does not exist</exception>
		internal static void Setreferenceheightforholdbottom(string hold, double zCoordinate)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.ReferenceHeightForHoldBottom = zCoordinate;
		}

		#endregion // setreferenceheightforholdbottom

		#region ========== Setreferenceplanes ==========

		/// <summary>
		/// Hold object has 3 default values for aft, fwd and aft/fwd reference 
		/// planes. Assume that the hold object has been saved to the memory after 
		/// being created by "createhold" function. This function sets new values 
		/// to these hold objects values i.e. changes the value of the hold object. 
		/// </summary>
		/// <param name="hold"></param>
		/// <param name="aftX">Position of the aft reference plane, if it should not be updated, specify -99999.0d</param>
		/// <param name="fwdX">Position of the fwd reference plane, if it should not be updated, specify -99999.0d</param>
		/// <exception cref="Exception">If cargospace does not exist</exception>
		internal static void Setreferenceplanes(string hold, double aftX, double fwdX)
		{
			var gcs = GetGrainCargoSpace(hold);
			// Any value below -99990 counts as "leave unchanged" and is passed on as a null plane,
			// so the documented -99999.0 and nearby sentinels all work.
			var aftPlane = aftX < -99990.0 ? null : Plane.GetXNormalInstance(aftX);
			var fwdPlane = fwdX < -99990.0 ? null : Plane.GetXNormalInstance(fwdX);

			gcs.SetReferencePlanes(aftPlane, fwdPlane);
		}

		/// <summary>
		/// Removes all reference planes from the cargo space.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <exception cref="Exception">if hold does not exist</exception>
		internal static void Removereferenceplanes(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.RemoveReferencePlanes();
		}

		#endregion // setreferenceplanes

		#region ========== getnumberofgirders ==========

		/// <summary>
		/// Gets the number of girders for a grain cargo space at a given deck.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="deckIndex">Index of the deck</param>
		/// <returns>The number of girders for the specified grain cargo space on the specified deck</returns>
		/// <exception cref="ArgumentException">if hold does not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		/// <see cref="NativeFunction.REF_NROFDECKGIRDERS">REF_NROFDECKGIRDERS</see>
		internal static int Getnumberofgirders(string hold, int deckIndex)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			return deck.Girders.Count;
		}
		#endregion // getnumberofgirders

        #region ========== getgirder ==========

        /// <summary>
		/// Gets the information for the girder. The argumentc <i>refNr</i> is a 'soldemex pointer' to a record where a record
		/// is placed with the following data in strict order:
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="deckIndex">Number of deck</param>
		/// <param name="girderIndex">Index of girder</param>
		/// <param name="refNr">'soldemex pointer' to a record where a record will be created that will hold all results</param>
		/// <exception cref="ArgumentException">If grain space, cargospace or record cannot be found</exception>
		internal static void Getgirder(string hold, int deckIndex, int girderIndex, long refNr)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			var girder = deck.Girders[girderIndex];
		    PopulateGirderRecord(girder, refNr);
		}

        /// <summary>
        /// Internal function used by Getgirder and Gethatchcovergirder to fill a given
        /// record with girder information.
        /// </summary>
        /// <param name="girder">User-specified girder</param>
        /// <param name="refNr">'soldemex pointer' to a record where a record will be created that will hold all results</param>
        private static void PopulateGirderRecord(IGirder girder, long refNr)
        {
			// The record is cleared and then refilled: y, height value, two 0.0 placeholders, then
			// a min/max pair for each x-range. Two ranges give 4 + 4 = 8 values. The height is
			// written without its measured-from reference.
			var record = (NDoubleRecord) NRecord.Create(refNr);
			record.Clear();
            record.Add(girder.YCoordinate);
            record.Add(girder.Height.Value);
            record.Add(0.0); // Unused in Legacy mode
            record.Add(0.0); // Unused in Legacy mode
            foreach (var limits in girder.XLimits)
            {
                record.Add(limits.Min);
                record.Add(limits.Max);
            }
        }

		#endregion // getgirder

		#region ========== addhatchcovergirder ==========

        /// <summary>
        /// Adds a hatch cover girder to a specified hatch
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="hatchIndex">Index of hatch</param>
        /// <param name="yCoordinate">Y-coordinate of girder</param>
        /// <param name="height">Height of girder</param>
        /// <param name="xLimits">X-limits of sections for girder, MIN, MAX, MIN, MAX ... </param>
        /// <exception cref="Exception">if cargo space or hatch does not exist</exception>
        internal static void Addhatchcovergirder(string hold, int hatchIndex, double yCoordinate, double height, params double[] xLimits)
		{
			// Validation happens before lookup, so bad limits or a negative height fail even for a
			// missing hold.
			if (xLimits.Length % 2 > 0)
				throw new ArgumentException("The x-limits must be given as pairs of xmin, xmax.");
            if (height < 0)
                throw new ArgumentException("The height of the girder cannot be negative");
			var limits = new Limits[xLimits.Length / 2];
			for (var i = 0; i < xLimits.Length; i += 2)
			{
				// Pair i/2 takes elements i and i+1, so 4 values fill 2 Limits.
				limits[i / 2] = new Limits(xLimits[i], xLimits[i + 1]);
			}
			var gcs = GetGrainCargoSpace(hold);
			// Hatch cover girders, max load height and coaming height always use the first deck;
			// no deck index is accepted.
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			hatch.AddHatchCoverGirder(yCoordinate, height, false, limits);
		}

		#endregion

		#region ========== getnumberofgirdersinhatch ==========

		/// <summary>
		/// Gets the number of girders in a given hatch of a grain cargo space
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="hatchIndex">Index of hatch</param>
		/// <returns>number of hatch girders</returns>
		/// <exception cref="Exception">if cargo space or hatch do not exist</exception>
		internal static int Getnumberofgirdersinhatch(string hold, int hatchIndex)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			return hatch.HatchCoverGirders.Count;
		}
		#endregion // getnumberofgirdersinhatch

		#region ========== gethatchcovergirder ==========

		internal static void Gethatchcovergirder(string hold, int hatchIndex, int girderIndex, long refNr)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			var girder = hatch.HatchCoverGirders[girderIndex];
		    PopulateGirderRecord(girder, refNr);
		}

		#endregion // gethatchcovergirder

		#region ========== removehatchcovergirder ==========

		/// <summary>
		/// Removes a hatch cover girder for a specifed hatch
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="hatchIndex">Index of hatch</param>
		/// <param name="girderIndex">Index of girder</param>
		/// <exception cref="Exception">if girder, cargo space or hatch does not exist</exception>
		internal static void Removehatchcovergirder(string hold, int hatchIndex, int girderIndex)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			hatch.RemoveHatchCoverGirder(girderIndex);
		}
		#endregion // removehatchcovergirder

		#region ========== setmaxloadheight ==========

		/// <summary>
		/// Specifies the max load height for a given hatch at a specific cargospace. The height is measured
		/// from the deck, where the hatch is situated, but can also be measured from baseline. This is
		/// determined by the <i>measuredFrom</i> parameter.
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="hatchIndex">Index of the hatch</param>
		/// <param name="value_ren">height in metres</param>
		/// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
		/// <exception cref="Exception">if cargospace or hatch does not exist or if value is negative</exception>
		internal static void Setmaxloadheight(string hold, int hatchIndex, double value_ren, int measuredFrom)
		{
			// Zero is accepted; only negative heights are rejected, and they raise
			// NotSupportedException rather than ArgumentException.
			if (value_ren < 0)
				throw new System.NotSupportedException("the maximum loadheight must be positive");
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			hatch.MaxLoadHeight = GetMeasure(value_ren, measuredFrom);
		}

		/// <summary>
		/// Maps the integer convention (0 deck, 1 baseline) to a HeightMeasure. Any other value
		/// throws.
		/// </summary>
		private static HeightMeasure GetMeasure(double value_ren, int measuredFrom)
		{
			switch (measuredFrom)
			{
				case MEASURED_FROM_BASELINE:
					return new HeightMeasure(value_ren, MeasuredFrom.BASELINE);
				case MEASURED_FROM_DECK:
					return new HeightMeasure(value_ren, MeasuredFrom.DECK);
				default:
					throw new ArgumentException("measurements must be either from deck or from baseline");
			}
		}

        #endregion // setmaxloadheight

        #region ========== getmaxloadheight ==========

        /// <summary>
        /// Gets the max load height for a specified cargospace, hatch index and measured from index. If the
        /// stored height is not measured from the requested reference, this function will throw a
        /// <c>NotSupportedException</c> exception. The value is returned in metres.
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="hatchIndex">Index of hatch</param>
        /// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
        /// <returns>Max load height in metres</returns>
        internal static double Getmaxloadheight(string hold, int hatchIndex, int measuredFrom)
        {
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			var hm = hatch.MaxLoadHeight;
			// No conversion between deck and baseline is done. The stored reference must match the
			// request. An unknown measuredFrom matches neither condition and returns the raw
			// value.
			if ((measuredFrom == MEASURED_FROM_BASELINE && hm.MeasuredFrom == MeasuredFrom.DECK)
				|| (measuredFrom == MEASURED_FROM_DECK && hm.MeasuredFrom == MeasuredFrom.BASELINE))
			{
				throw new System.NotSupportedException("Conversion not implemented yet");
			}
			return hm.Value;
        }

        #endregion // getmaxloadheight

        #region ========== setcoamingheight ==========

        /// <summary>
        /// Specifies the coaming height for a given hatch index at a specific cargospace. The height
        /// is measured from the deck, where the hatch is situated, but can also be measured from
        /// baseline. This is determined by the <i>measuredFrom</i> parameter.
        /// </summary>
        /// <param name="hold">Name of the grain cargo space</param>
        /// <param name="hatchIndex">Index of the hatch</param>
        /// <param name="value_ren">height in metres</param>
        /// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
        /// <exception cref="Exception">if cargospace or hatch does not exist, if value is negative</exception>
        internal static void Setcoamingheight(string hold, int hatchIndex, double value_ren, int measuredFrom)
        {
            // Rejected before the lookup, so the argument error takes priority over a missing
            // hold.
            if (value_ren < 0)
                throw new ArgumentException("coaming height must be positive");

			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			hatch.CoamingHeight = GetMeasure(value_ren, measuredFrom);
        }
        #endregion // setcoamingheight

        #region ========== getcoamingheight ==========

        /// <summary>
        /// Gets the coaming height for a specified cargospace, hatch index and measured from index.
        /// If the stored height is not measured from the requested reference, this function will
        /// throw a <c>NotSupportedException</c> exception. The value is returned in metres.
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="hatchIndex">Index of hatch</param>
        /// <param name="measuredFrom">Either measured from deck (0) or from baseline (1)</param>
        /// <returns>Coaming height in metres</returns>
        internal static double Getcoamingheight(string hold, int hatchIndex, int measuredFrom)
        {
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[0];
			var hatch = deck.Hatches[hatchIndex];
			var hm = hatch.CoamingHeight;
			// Same rule as Getmaxloadheight: a mismatched reference throws, and an unknown code
			// returns the stored value unchanged.
			if (measuredFrom == MEASURED_FROM_BASELINE && hm.MeasuredFrom == MeasuredFrom.DECK
				|| measuredFrom == MEASURED_FROM_DECK && hm.MeasuredFrom == MeasuredFrom.BASELINE)
			{
				throw new System.NotSupportedException("Conversion not implemented yet");
			}
			return hm.Value;
        }

        #endregion // getcoamingheight

        #region ========== setgrainfeedingholes ==========

        /// <summary>
        /// Sets name of grain feeding holes file for the specified hatch beam
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Index of deck</param>
        /// <param name="hatchIndex">Index of hatch</param>
        /// <param name="beam">zero for aft hatch beam, one for forward hatch beam</param>
        /// <param name="table">Name of feeding holes file</param>
        /// <exception cref="Exception">if cargospace, deck, hatch, hatch end beam doesnæt exist</exception>
        internal static void Setgrainfeedingholes(string hold, int deckIndex, int hatchIndex, int beam, string table)
        {
			var heb = GetHatchEndBeam(hold, deckIndex, hatchIndex, beam);
			heb.GrainFeedingHoles = table;
        }

        #endregion // setgrainfeedingholes

        #region ========== getgrainfeedingholes ==========

        /// <summary>
        /// Gets name of grain feeding holes file for specified hatch beam
        /// </summary>
        /// <param name="hold">Name of grain cargo space</param>
        /// <param name="deckIndex">Index of deck</param>
        /// <param name="hatchIndex">Index of hatch</param>
        /// <param name="beam">zero for aft hatch beam, one for forward hatch beam</param>
        /// <returns>Name of grain feeding holes for specified hatch beam</returns>
        /// <exception cref="Exception">if cargospace, deck, hatch, hatch end beam doesnæt exist</exception>
        internal static string Getgrainfeedingholes(string hold, int deckIndex, int hatchIndex, int beam)
        {
			var heb = GetHatchEndBeam(hold, deckIndex, hatchIndex, beam);
			return (string)heb.GrainFeedingHoles;
        }

        #endregion // getgrainfeedingholes

		#region ========== setcreatedwith ==========

		/// <summary>
		/// Sets the createdwith of the grain cargo space
		/// </summary>
		/// <param name="hold">The name of the grain cargo space</param>
		/// <param name="createdBy">The name of the createdwith</param>
		/// <exception cref="ArgumentException">If the grain cargo space does not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static void Setcreatedwith(string hold, string createdBy)
		{
			var gcs = GetGrainCargoSpace(hold);
			gcs.CreatedWith = createdBy;
		}

		#endregion // setcreatedwith

		#region ========== getcreatedwith ==========

		/// <summary>
		/// Gets the createdwith of the grain cargo space
		/// </summary>
		/// <param name="hold">The name of the grain cargo space</param>
		/// <returns>The name of the createdwith</returns>
		/// <exception cref="ArgumentException">If the grain cargo space does not exist</exception>
		/// <exception cref="ArgumentNullException">if hold is null</exception>
		internal static string Getcreatedwith(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.CreatedWith;
		}
		#endregion // getcreatedwith

		#region ========== sethatchbeamscurved ==========

		/// <summary>
		/// Sets a flag for the cargospace if the hatch end beams are curved or not
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <param name="value_ren">1 for true, 0 for false</param>
		/// <exception cref="Exception">if cargospace doesnæt exist</exception>
		internal static void Sethatchbeamscurved(string hold, int value_ren)
		{
			IGrainCargoSpace gcs = GetGrainCargoSpace(hold);
			// Only 1 sets the flag; any other value clears it.
			gcs.HatchBeamsCurved = value_ren == 1;
		}
		#endregion // sethatchbeamscurved

		#region ========== gethatchbeamscurved ==========

		/// <summary>
		/// Gets a flag for the cargospace if the hatch end beams are curved or not
		/// </summary>
		/// <param name="hold">Name of the grain cargo space</param>
		/// <returns>1 for true, 0 for false</returns>
		/// <exception cref="Exception">if cargospace does not exist</exception>
		internal static int Gethatchbeamscurved(string hold)
		{
			var gcs = GetGrainCargoSpace(hold);
			return gcs.HatchBeamsCurved ? 1 : 0;
		}
		#endregion // gethatchbeamscurved

		#region ========== resetvoiddepths ==========

		/// <summary>
		/// Resets the void depth of the passed deck level of the given hold to default values.
		/// </summary>
		/// <param name="hold">cargo space by name 'hold'</param>
		/// <param name="deckLevel">decklevel of the cargo space</param>
		/// <exception cref="Exception">if cargospace does not exist</exception>
		internal static void Resetvoiddepths(string hold, int deckLevel)
		{
			var gcs = GetGrainCargoSpace(hold);
			var decks = gcs.Decks;
			var deck = decks[deckLevel];
			deck.ResetVoidDepths();
		}
		#endregion // resetvoiddepths

		#region ========== setvoiddepth ==========

		/// <summary>
		/// Sets a customized space loss depth for the given void type (void id).
		/// </summary>
		/// <param name="hold">cargo space by name 'hold'</param>
		/// <param name="deckIndex">decklevel of the cargo space</param>
		/// <param name="voidID">ID of void space whose depth locates in the calculation file</param>
		/// <param name="voidDepth">new value of void depth</param>
		/// <exception cref="Exception">if arguments are not valid - hold does not exist for instance</exception>
		internal static void Setvoiddepth(string hold, int deckIndex, string voidID, double voidDepth)
		{
			var gcs = GetGrainCargoSpace(hold);
			var decks = gcs.Decks;
			// An index past the end gives a clear ArgumentException. A negative index still
			// reaches the indexer.
			if (deckIndex > decks.Count - 1)
				throw new ArgumentException("Invalid deck level.");

			var deck = decks[deckIndex];
			deck.SetCustomVoidDepth(voidID, voidDepth);
		}

		#endregion // setvoiddepth

		#region ========== GetHatchEndBeam ==========
		/// <summary>
		///  Retrieves the <see cref="IHatchEndBeam"/> for the specific <see cref="IGrainCargoSpace"/>.
		/// </summary>
		/// <param name="hold">Name of grain cargo space</param>
		/// <param name="deckIndex">Index of deck</param>
		/// <param name="hatchIndex">Index of hatch</param>
		/// <param name="beam">zero for aft hatch beam, one for forward hatch beam</param>
		/// <returns>An instance of type <see cref="IHatchEndBeam"/> for the specific cargo space</returns>
		/// <exception cref="Exception">if cargospace, deck, hatch don't exist</exception>
		private static IHatchEndBeam GetHatchEndBeam(string hold, int deckIndex, int hatchIndex, int beam)
		{
			var gcs = GetGrainCargoSpace(hold);
			var deck = gcs.Decks[deckIndex];
			var hatch = deck.Hatches[hatchIndex];
			int aft = 0;
			// Only 0 selects the aft beam; every other value, including invalid ones, selects the
			// forward beam.
			return beam == aft ? hatch.AftBeam : hatch.ForwardBeam;
		}
		#endregion // GetHatchEndBeam

		#region ========== GetGrainCargoSpace ==========

		/// <summary>
		/// Retrieves the grain cargo space with a given name in uppercase.
		/// </summary>
		/// <param name="hold">The name of the grain cargo space</param>
		/// <returns>A grain cargo space mapped to the specified name</returns>
		private static NGrainCargoSpace GetGrainCargoSpace(string hold)
		{
            var gm = GrainManager;
			// Lookup is by the upper-cased name, so hold names are case-insensitive here; a null
			// hold throws from ToUpper before the lookup is made. A missing space throws
			// SystemException, so every caller can use the result without a null check.
			var cargoSpace = (NGrainCargoSpace)gm.GetGrainCargoSpace(hold.ToUpper());
            if (cargoSpace == null)
                throw new SystemException("Grain cargospace not found");
            return cargoSpace;
		}
        #endregion // GetGrainCargoSpace

        #region ========== GrainManager ==========

        private static IGrainManager GrainManager
        {
            get
            {
                // Going through CurrentProjectVersion on every call means no manager is cached
                // across project switches.
                var pv = CurrentProjectVersion;
                return pv.GrainManager;
            }
        }
        #endregion

        #region ========== GeometryManager ==========

        private static IGeometryManager GeometryManager
        {
            get
            {
                var pv = CurrentProjectVersion;
                return pv.GeometryManager;
            }
        }
        #endregion

        #region ========== CurrentProjectVersion ==========

        private static IProjectVersion CurrentProjectVersion
        {
			get
			{
				// Each access resolves the current project again, so a project change between
				// calls is picked up. No active project throws.
				var soldemex = (NativeSoldemex) SoldemexFactory.DefaultInstance;
				var pv = soldemex.CurrentProjectVersion;
				if (pv == null)
					throw new SystemException("No project active");
				return pv;
			}
        }

        #endregion 

    }
}
