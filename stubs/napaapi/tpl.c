/*
 * tpl.c - TPLWrapper group (topology) of the plain stand-in of the native host
 * (see napaapi.c). The stand-in holds no topology: counts, lengths and areas
 * answer 0, selections and searches find nothing, and the caller's buffers and
 * records stay as given.
 */
#include "napaapi.h"

#define U(x) (void)(x)

NAPA_EXPORT void TPLWrapper_Bbox(int32_t *td, int32_t *slist, int32_t ind, float *lim) { U(td); U(slist); U(ind); U(lim); }

NAPA_EXPORT void TPLWrapper_Count(int32_t *rt, int32_t *npart, int32_t opt) { U(rt); U(opt); *npart = 0; }

NAPA_EXPORT int32_t TPLWrapper_FindElement(int32_t *td, int32_t *ed, int32_t ornt, float *temp, const char *opt)
{
    U(td); U(ed); U(ornt); U(temp); U(opt);
    return 0;
}

NAPA_EXPORT void TPLWrapper_GetBBoxFromED(int32_t *ed, int32_t ind, float *box) { U(ed); U(ind); U(box); }

NAPA_EXPORT int32_t TPLWrapper_GetBoundaryCurve(int32_t *gmr, int32_t bnr, int32_t *curve, int32_t cdescr)
{
    U(gmr); U(bnr); U(curve); U(cdescr);
    return 0;
}

NAPA_EXPORT int32_t TPLWrapper_GetCurveFromSegment(int32_t *td, int32_t *slist, int32_t ind, const char *rname,
                                                   int32_t *rnc, int32_t plane, const char *opt)
{
    U(td); U(slist); U(ind); U(rname); U(rnc); U(plane); U(opt);
    return 0;
}

NAPA_EXPORT int32_t TPLWrapper_GetElementsByPlate(int32_t *ed, const char *stid, int32_t *elist, const char *opt)
{
    U(ed); U(stid); U(elist); U(opt);
    return 0;
}

NAPA_EXPORT int32_t TPLWrapper_InclElement(int32_t *td, int32_t *ed, int32_t *slist, int32_t ind, int32_t *elist,
                                           const char *opt)
{
    U(td); U(ed); U(slist); U(ind); U(elist); U(opt);
    return 0;
}

NAPA_EXPORT void TPLWrapper_Lengths(int32_t *td, int32_t *slist, int32_t *lrec, const char *opt)
{
    U(td); U(slist); U(lrec); U(opt);
}

NAPA_EXPORT int32_t TPLWrapper_Node(int32_t *td, int32_t *slist, int32_t ind, double *x, double *y, double *z,
                                    const char *opt)
{
    U(td); U(slist); U(ind); U(opt);
    *x = *y = *z = 0;
    return 0;
}

NAPA_EXPORT void TPLWrapper_NormalOfElement(int32_t *td, int32_t *slist, double *vnx, double *vny, double *vnz,
                                            double *area, const char *opt, int32_t *ier)
{
    U(td); U(slist); U(opt);
    *vnx = *vny = *vnz = *area = 0;
    *ier = 0;
}

NAPA_EXPORT int32_t TPLWrapper_PartOfSegmentList(int32_t *top, int32_t *rt1, int32_t *rt2, int32_t *sel)
{
    U(top); U(rt1); U(rt2); U(sel);
    return 0;
}

NAPA_EXPORT void TPLWrapper_PrepareTplFromDb(int32_t *td, int32_t *ed) { U(td); U(ed); }

NAPA_EXPORT int32_t TPLWrapper_Section(int32_t *td, int32_t *slist, int32_t *axis, double coord, const char *rname,
                                       int32_t *rnc, const char *opt)
{
    U(td); U(slist); U(axis); U(coord); U(rname); U(rnc); U(opt);
    return 0;
}

NAPA_EXPORT int32_t TPLWrapper_Select(int32_t *td, const char *sel, int32_t *list, const char *opt)
{
    U(td); U(sel); U(list); U(opt);
    return 0;
}

NAPA_EXPORT void TPLWrapper_TplElements(int32_t *td, const char *ifilter, const char *efilter, int32_t *ed,
                                        int32_t *temp, int32_t *nelem, const char *opt)
{
    U(td); U(ifilter); U(efilter); U(ed); U(temp); U(opt);
    *nelem = 0;
}

NAPA_EXPORT void TPLWrapper_Tpl_area(int32_t *td, int32_t *slist, double *area, float *ca, const char *opt)
{
    U(td); U(slist); U(ca); U(opt);
    *area = 0;
}

NAPA_EXPORT void TPLWrapper_Tpl_area2(int32_t *ed, int32_t *td, int32_t element, double *area, float *ca, double ptol,
                                      double dtol, double atol, double rtol, const char *opt)
{
    U(ed); U(td); U(element); U(ca); U(ptol); U(dtol); U(atol); U(rtol); U(opt);
    *area = 0;
}
