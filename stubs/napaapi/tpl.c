/*
 * tpl.c - TPLWrapper group (topology) of the plain stand-in of the native host
 * (see napaapi.c) and the TPL service functions (subsystem 54). The topology
 * of an object is the closed polygon of the points the store holds for it
 * (curve.c): TPL INIT copies them into the topology description, segment k runs
 * from point k to point k+1 (the last back to the first). A segment list is a
 * REAL record of segment numbers; Select takes every segment, whatever the
 * filter (the stand-in holds no features), and the element collection holds one
 * element, the whole polygon. Other calls answer 0 / nothing found.
 */
#include <stdlib.h>
#include "napaapi.h"

#define U(x) (void)(x)

/* the points of topology td and its number of segments */
static int32_t topo(int32_t td, double **xyz, int32_t *nseg)
{
    int32_t n = napa_curve_points(td, xyz);
    *nseg = n >= 3 ? n : n > 0 ? n - 1 : 0;
    return n;
}

/* start a and end b of the segment numbered by element ind (1-based) of slist; 0 if none */
static int seg_ends(const double *xyz, int32_t n, int32_t nseg, int32_t slist, int32_t ind, const double **a,
                    const double **b)
{
    if (!napa_is_rec(slist) || ind < 1 || ind > napa_rec_size(slist))
        return 0;
    int32_t s = (int32_t)napa_rec_real(slist, ind);
    if (s < 1 || s > nseg)
        return 0;
    *a = xyz + 3 * (s - 1);
    *b = xyz + 3 * (s % n);
    return 1;
}

/* box of segment ind of slist, or of all of them (ind 0) */
static void seg_box(int32_t td, int32_t slist, int32_t ind, double *e)
{
    double *xyz;
    const double *a, *b;
    int32_t nseg, n = topo(td, &xyz, &nseg), any = 0;
    int32_t first = ind ? ind : 1, last = ind ? ind : (napa_is_rec(slist) ? napa_rec_size(slist) : 0);
    for (int j = 0; j < 6; j++)
        e[j] = 0;
    for (int32_t i = first; i <= last; i++)
        if (seg_ends(xyz, n, nseg, slist, i, &a, &b))
            for (int j = 0; j < 3; j++) {
                double lo = a[j] < b[j] ? a[j] : b[j], hi = a[j] < b[j] ? b[j] : a[j];
                if (!any || lo < e[2 * j])
                    e[2 * j] = lo;
                if (!any || hi > e[2 * j + 1])
                    e[2 * j + 1] = hi;
                if (j == 2)
                    any = 1;
            }
    free(xyz);
}

/* Newell normal (length 2 x area) and centre of the polygon of the start points of the slist segments */
static double seg_area(int32_t td, int32_t slist, double *nv, double *cg)
{
    double *xyz;
    const double *a, *b, *a2, *b2;
    int32_t nseg, n = topo(td, &xyz, &nseg), m = napa_is_rec(slist) ? napa_rec_size(slist) : 0;
    for (int j = 0; j < 3; j++)
        nv[j] = cg[j] = 0;
    for (int32_t i = 1; i <= m; i++)
        if (seg_ends(xyz, n, nseg, slist, i, &a, &b) && seg_ends(xyz, n, nseg, slist, i % m + 1, &a2, &b2)) {
            nv[0] += (a[1] - a2[1]) * (a[2] + a2[2]);
            nv[1] += (a[2] - a2[2]) * (a[0] + a2[0]);
            nv[2] += (a[0] - a2[0]) * (a[1] + a2[1]);
            for (int j = 0; j < 3; j++)
                cg[j] += a[j] / m;
        }
    free(xyz);
    return napa_sqrt(nv[0] * nv[0] + nv[1] * nv[1] + nv[2] * nv[2]) / 2;
}

/* the element record (segment numbers) of element ind (1-based) of element description ed, 0 if none */
static int32_t element(int32_t ed, int32_t ind)
{
    int32_t list = napa_is_desc(ed) ? napa_rec_get(ed, 1, 1) : 0;
    return list && ind >= 1 && ind <= napa_rec_size(list) ? (int32_t)napa_rec_int(list, ind) : 0;
}

