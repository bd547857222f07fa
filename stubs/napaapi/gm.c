/*
 * gm.c - GMWrapper group (geometric objects) of the plain stand-in of the
 * native host (see napaapi.c). A geometric object is a stored description of
 * that name: find, create, name, date, type (its description type) and remove
 * answer from the store. Its geometry is the points the store holds for it
 * (curve.c): the bounding box, orientation, plane, area and principal-plane
 * sections and normals come from them, a surface branch taken as a closed
 * polygon; a section keeps the surface it was taken from. Distances are to the
 * nearest points of the branches. An unknown name raises 1002.
 */
#include <stdlib.h>
#include "napaapi.h"

#define U(x) (void)(x)

NAPA_EXPORT int32_t GMWrapper_GetObject(const char *name, int32_t *type)
{
    int32_t d = napa_desc_find(name);
    *type = d ? napa_desc_type(d) : 0;
    if (!d)
        napa_raise(3, 1002, 1, "object missing");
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
/* a coordinate written as a number; -99999 when it is not one */
NAPA_EXPORT void GMWrapper_GetCoordinateFromString(const char *s, double *value)
{
    char *end;
    *value = strtod(s, &end);
    if (end == s)
        *value = -99999;
}

/* the nearest points p1 on r1 and p2 on r2 (branch 1 of each), their distance and parameters */
NAPA_EXPORT void GMWrapper_DistanceCurve2Curve(int32_t *r1, int32_t *r2, float *p1, float *p2, double *d12, int32_t *b1,
                                               double *k1, int32_t *b2, double *k2, int32_t *ier)
{
    double *x1, *x2, best = -1, d2, s, t, a[3] = {0, 0, 0}, b[3] = {0, 0, 0};
    int32_t n1 = napa_curve_points(*r1, &x1), n2 = napa_curve_points(*r2, &x2);
    *k1 = *k2 = 0;
    for (int32_t i = 0; i < n1; i++)
        for (int32_t j = 0; j < n2; j++) {
            double *e = x1 + 3 * i, *f = x2 + 3 * j;
            d2 = napa_segments_nearest(e, i + 1 < n1 ? e + 3 : e, f, j + 1 < n2 ? f + 3 : f, &s, &t);
            if (best < 0 || d2 < best) {
                best = d2;
                *k1 = i + 1 + s;
                *k2 = j + 1 + t;
            }
        }
    napa_curve_at(x1, n1, *k1, a);
    napa_curve_at(x2, n2, *k2, b);
    for (int j = 0; j < 3; j++) {
        p1[j] = (float)a[j];
        p2[j] = (float)b[j];
    }
    *d12 = best < 0 ? 0 : napa_sqrt(best);
    *b1 = *b2 = 1;
    *ier = 0;
    free(x1);
    free(x2);
}

/* the point p1 of branch 1 of r1 nearest p2, its distance and parameter */
NAPA_EXPORT void GMWrapper_DistancePoint2Curve(int32_t *r1, float *p2, float *p1, double *d12, int32_t *l1, double *k1,
                                               int32_t *ier)
{
    double *xyz, p[3] = {p2[0], p2[1], p2[2]}, q[3] = {0, 0, 0};
    int32_t n = napa_curve_points(*r1, &xyz);
    *d12 = napa_curve_nearest(xyz, n, p, k1, q);
    for (int j = 0; j < 3; j++)
        p1[j] = (float)q[j];
    *l1 = 1;
    *ier = 0;
    free(xyz);
}

NAPA_EXPORT void GMWrapper_GetAdjacentCompartments(int32_t *gmrs, int32_t *gmr, int32_t *curve, void *lsc, void *usc,
                                                   int32_t *ornt, double d, const char *opt)
{
    U(gmrs); U(gmr); U(curve); U(d); U(opt);
    napa_st_put(lsc, "");
    napa_st_put(usc, "");
    *ornt = 0;
}

/* Newell normal (times 2 the area) of branch 1 as a closed polygon, and its centroid */
static double newell(int32_t gmr, double *nv, double *cg)
{
    double *xyz;
    int32_t n = napa_curve_points(gmr, &xyz);
    double area = napa_newell(xyz, n, nv, cg);
    free(xyz);
    return area;
}

NAPA_EXPORT void GMWrapper_GetArea(int32_t *gmr, double *area, float *cg)
{
    double nv[3], c[3];
    *area = newell(*gmr, nv, c);
    for (int j = 0; j < 3; j++)
        cg[j] = (float)c[j];
}

NAPA_EXPORT void GMWrapper_GetBoundingBox(int32_t *obj, float *q)
{
    double e[6];
    napa_curve_box(*obj, e);
    for (int j = 0; j < 6; j++)
        q[j] = (float)e[j];
}

/* the unit normal vn of the object's plane, and in pres the point p moved onto that plane along v
 * (the closest point when v is 0); 1, or 0 when the object has no plane or v runs parallel to it */
NAPA_EXPORT int32_t GMWrapper_GetNormal(int32_t *gmr, float *p, float *v, float *pres, float *vn, int32_t nmax,
                                        const char *opt)
{
    double nv[3], cg[3], len, d = 0, pn = 0, vv = 0, t;
    U(nmax); U(opt);
    newell(*gmr, nv, cg);
    len = napa_sqrt(nv[0] * nv[0] + nv[1] * nv[1] + nv[2] * nv[2]);
    if (len == 0)
        return 0;
    for (int j = 0; j < 3; j++) {
        nv[j] /= len;
        d += nv[j] * cg[j];
        pn += nv[j] * p[j];
        vv += nv[j] * v[j];
    }
    if (v[0] == 0 && v[1] == 0 && v[2] == 0) {
        for (int j = 0; j < 3; j++)
            v[j] = (float)nv[j];
        vv = 1;
    }
    if (vv == 0)
        return 0;
    t = (d - pn) / vv;
    for (int j = 0; j < 3; j++) {
        pres[j] = (float)(p[j] + t * v[j]);
        vn[j] = (float)nv[j];
    }
    return 1;
}

/* 1, 2, 3 when every point has the same x, y or z; else 0 */
NAPA_EXPORT int32_t GMWrapper_GetOrientation(int32_t *obj)
{
    double e[6];
    napa_curve_box(*obj, e);
    for (int j = 0; j < 3; j++)
        if (napa_fabs(e[2 * j + 1] - e[2 * j]) < 1e-6)
            return j + 1;
    return 0;
}

/* a curve taken from a surface keeps it in REAL record OWNER: the surface, the axis and coordinate of the plane */
#define OWNER 1010

void napa_curve_owner(int32_t c, int32_t surface, int32_t axis, double q)
{
    int32_t r = napa_rec_create(c, OWNER, NAPA_REAL, 3, -1);
    napa_rec_set_real(r, 1, surface);
    napa_rec_set_real(r, 2, axis);
    napa_rec_set_real(r, 3, q);
}

/* the surface the curve was taken from (0 if none), with the axis and coordinate of the plane of the section */
NAPA_EXPORT void GMWrapper_GetOwnerSurface(int32_t *gmrs, int32_t *gmros, int32_t *plane, double *qp, int32_t *trrec,
                                           const char *opt)
{
    int32_t r = napa_rec_get(napa_owner(*gmrs), OWNER, 1);
    U(opt);
    *gmros = r ? (int32_t)napa_rec_real(r, 1) : 0;
    *plane = r ? (int32_t)napa_rec_real(r, 2) : 0;
    *qp = r ? napa_rec_real(r, 3) : 0;
    *trrec = 0;
}

NAPA_EXPORT void GMWrapper_GetPartsOfObject(int32_t *gmr, int32_t *namrec, int32_t *gmrrec, int32_t *dmrrec,
                                            int32_t *typrec, int32_t *datrec, const char *opt)
{
    U(gmr); U(namrec); U(gmrrec); U(dmrrec); U(typrec); U(datrec); U(opt);
}

/* the plane of axis code 4 (SetReferencePlane): vn . x + q = 0 */
static double ref_plane[4];

/* where the closed polygons of the object cross the plane, as one curve in c; the number of points */
NAPA_EXPORT int32_t GMWrapper_GetSection(int32_t *obj, int32_t axis, double q, int32_t *c)
{
    double pl[4] = {0, 0, 0, q};
    int32_t m = 0, cap = 0;
    double *out = NULL;
    if (axis >= 1 && axis <= 3)
        pl[axis - 1] = 1;
    else if (axis == 4)
        for (int j = 0; j < 4; j++)
            pl[j] = j < 3 ? ref_plane[j] : -ref_plane[3];
    else
        return 0;
    for (int32_t k = 1;; k++) {
        double *xyz;
        int32_t b = napa_curve_branch(*obj, k), n = napa_curve_points(b, &xyz);
        if (!b)
            break;
        out = realloc(out, sizeof(double) * 3 * (cap += n + 1));
        for (int32_t i = 0; i < n; i++) {
            double *a = xyz + 3 * i, *e = xyz + 3 * ((i + 1) % n);
            double s0 = pl[0] * a[0] + pl[1] * a[1] + pl[2] * a[2] - pl[3];
            double s1 = pl[0] * e[0] + pl[1] * e[1] + pl[2] * e[2] - pl[3];
            if (s0 == 0 || (s0 < 0 && s1 > 0) || (s0 > 0 && s1 < 0)) {
                double t = s0 == 0 ? 0 : s0 / (s0 - s1);
                for (int j = 0; j < 3; j++)
                    out[3 * m + j] = a[j] + t * (e[j] - a[j]);
                m++;
            }
        }
        free(xyz);
    }
    if (m) {
        napa_curve_write(*c, out, m);
        napa_curve_owner(*c, *obj, axis, q);
    }
    free(out);
    return m;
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

/* 1 and a, b, c, d of a x + b y + c z = d (unit normal) when every point is within tol of it */
NAPA_EXPORT int32_t GMWrapper_IsInPlane(int32_t *gmr, double tol, float *vpl)
{
    double nv[3], cg[3], *xyz, len;
    newell(*gmr, nv, cg);
    len = napa_sqrt(nv[0] * nv[0] + nv[1] * nv[1] + nv[2] * nv[2]);
    if (len == 0)
        return 0;
    double d = (nv[0] * cg[0] + nv[1] * cg[1] + nv[2] * cg[2]) / len;
    int32_t n = napa_curve_points(*gmr, &xyz), in = 1;
    for (int32_t i = 0; i < n; i++)
        if (napa_fabs((nv[0] * xyz[3 * i] + nv[1] * xyz[3 * i + 1] + nv[2] * xyz[3 * i + 2]) / len - d) > tol)
            in = 0;
    free(xyz);
    if (in) {
        for (int j = 0; j < 3; j++)
            vpl[j] = (float)(nv[j] / len);
        vpl[3] = (float)d;
    }
    return in;
}

NAPA_EXPORT void GMWrapper_SetReferencePlane(float *vn, double q)
{
    for (int j = 0; j < 3; j++)
        ref_plane[j] = vn[j];
    ref_plane[3] = q;
}

NAPA_EXPORT void GMWrapper_SetRestrictions(float *pl, int32_t npl) { U(pl); U(npl); }
