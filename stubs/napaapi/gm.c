/*
 * gm.c - GMWrapper group (geometric objects) of the plain stand-in of the
 * native host (see napaapi.c). A geometric object is a stored description of
 * that name: find, create, name, date, type (its description type) and remove
 * answer from the store. The stand-in holds no geometry: areas, distances,
 * normals and sections answer 0 / nothing found and leave the caller's buffers
 * as given.
 */
#include <stdlib.h>
#include "napaapi.h"

#define U(x) (void)(x)

NAPA_EXPORT int32_t GMWrapper_GetObject(const char *name, int32_t *type)
{
    int32_t d = napa_desc_find(name);
    *type = d ? napa_desc_type(d) : 0;
    return d;
}

NAPA_EXPORT int32_t GMWrapper_CreateRuntimeObject(const char *name, int32_t *type)
{
    int32_t d = napa_desc_find(name);
    if (!d)
        d = napa_desc_create(name, 0);
    *type = napa_desc_type(d);
    return d;
}

NAPA_EXPORT void GMWrapper_GetName(int32_t *obj, void *text)
{
    int32_t d = napa_owner(*obj);
    const char *name = d ? napa_desc_name(d) : "";
    napa_st_put(text, name ? name : "");
}

NAPA_EXPORT int32_t GMWrapper_GetDate(int32_t *obj)
{
    int32_t d = napa_owner(*obj);
    return d ? napa_desc_date(d) : 0;
}

NAPA_EXPORT int32_t GMWrapper_GetType(int32_t *obj)
{
    int32_t d = napa_owner(*obj);
    return d ? napa_desc_type(d) : 0;
}

NAPA_EXPORT void GMWrapper_RemoveGeometricObject(int32_t *obj)
{
    if (napa_is_desc(*obj))
        napa_desc_delete(*obj);
}

NAPA_EXPORT void GMWrapper_SafelyRemoveGeometricObject(int32_t *gmr, int32_t *glist, int32_t *chlist, const char *opt)
{
    U(glist); U(chlist); U(opt);
    GMWrapper_RemoveGeometricObject(gmr);
}

/* a coordinate written as a number */
NAPA_EXPORT void GMWrapper_GetCoordinateFromString(const char *s, double *value)
{
    char *end;
    *value = strtod(s, &end);
    if (end == s)
        napa_raise(3, NAPA_E_NOT_IMPLEMENTED, 1, "coordinate not understood");
}

NAPA_EXPORT void GMWrapper_DistanceCurve2Curve(int32_t *r1, int32_t *r2, float *p1, float *p2, double *d12, int32_t *b1,
                                               double *k1, int32_t *b2, double *k2, int32_t *ier)
{
    U(r1); U(r2); U(p1); U(p2);
    *d12 = *k1 = *k2 = 0;
    *b1 = *b2 = *ier = 0;
}

NAPA_EXPORT void GMWrapper_DistancePoint2Curve(int32_t *r1, float *p2, float *p1, double *d12, int32_t *l1, double *k1,
                                               int32_t *ier)
{
    U(r1); U(p2); U(p1);
    *d12 = *k1 = 0;
    *l1 = *ier = 0;
}

NAPA_EXPORT void GMWrapper_GetAdjacentCompartments(int32_t *gmrs, int32_t *gmr, int32_t *curve, void *lsc, void *usc,
                                                   int32_t *ornt, double d, const char *opt)
{
    U(gmrs); U(gmr); U(curve); U(d); U(opt);
    napa_st_put(lsc, "");
    napa_st_put(usc, "");
    *ornt = 0;
}

NAPA_EXPORT void GMWrapper_GetArea(int32_t *gmr, double *area, float *cg) { U(gmr); U(cg); *area = 0; }

NAPA_EXPORT void GMWrapper_GetBoundingBox(int32_t *obj, float *q) { U(obj); U(q); }

NAPA_EXPORT int32_t GMWrapper_GetNormal(int32_t *gmr, float *p, float *v, float *pres, float *vn, int32_t nmax,
                                        const char *opt)
{
    U(gmr); U(p); U(v); U(pres); U(vn); U(nmax); U(opt);
    return 0;
}

NAPA_EXPORT int32_t GMWrapper_GetOrientation(int32_t *obj) { U(obj); return 0; }

NAPA_EXPORT void GMWrapper_GetOwnerSurface(int32_t *gmrs, int32_t *gmros, int32_t *plane, double *qp, int32_t *trrec,
                                           const char *opt)
{
    U(gmrs); U(gmros); U(opt);
    *plane = 0;
    *qp = 0;
    *trrec = 0;
}

NAPA_EXPORT void GMWrapper_GetPartsOfObject(int32_t *gmr, int32_t *namrec, int32_t *gmrrec, int32_t *dmrrec,
                                            int32_t *typrec, int32_t *datrec, const char *opt)
{
    U(gmr); U(namrec); U(gmrrec); U(dmrrec); U(typrec); U(datrec); U(opt);
}

NAPA_EXPORT int32_t GMWrapper_GetSection(int32_t *obj, int32_t axis, double q, int32_t *c)
{
    U(obj); U(axis); U(q); U(c);
    return 0;
}

NAPA_EXPORT void GMWrapper_GetSymbol(int32_t typep, const char *com, void *text, const char *opt)
{
    U(typep); U(com); U(opt);
    napa_st_put(text, "");
}

NAPA_EXPORT int32_t GMWrapper_IntersectObjectWithPlane(const char *name, double *vn, double *d, const char *rname)
{
    U(name); U(vn); U(d); U(rname);
    return 0;
}

NAPA_EXPORT void GMWrapper_IntersectionOfSurfaces(int32_t *g1, int32_t *g2, int32_t *arg2, int32_t opt1, int32_t *nbc)
{
    U(g1); U(g2); U(arg2); U(opt1);
    *nbc = 0;
}

NAPA_EXPORT int32_t GMWrapper_IsInPlane(int32_t *gmr, double tol, float *vpl) { U(gmr); U(tol); U(vpl); return 0; }

NAPA_EXPORT void GMWrapper_SetReferencePlane(float *vn, double q) { U(vn); U(q); }

NAPA_EXPORT void GMWrapper_SetRestrictions(float *pl, int32_t npl) { U(pl); U(npl); }
