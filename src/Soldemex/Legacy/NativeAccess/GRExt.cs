using System;
using System.Text;
using System.Xml.XPath;
using C5;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Static helper that turns a stored drawing into SVG text through a temporary description. It
	/// has no instances.
	/// </summary>
	public sealed class GRExt
	{
		private const string SVGDESCRIPTION_NAME = "DATA*REPORTINGSVG";
		private const double SCALE_NOT_GIVEN = -999;

		/// <summary>Identifies a single line of SVG output in a Soldemex Description.</summary>
		private const int SVG_MARKER_RECORD_NR = 3333333;

		/// <summary>Enumeration of possible rotations for SVG description of drawing.</summary>
		public enum Rotation
		{				/// <summary>No rotation applied, default for most views.</summary>
			NONE = 0,	/// <summary>Rotate 90&deg; clockwise. Use for plan views. </summary>
						CLOCKWISE,	/// <summary>Rotate 90&deg; counter-clockwise (left). Use for body plans. </summary>
						COUNTERCLOCKWISE
		};

		// Hide class constructor as this class needs to be a pure static class.
		private GRExt()
		{
			// Throwing here also stops reflection or a nested member from creating an instance.
			throw new NotSupportedException();
		}

		public static string GetSVG(String imageName)
		{
			// Passes -999 for both scales so the native side can tell that no length-per-unit was
			// given.
			return GetSVG(imageName, SCALE_NOT_GIVEN, SCALE_NOT_GIVEN);
		}

		/// <summary>Returns a String of raw SVG code, representing the given drawing.</summary>
		/// <param name="imageName">Name of drawing for which to return SVG desription string.</param>
		/// <param name="lup">Length-per-unit in the u-direction of the given view,
		/// as computed by calling <code>GA.GetLengthPerUnitIfKnown(...)</code>.</param>
		/// <param name="lvp">Length-per-unit in the v-direction of the given view,
		/// as computed by calling <code>GA.GetLengthPerUnitIfKnown(...)</code>.</param>
		public static string GetSVG(String imageName, double lup, double lvp)
		{
			// Stays true only when the drawing came from the "I" lookup. Only a drawing loaded by
			// the "O" lookup is removed at the end.
			bool tmpFound = true;

			// Check if it exists in intenal drawings or otherwise in external drawings
			long tmpSoldemexPointer = GRUWrapper.LoadDrawing(imageName, "I");
			// Zero means the "I" lookup found nothing, so the "O" lookup is tried next.
			if(tmpSoldemexPointer == 0)
			{
				tmpFound = false;
				tmpSoldemexPointer = GRUWrapper.LoadDrawing(imageName, "O");
			}

			// No valid proposed names were found
			if(tmpSoldemexPointer == 0) return null;

			// By this point, we know that the drawing exists and we can proceed to create a temporary description
			NDescription tmpDrawingDescription = new NDescription(tmpSoldemexPointer);

			// Serves as a name suffix here and later as a record index. With two taken names the
			// result is "DATA*REPORTINGSVG1".
			int tmpInvariantProtectionCounter = 0;

			// Select temporary name for the drawing description which does not already exist in the
			// NDescTable.
			string tmpActualDescriptionName = SVGDESCRIPTION_NAME;
			// Loops until the name is free, so a description left over from an earlier call is
			// never overwritten.
			while(NDescription.Find(tmpActualDescriptionName) != null)
				tmpActualDescriptionName = SVGDESCRIPTION_NAME + tmpInvariantProtectionCounter++;

			// outType should ALWAYS be 'D' when outputFormat is "SVG"
			GRWrapper.DrawingToFile(tmpDrawingDescription.SoldemexPointer, "SVG", tmpActualDescriptionName, lup, lvp, "D");

			// Fetch the drawing.
			NDescription resultDrawingDescription = NDescription.Find(tmpActualDescriptionName);

			// DrawingToFile returns nothing, so a missing description is the only sign that the
			// export failed.
			if(resultDrawingDescription == null)
				throw new SoldemexRuntimeException("SVG image " + imageName + " could not be created for unknown reason.");

			// Fetch all records in the temporary description.
			NRecord[] tmpRecords = resultDrawingDescription.Records;

			// The actual SVG-text begins after the marker record.
			for(tmpInvariantProtectionCounter = 0;
				tmpInvariantProtectionCounter < tmpRecords.Length &&
				tmpRecords[tmpInvariantProtectionCounter].Number != SVG_MARKER_RECORD_NR;
				tmpInvariantProtectionCounter++);

			// Now tmpInvariantProtectionCounter = index of marker record
			tmpInvariantProtectionCounter++;

			// If no marker record exists, the index ends one past the end and this count is -1.
			// The capacity -100 then makes the StringBuilder constructor throw.
			int numberOfSVGLines = tmpRecords.Length - tmpInvariantProtectionCounter;

			// Approximate string buffer length.
			StringBuilder tmpStringBuilder = new StringBuilder(numberOfSVGLines*100);

			// Collect all records from the temporary description.
			while(tmpInvariantProtectionCounter < tmpRecords.Length)
			{
				// Every record after the marker must be a string record, otherwise this cast
				// throws. On a throw the temporary description is never removed.
				NStringRecord tmpCurrentRecord = (NStringRecord) tmpRecords[tmpInvariantProtectionCounter++];
				tmpStringBuilder.Append(tmpCurrentRecord.Get(1)).Append('\n');
			}

			// Drop temporary description.
			resultDrawingDescription.Remove();

			// Removes only a drawing loaded by the "O" lookup. A drawing found by the "I" lookup
			// is left in place.
			if(!tmpFound)
				tmpDrawingDescription.Remove();

			return tmpStringBuilder.ToString();
		}

		/// <summary>
		/// Read-only list, so callers cannot add or remove prefixes at run time.
		/// </summary>
		public static readonly IList<string> KNOWN_DRAWING_PREFIXES = C5.Collections.UnmodifiableList<string>
			(
				C5.Utils.Arrays.AsList(new string[] { "DRAW*", "FIG*" })
			);
	}
}