/* INIT(name, nset, tdescr, tol, opt): the topology of the stored object name */
static void sf_init(napa_sf *a)
{
    int32_t d = napa_desc_find(napa_sf_str(a, 1)), td = napa_sf_handle(a, 3);
    double *xyz;
    int32_t n = d ? napa_curve_points(d, &xyz) : 0;
    if (!d) {
        napa_raise(3, 1002, 54, "object missing");
        return;
    }
    if (n)
        napa_curve_write(td, xyz, n);
    free(xyz);
    napa_sf_ret_num(a, 0);
}

/* FEATURES, OBJECTS: the stand-in holds no features */
static void sf_none(napa_sf *a) { napa_sf_ret_num(a, 0); }

__attribute__((constructor)) static void register_tpl_sfs(void)
{
    napa_sf_register("TPL", "INIT", sf_init);
    napa_sf_register("TPL", "FEATURES", sf_none);
    napa_sf_register("TPL", "OBJECTS", sf_none);
}

NAPA_EXPORT void TPLWrapper_Bbox(int32_t *td, int32_t *slist, int32_t ind, float *lim)
{
    double e[6];
    seg_box(*td, *slist, ind, e);
    for (int j = 0; j < 6; j++)
        lim[j] = (float)e[j];
}

NAPA_EXPORT void TPLWrapper_Count(int32_t *rt, int32_t *npart, int32_t opt)
{
    U(opt);
    *npart = napa_is_rec(*rt) ? napa_rec_size(*rt) : 0;
}

/* 1 when the point lies inside the polygon of the element (seen along its main normal axis), else 0 */
NAPA_EXPORT int32_t TPLWrapper_FindElement(int32_t *td, int32_t *ed, int32_t ornt, float *temp, const char *opt)
{
    double nv[3], cg[3], *xyz;
    const double *a, *b;
    int32_t el = element(*ed, 1), nseg, n, inside = 0, u = 0, v = 1;
    U(ornt); U(opt);
    if (!el)
        return 0;
    seg_area(*td, el, nv, cg);
    if (napa_fabs(nv[0]) >= napa_fabs(nv[1]) && napa_fabs(nv[0]) >= napa_fabs(nv[2]))
        u = 1, v = 2;
    else if (napa_fabs(nv[1]) >= napa_fabs(nv[2]))
        u = 0, v = 2;
    n = topo(*td, &xyz, &nseg);
    for (int32_t i = 1; i <= napa_rec_size(el); i++)
        if (seg_ends(xyz, n, nseg, el, i, &a, &b) && (a[v] > temp[v]) != (b[v] > temp[v]) &&
            temp[u] < a[u] + (temp[v] - a[v]) * (b[u] - a[u]) / (b[v] - a[v]))
            inside = !inside;
    free(xyz);
    return inside;
}

NAPA_EXPORT void TPLWrapper_GetBBoxFromED(int32_t *ed, int32_t ind, float *box)
{
    double e[6];
    int32_t top = napa_is_desc(*ed) ? napa_rec_get(*ed, 2, 1) : 0;
    seg_box(top ? (int32_t)napa_rec_int(top, 1) : 0, element(*ed, ind), 0, e);
    for (int j = 0; j < 6; j++)
        box[j] = (float)e[j];
}

NAPA_EXPORT int32_t TPLWrapper_GetBoundaryCurve(int32_t *gmr, int32_t bnr, int32_t *curve, int32_t cdescr)
{
    U(gmr); U(bnr); U(curve); U(cdescr);
    return 0;
}

/* segment ind of slist (0 = every one, in order) as a curve in -*rnc; 1, or 0 when there is none */
NAPA_EXPORT int32_t TPLWrapper_GetCurveFromSegment(int32_t *td, int32_t *slist, int32_t ind, const char *rname,
                                                   int32_t *rnc, int32_t plane, const char *opt)
{
    double *xyz, *out;
    const double *a, *b;
    int32_t nseg, n = topo(*td, &xyz, &nseg), m = 0, last = ind ? ind : (napa_is_rec(*slist) ? napa_rec_size(*slist) : 0);
    U(rname); U(plane); U(opt);
    out = malloc(sizeof(double) * 3 * (2 * last + 2));
    for (int32_t i = ind ? ind : 1; i <= last; i++)
        if (seg_ends(xyz, n, nseg, *slist, i, &a, &b)) {
            for (int j = 0; j < 3 && m == 0; j++)
                out[j] = a[j];
            m = m ? m : 1;
            for (int j = 0; j < 3; j++)
                out[3 * m + j] = b[j];
            m++;
        }
    if (m)
        napa_curve_write(-*rnc, out, m);
    free(out);
    free(xyz);
    return m > 0;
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
    double *xyz;
    const double *a, *b;
    int32_t nseg, n = topo(*td, &xyz, &nseg);
    U(opt);
    for (int32_t i = 1; napa_is_rec(*slist) && i <= napa_rec_size(*slist); i++)
        if (seg_ends(xyz, n, nseg, *slist, i, &a, &b)) {
            double d = 0;
            for (int j = 0; j < 3; j++)
                d += (b[j] - a[j]) * (b[j] - a[j]);
            napa_rec_set_real(*lrec, i, napa_sqrt(d));
        }
    free(xyz);
}

