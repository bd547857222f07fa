/*
 * Wraps GSWrapper calls for grain cargo spaces: fetching cargo-space handles, turning a grain
 * load's settings into an integer request code, checking stability criteria, and converting VCG
 * policy enums to and from integer codes. Native outputs come back through one-element arrays that
 * the wrapper fills, and element 0 is read after each call. GetCalculationResult(gcs, load) picks
 * a code and an optional argument from the load. It then passes them to the private overload,
 * which fetches the space with calculation forced on. The two CheckStabilityCriteria overloads
 * both end by packing wrapper outputs into an NGrainCriteriaResult.
 */
using System;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Grain;
using GartaVia.Grain.Legacy;
using GartaVia.Loadingconditions;
using GartaVia.LoadingConditions.Legacy;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary> Class used to pick logics that is needed by the GrainImpl but that is not exposed through
	/// the GSWrapper so we can put it in one place.</summary>
	public sealed class GSExt
	{
		private GSExt()
		{
		}

		/// <summary>Fetches the grain cargo space from SOLDEMEX.</summary>
		public static long GetGrainCargoSpace(string name, bool calculate)
		{
			// The one-slot array acts as an out parameter; if the wrapper leaves it untouched, the
			// method returns 0.
			long[] tmpgrainCargoSpacePointer = new long[1];
			// True asks the wrapper to calculate the space; false calls the NoCalc variant, which
			// only looks it up.
			if(calculate)
			{
				GSWrapper.GetGrainCargoSpace(name, tmpgrainCargoSpacePointer, true);
			}
			else
			{
				GSWrapper.GetGrainCargoSpaceNoCalc(name, tmpgrainCargoSpacePointer);
			}
			return tmpgrainCargoSpacePointer[0];
		}

		/// <summary>Calculate and fetch the grain cargo space from SOLDEMEX.</summary>
		public static long GetCargoSpace(string name)
		{
			long[] tmpgrainCargoSpacePointer = new long[1];
			// Behaves the same as GetGrainCargoSpace(name, true).
			GSWrapper.GetGrainCargoSpace(name, tmpgrainCargoSpacePointer, true);
			return tmpgrainCargoSpacePointer[0];
		}

		public static void SetDefaultCalculationHeights(IGrainCargoSpace gcs, Limits zLimits)
		{
			// The cast requires gcs to be an NGrainCargoSpace; any other implementation throws
			// InvalidCastException.
			long tmpGcsPtr = ((NGrainCargoSpace) (gcs)).SoldemexPointer;
			GSWrapper.SetDefaultCalculationHeights((SoldemexPointer) tmpGcsPtr , zLimits.Min, zLimits.Max);
		}

		/// <summary> Exposes the calculation result obtained via GA.GetGrainCargoSpace().
		///  Assumes the space has been calculated (that is, GA.GetGrainCargoSpace() has been
		///  called).
		/// </summary>
		private static NCalculationResult GetCalculationResult(IGrainCargoSpace gcs, int arg, double q)
		{
			// The handle is looked up by name through GetCargoSpace, which always passes true for
			// calculation.
			long tmpSoldemexPointer = GSExt.GetCargoSpace(gcs.Name);

			// Ten slots are given to the wrapper, but only indices 0 to 7 reach
			// NCalculationResult.
			double[] tmpOutput = new double[10];

			GSWrapper.GetCalculationResult((SoldemexPointer) tmpSoldemexPointer, arg, q, tmpOutput);
			
			return new NCalculationResult(tmpOutput[0], tmpOutput[1], tmpOutput[2], tmpOutput[3],
				tmpOutput[4], tmpOutput[5], tmpOutput[6], tmpOutput[7]);
		}

		public static NCalculationResult GetCalculationResult(IGrainCargoSpace gcs, IGrainLoad load)
		{
			// Define code to ask for
			int tmpGsArgument = 0;

			// Define optional extra argument
			double tmpGsAdditionalArgument = 0.0;

			// Construct the arguments the GA.GetCargoSpace() accepts.
			switch(load.Trimming)
				{
					// A filled trimmed load uses code 999 with extra argument 0.0; a partial
					// trimmed load picks its code from how the load height is defined.
					case TrimmingMode.TRIMMED:
						if(load.Filled)
							tmpGsArgument = GSExt.FILLED_AND_TRIMMED;
						else
						{
							// A LoadHeightDefinition outside these four cases leaves code 0 and
							// argument 0.0, and that pair is still sent on.
							switch(load.LoadHeightDefinition)
							{
								case LoadHeightDefinition.BY_VOLUME:
									tmpGsArgument = GSExt.PARTIAL_FILL_BY_VOLUME;
									// Amount is read through a cast, so the load must be an
									// NGrainLoad here; only the baseline case reads LoadHeight
									// from the interface.
									tmpGsAdditionalArgument = ((NGrainLoad) (load)).Amount;
									break;

								case LoadHeightDefinition.ULLAGE:
									tmpGsArgument = GSExt.PARTIAL_FILL_BY_ULLAGE;
									tmpGsAdditionalArgument = ((NGrainLoad) (load)).Amount;
									break;

								case LoadHeightDefinition.HEIGHT_FROM_HOLD_BOTTOM:
									tmpGsArgument = GSExt.PARTIAL_FILL_BY_HEIGHT_FROM_HOLD_BOTTOM;
									tmpGsAdditionalArgument = ((NGrainLoad) (load)).Amount;
									break;

								case LoadHeightDefinition.HEIGHT_FROM_BASELINE:
									tmpGsArgument = GSExt.PARTIAL_FILL_BY_HEIGHT_FROM_BASELINE;
									tmpGsAdditionalArgument = load.LoadHeight;
									break;
							}
						}
						break;

					// Untrimmed variants send no extra argument; for example, UNTRIMMED_ENDS
					// yields code 998 with q = 0.0.
					case TrimmingMode.UNTRIMMED:
						tmpGsArgument = GSExt.FILLED_AND_UNTRIMMED;
						break;

					case TrimmingMode.UNTRIMMED_ENDS:
						tmpGsArgument = GSExt.FILLED_UNTRIMMED_ENDS;
						break;

					default:
						// Any trimming mode not listed above stops here with an exception instead
						// of sending code 0.
						throw new SystemException("SHould not have got here");
				}

			return GSExt.GetCalculationResult(gcs, tmpGsArgument, tmpGsAdditionalArgument);
		}

		public static IGrainCriteriaResult CheckStabilityCriteria(ILoadingCondition load, Side heelDirection)
		{
			long tmpPtr = ((NLoadingCondition) (load)).SoldemexPointer;
			// A work record from LD.Work is handed to the floating-data call below together with
			// the condition's handle.
			long tmpWork = LD.Work("WOR");
			long[] tmpArray = new long[1];
			long[] tmpArray2 = new long[1];
			long[] tmpArray3 = new long[1];
			long[] tmpArray4 = new long[1];
			long[] tmpArray5 = new long[1];
			double[] tmpArray6 = new double[1];
			double[] tmpArray7 = new double[1];
			double[] tmpArray8 = new double[1];
			double[] tmpArray9 = new double[1];
			double[] tmpArray10 = new double[1];
			double[] tmpArray11 = new double[1];
			double[] tmpArray12 = new double[1];
			double[] tmpArray13 = new double[1];

			// Fills five handles and eight doubles; only some of them are forwarded to the
			// criteria check.
			GSWrapper.GetFloatingDataFromLoadingCondition((SoldemexPointer) tmpPtr, 
				(SoldemexPointer) tmpWork,
				tmpArray,
				tmpArray2,
				tmpArray3,
				tmpArray4,
				tmpArray5, 
				tmpArray6, 
				tmpArray7,
				tmpArray8,
				tmpArray9,
				tmpArray10,
				tmpArray11,
				tmpArray12,
				tmpArray13);

			// The heel input is the sum of the sixth and seventh outputs, e.g. 2.0 + 0.5 = 2.5.
			// The result reads the same slot back after the check.
			double[] heelAngle = { tmpArray6[0]+tmpArray7[0]};
			// Passed in with 9.0 and read back afterwards, so the result holds whatever the
			// wrapper leaves in this slot.
			double[] fsaAngle = { 9.0 };
			double[] isaAngle = new double[1];
			double[] heelAtMaxGZ = new double[1];
			double[] maxGZValue = new double[1];
			double[] areaUntilMaxGZ = new double[1];
			double[] areaUntilFSAAngle = new double[1];
			double[] areaUntilAngle30 = new double[1];
			long[] returnStatus = new long[1];
			double[] rollPeriod = new double[1];
			double[] extraOutput1 = new double[1];
			double[] extraOutput2 = new double[1];
			double[] extraOutput3 = new double[1];
			// A 65-character transporter, cast to string[] for the wrapper, carries the error text
			// back as OutString.
			JStringTransporter errorString = new JStringTransporter(65);
			// Only Side.PORT gives true; every other Side value gives false.
			bool heelToPort = heelDirection == Side.PORT;
			bool[] heelSideNotAccepted = new bool[1];
			bool[] angleCriteriaNotSatisfied = new bool[1];
			bool[] deckImmersionCriteriaNotSatisfied = new bool[1];

			// The five handles come first, then the doubles in the order 11, 10, 12, 13, 8,
			// matching the wrapper's parameter positions.
			GSWrapper.CheckStabilityCriteriaGZGiven((SoldemexPointer) tmpArray[0],
				(SoldemexPointer) tmpArray2[0],
				(SoldemexPointer) tmpArray3[0],
				(SoldemexPointer) tmpArray4[0],
				(SoldemexPointer) tmpArray5[0], 
				tmpArray11[0],
				tmpArray10[0], 
				tmpArray12[0],
				tmpArray13[0],
				tmpArray8[0],
				heelToPort,
				areaUntilAngle30, 
				fsaAngle, 
				isaAngle, 
				heelAtMaxGZ, 
				heelAngle, 
				areaUntilMaxGZ,
				areaUntilFSAAngle,
				rollPeriod,
				extraOutput1,
				maxGZValue,
				returnStatus,
				(string[]) errorString,
				extraOutput2,
				extraOutput3,
				heelSideNotAccepted, deckImmersionCriteriaNotSatisfied, angleCriteriaNotSatisfied);

			// Maps the named outputs into the result's constructor order; heelAngle here is the
			// value the wrapper left, not necessarily the summed input.
			IGrainCriteriaResult result = new NGrainCriteriaResult(
				isaAngle[0],
				extraOutput1[0],
				fsaAngle[0],
				areaUntilFSAAngle[0],
				heelAtMaxGZ[0],
				areaUntilAngle30[0],
				heelAngle[0],
				errorString.OutString);

			return result;
		}

		public static IGrainCriteriaResult CheckStabilityCriteria(
			IRoom calculationHull,
			double[] angles,
			FloatingPosition floatingPos,
			double rho,
			double zcg,
			double grainMoment,
			Side heelDirection)
		{
			double zero = 0;

			// The displaced amount is the hull volume at the floating position times rho, e.g.
			// 10000 × 1.025 = 10250.
			double dispVolume = calculationHull.GetVolume(floatingPos) * rho;


			double[] returnStatus = new double[1];
			double[] angle = new double[1];
			double[] values2 = new double[1];
			double[] values3 = new double[1];
			double[] values4 = new double[1];
			double[] values5 = new double[1];
			double[] fsaAngle = { 9.0 };
			double[] values7 = new double[1];
			double[] values8 = new double[1];
			double[] values9 = new double[1];
			double[] values10 = new double[1];
			double[] values11 = new double[1];
			bool[] heelSideNotAccepted = new bool[1];
			bool[] angleCriteriaNotSatisfied = new bool[1];
			bool[] deckImmersionCriteriaNotSatisfied = new bool[1];
			long[] p = new long[1];
			// This overload returns its error text through a 33-character transporter.
			JStringTransporter str = new JStringTransporter(33);
			bool heelToPort = heelDirection == Side.PORT;
			// The cast requires calculationHull to be an NRoom; its RefNr is passed as a pointer.
			long refNr = ((NRoom) (calculationHull)).RefNr;
			// The temporary description is created before the try block and removed in finally, so
			// the angle record is freed even if the wrapper throws.
			NDescription description = NDescription.Create();
			try
			{
				NDoubleRecord anglesToCalculate = description.CreateDoubleRecord();
				// The requested heel angles are copied into a native double record, and the
				// wrapper receives the record's pointer.
				anglesToCalculate.Add(angles);
				long soldemexPtr = (long) anglesToCalculate.SoldemexPointer;
				GSWrapper.CheckStabilityCriteria((SoldemexPointer) refNr, (SoldemexPointer) soldemexPtr, floatingPos.Draught, dispVolume, floatingPos.Trim, rho,
					zcg, zero, zero, grainMoment, heelToPort, values5, fsaAngle, angle, values2, values3, true, returnStatus,
					values4, values8, values7, values10, p, (string[]) str, values9, values11, heelSideNotAccepted, deckImmersionCriteriaNotSatisfied,
					angleCriteriaNotSatisfied);
			}
			finally
			{
				if(description != null)
					description.Remove();
			}

			// Outputs map positionally: angle, values7, fsaAngle, values4, values2, values5,
			// values3, then the error text.
			IGrainCriteriaResult result = new NGrainCriteriaResult(
				angle[0],
				values7[0],
				fsaAngle[0],
				values4[0],
				values2[0],
				values5[0],
				values3[0],
				str.OutString);

			return result;
		}

		public static double GetGrainDataFromLoadingCondition(ILoadingCondition load)
		{
			double[] tmpMoldLCG = new double[1];
			double[] tmpGrainLCG = new double[1];
			double[] tmpMoldVCG = new double[1];
			double[] tmpGrainVCG = new double[1];
			double[] tmpMoldMass = new double[1];
			double[] tmpMoldMoment = new double[1];
			double[] tmpGrainTotalMass = new double[1];
			double[] tmpGrainMoment = new double[1];

			// A zero handle is passed as the unit pointer.
			long tmpMtrUnitPointer = 0;

			GSWrapper.GetGrainDataFromLoadingCondition(
				(SoldemexPointer) ((NLoadingCondition) (load)).SoldemexPointer,
				tmpMoldLCG,
				tmpGrainLCG,
				tmpMoldVCG,
				tmpGrainVCG,
				tmpMoldMass,
				tmpMoldMoment,
				tmpGrainTotalMass,
				tmpGrainMoment,
				1,
				(SoldemexPointer) tmpMtrUnitPointer,
				false);

			// Only the difference of the two VCG outputs is returned, e.g. 8.4 − 7.9 = 0.5; the
			// other six outputs are not used.
			return tmpGrainVCG[0] - tmpMoldVCG[0];
		}

		public static void SetReferencePlanes(long refnr, double xmin, double xmax)
		{
			double[] values = new double[6];
			long[] refs = new long[1];

			refs[0] = 0;

			GSWrapper.ReplaceXLimitsWithPlanes((SoldemexPointer) refnr, xmin, xmax, refs, values);
		}

		public static void SetVCGPolicy(GrainLoadType load, ICalculationMethod method)
		{
			// convert to SOLDEMEX enum
			int loadCode = GetLoadCode(load);
			CenterOfGravity vcg = method.VerticalCenterOfGravity;
			int cgCode = GetCGConstant(vcg);

			// The boolean correction is sent as 1.0 or 0.0; GetVCGPolicy turns it back using a
			// 0.01 threshold, so the round trip keeps the flag.
			double corr = method.UseVerticalGrainShiftCorrection ? 1.0 : 0.0;
			GSWrapper.SetVCGPolicy(loadCode,cgCode,method.GrainMomentCoefficient,corr);
		}

		/// <summary>
		/// Maps the four load types to codes 1 to 4; any other value throws, and GetVCGPolicy uses
		/// this same mapping.
		/// </summary>
		private static int GetLoadCode(GrainLoadType load)
		{
			switch(load)
			{
				case GrainLoadType.FILLED_AND_TRIMMED: return 1;
				case GrainLoadType.FILLED_WITH_UNTRIMMED_ENDS: return 2;
				case GrainLoadType.FILLED_UNTRIMMED: return 3;
				case GrainLoadType.PARTIAL_LOAD: return 4;
				default: throw new SoldemexRuntimeException("Unknown GrainLoad type encountered");
			}
		}

		/// <summary>
		/// GetCG is the exact inverse of this mapping, so a code outside 1 to 3 coming back from
		/// the wrapper also throws.
		/// </summary>
		private static int GetCGConstant(CenterOfGravity vcg)
		{
			switch(vcg)
			{
				case CenterOfGravity.HOLD: return 1;
				case CenterOfGravity.CARGO: return 2;
				case CenterOfGravity.CARGO_EXCLUDING_VOIDS: return 3;
				default: throw new SoldemexRuntimeException("Unknown center of gravity definition encountered.");
			}	
		}

		private static CenterOfGravity GetCG(int vcg)
		{
			switch(vcg)
			{
				case 1: return CenterOfGravity.HOLD;
				case 2: return CenterOfGravity.CARGO;
				case 3: return CenterOfGravity.CARGO_EXCLUDING_VOIDS;
				default: throw new SoldemexRuntimeException("Unknown center of gravity definition encountered.");
			}	
		}

		public static ICalculationMethod GetVCGPolicy(GrainLoadType load)
		{
			int code = GetLoadCode(load);

			double[] rVCGCorr = new double[1];
			double[] rVCGCoeff = new double[1];
			int[] iVCGMehod = new int[1];

			GSWrapper.GetVCGPolicy(code, iVCGMehod, rVCGCoeff, rVCGCorr);

			// Any correction above 0.01 counts as on; for example, 1.0 gives true and 0.0 gives
			// false.
			bool useVerticalGrainShiftCorrection = rVCGCorr[0] > 0.01;

			ICalculationMethod result = NCalculationMethod.Create(
				rVCGCoeff[0], 
				GetCG(iVCGMehod[0]),
				useVerticalGrainShiftCorrection);

			return result;
		}
		private const double CALCULATE_FLOODING_ANGLE_FROM_OPENINGS = 9;
		private const int USE_RULE_CORRECTIONS = 1;
		/// <summary>
		/// These request codes are chosen in GetCalculationResult; the three full-load codes carry
		/// no extra argument, while the four partial-fill codes carry an amount or a height.
		/// </summary>
		private const int FILLED_AND_TRIMMED = 999;
		private const int FILLED_UNTRIMMED_ENDS = 998;
		private const int FILLED_AND_UNTRIMMED = 997;
		private const int PARTIAL_FILL_BY_HEIGHT_FROM_BASELINE = 231;
		private const int PARTIAL_FILL_BY_HEIGHT_FROM_HOLD_BOTTOM = 221;
		private const int PARTIAL_FILL_BY_ULLAGE = 229;
		private const int PARTIAL_FILL_BY_VOLUME = 340;
	}
}
