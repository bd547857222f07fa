/*
 * Evaluates grain stability criteria by passing the inputs to native GSExt checks and returning
 * their result unchanged. The allowable heeling moment queries throw NotSupportedException.
 */
using GartaVia.Grain;
using GartaVia.Loadingconditions;
using Soldemex.Legacy.NativeAccess;
namespace GartaVia.Grain.Legacy
{
    public class NGrainCriteria : IGrainCriteria
    {
        /// <summary>
        /// Hull, heel angles, seawater density and heel direction all come from args. Only the
        /// floating position, VCG and shift moment are passed separately.
        /// </summary>
        public virtual IGrainCriteriaResult Check(FloatingPosition floatingPos, double grainShiftMoment, double verticalCenterOfGravity, ICalculationArguments args)
        {
            var hull = args.CalculationHull;
            var result = GSExt.CheckStabilityCriteria(
                hull,
                args.HeelAngles,
                floatingPos,
                args.SeawaterDensity,
                verticalCenterOfGravity,
                grainShiftMoment,
                args.HeelDirection);
            return result;
        }

        /// <summary>
        /// Checks a whole loading condition for the given heel direction.
        /// </summary>
        public virtual IGrainCriteriaResult Check(ILoadingCondition load, Side heelDirection)
        {
            return GSExt.CheckStabilityCriteria(load, heelDirection);
        }

        public virtual double GetAllowableHeelingMoment(double displacement, double vcg, ICalculationArguments args)
        {
            throw new System.NotSupportedException("Not implemented yet");
        }

        public virtual double GetAllowableHeelingMomentForDraught(double draught, double vcg, ICalculationArguments args)
        {
            throw new System.NotSupportedException("Not implemented yet");
        }
    }
}