/* -i: the start, +i: the end of segment i of slist */
NAPA_EXPORT int32_t TPLWrapper_Node(int32_t *td, int32_t *slist, int32_t ind, double *x, double *y, double *z,
                                    const char *opt)
{
    double *xyz;
    const double *a, *b;
    int32_t nseg, n = topo(*td, &xyz, &nseg), ok = seg_ends(xyz, n, nseg, *slist, ind < 0 ? -ind : ind, &a, &b);
    U(opt);
    *x = *y = *z = 0;
    if (ok) {
        const double *p = ind < 0 ? a : b;
        *x = p[0];
        *y = p[1];
        *z = p[2];
    }
    free(xyz);
    return ok;
}

/* unit normal and d of n . x = d of the slist polygon; ier 1 when it has no area */
NAPA_EXPORT void TPLWrapper_NormalOfElement(int32_t *td, int32_t *slist, double *vnx, double *vny, double *vnz,
                                            double *area, const char *opt, int32_t *ier)
{
    double nv[3], cg[3], len = 2 * seg_area(*td, *slist, nv, cg);
    U(opt);
    *vnx = *vny = *vnz = *area = 0;
    *ier = len == 0;
    if (len > 0) {
        *vnx = nv[0] / len;
        *vny = nv[1] / len;
        *vnz = nv[2] / len;
        *area = *vnx * cg[0] + *vny * cg[1] + *vnz * cg[2];
    }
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
    double *xyz;
    int32_t nseg;
    U(sel); U(opt);
    topo(*td, &xyz, &nseg);
    free(xyz);
    for (int32_t i = 1; i <= nseg; i++)
        napa_rec_set_real(*list, i, i);
    return nseg;
}

/* one element, the whole polygon: record 1 of ed holds the element records, record 2 the topology */
NAPA_EXPORT void TPLWrapper_TplElements(int32_t *td, const char *ifilter, const char *efilter, int32_t *ed,
                                        int32_t *temp, int32_t *nelem, const char *opt)
{
    double *xyz;
    int32_t nseg, list = napa_rec_create(*ed, 1, NAPA_INT, 0, -1);
    U(ifilter); U(efilter); U(opt);
    napa_rec_set_int(napa_rec_create(*ed, 2, NAPA_INT, 0, -1), 1, *td);
    topo(*td, &xyz, &nseg);
    free(xyz);
    *nelem = 0;
    if (nseg > 0) {
        int32_t el = napa_rec_create(*ed, 3, NAPA_REAL, 0, -1);
        for (int32_t i = 1; i <= nseg; i++)
            napa_rec_set_real(el, i, i);
        napa_rec_set_int(list, 1, el);
        *nelem = 1;
    }
    napa_st_element_plates(*td, *ed, *nelem);
    *temp = list;
}

/* area, and the centre in ca[0..2] */
NAPA_EXPORT void TPLWrapper_Tpl_area(int32_t *td, int32_t *slist, double *area, float *ca, const char *opt)
{
    double nv[3], cg[3];
    U(opt);
    *area = seg_area(*td, *slist, nv, cg);
    for (int j = 0; j < 3; j++)
        ca[j] = (float)cg[j];
}

/* the same for element number element of ed (0 = the first) */
NAPA_EXPORT void TPLWrapper_Tpl_area2(int32_t *ed, int32_t *td, int32_t element_nr, double *area, float *ca, double ptol,
                                      double dtol, double atol, double rtol, const char *opt)
{
    int32_t el = element(*ed, element_nr ? element_nr : 1);
    U(ptol); U(dtol); U(atol); U(rtol);
    *area = 0;
    if (el)
        TPLWrapper_Tpl_area(td, &el, area, ca, opt);
}
