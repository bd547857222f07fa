/*
 * Names the kinds of stability criteria; IStabilityCriteria.Type reports one of these values for
 * each criterion.
 */
namespace GartaVia.Intactstability.Criteria
{
    public enum CriteriaType
    {
        MAXGZ,
        MINGZ,
        MAXHEEL,
        MINAREA,
        MINGM,
        POSMAX,
        DOWNFLD,
        RANGE,
        VSTAB,
        RESFLD,
        RESFRB,
        ARATIO1,
        ARATIO2,
        RESDYN,
        DYNARM,
        GZRATIO,
        RESMRG,
        MACRO
    }

}
