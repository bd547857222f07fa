/*
 * tpl.c - TPLWrapper group (topology) of the plain stand-in of the native host
 * (see napaapi.c) and the TPL service functions (subsystem 54). The topology
 * of an object is the polygon of the points the store holds for it (curve.c):
 * TPL INIT copies them into the topology description, closed from three points
 * on. A feature is a straight line, from the first to the last point of a
 * stored curve, kept as a further branch of the topology with its name in
 * record 2003: the connected objects that INIT names add the line where their
 * polygon crosses the plane of this one ("N:<name>"), TPL FROMST the stored
 * curves of the steel objects (st.c). The segments are the sides of the
 * polygon, split where a feature ends on one, then the features. A segment
 * list is a REAL record of segment numbers, negative when a segment is run
 * backwards; Select takes the segments whose name matches the filter ("" all).
 * An element collection starts from the polygon and splits it along every
 * feature the include filter names whose both ends lie on it (features do not
 * cross here). Seen along the polygon's normal, an element lies left of the
 * segments it runs forwards. Other calls answer 0 / nothing found.
 */
#include <fnmatch.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "napaapi.h"

#define U(x) (void)(x)
#define NAMES 2003
#define TOL 1e-6
#define NPC 256

typedef struct { double a[3], b[3]; const char *name; } tseg;
typedef struct { tseg *s; int32_t n, nb; } topo_t; /* segments, their number, the polygon's */

static int same(const double *p, const double *q)
{
    double d = 0;
    for (int j = 0; j < 3; j++)
        d += (p[j] - q[j]) * (p[j] - q[j]);
    return d < TOL * TOL;
}

/* p lies on the side a-b, between its ends */
static int on_side(const double *p, const double *a, const double *b)
{
    double l = 0, t = 0, d = 0;
    for (int j = 0; j < 3; j++) {
        l += (b[j] - a[j]) * (b[j] - a[j]);
        t += (p[j] - a[j]) * (b[j] - a[j]);
    }
    if (l == 0 || same(p, a) || same(p, b) || t <= 0 || t >= l)
        return 0;
    for (int j = 0; j < 3; j++)
        d += (a[j] + t / l * (b[j] - a[j]) - p[j]) * (a[j] + t / l * (b[j] - a[j]) - p[j]);
    return d < TOL * TOL;
}

/* the segments of topology td; free t->s */
static void topo(int32_t td, topo_t *t)
{
    double *xyz, *f;
    int32_t n = napa_curve_points(td, &xyz), names = napa_is_desc(td) ? napa_rec_get(td, NAMES, 1) : 0;
    int32_t nf = names ? napa_rec_size(names) : 0, m = 0;
    tseg *feat = malloc(sizeof(tseg) * (nf + 1));
    xyz = realloc(xyz, sizeof(double) * 3 * (n + 2 * nf + 1));
    for (int32_t k = 1; k <= nf; k++) {
        int32_t np = napa_curve_points(napa_curve_branch(td, k + 1), &f);
        if (np >= 2) {
            memcpy(feat[m].a, f, sizeof feat[m].a);
            memcpy(feat[m].b, f + 3 * (np - 1), sizeof feat[m].b);
            feat[m++].name = napa_rec_str(names, k);
        }
        free(f);
    }
    for (int32_t k = 0; k < 2 * m && n >= 3; k++) {
        const double *p = k % 2 ? feat[k / 2].b : feat[k / 2].a;
        for (int32_t i = 0; i < n; i++)
            if (on_side(p, xyz + 3 * i, xyz + 3 * ((i + 1) % n))) {
                memmove(xyz + 3 * (i + 2), xyz + 3 * (i + 1), sizeof(double) * 3 * (n - i - 1));
                memcpy(xyz + 3 * (i + 1), p, sizeof(double) * 3);
                n++;
                break;
            }
    }
    t->nb = n >= 3 ? n : n > 0 ? n - 1 : 0;
    t->n = t->nb + m;
    t->s = malloc(sizeof(tseg) * (t->n + 1));
    for (int32_t i = 0; i < t->nb; i++) {
        memcpy(t->s[i].a, xyz + 3 * i, sizeof t->s[i].a);
        memcpy(t->s[i].b, xyz + 3 * ((i + 1) % n), sizeof t->s[i].b);
        t->s[i].name = "";
    }
    memcpy(t->s + t->nb, feat, sizeof(tseg) * m);
    free(feat);
    free(xyz);
}

/* start a and end b of signed segment number s; 0 if none */
static int seg_of(const topo_t *t, int32_t s, const double **a, const double **b)
{
    int32_t k = s < 0 ? -s : s;
    if (k < 1 || k > t->n)
        return 0;
    *a = s > 0 ? t->s[k - 1].a : t->s[k - 1].b;
    *b = s > 0 ? t->s[k - 1].b : t->s[k - 1].a;
    return 1;
}

/* the same for the segment numbered by element ind (1-based) of slist */
static int seg_ends(const topo_t *t, int32_t slist, int32_t ind, const double **a, const double **b)
{
    if (!napa_is_rec(slist) || ind < 1 || ind > napa_rec_size(slist))
        return 0;
    return seg_of(t, (int32_t)napa_rec_real(slist, ind), a, b);
}

/* box of segment ind of slist, or of all of them (ind 0) */
static void seg_box(int32_t td, int32_t slist, int32_t ind, double *e)
{
    topo_t t;
    const double *a, *b;
    int32_t any = 0;
    int32_t first = ind ? ind : 1, last = ind ? ind : (napa_is_rec(slist) ? napa_rec_size(slist) : 0);
    topo(td, &t);
    for (int j = 0; j < 6; j++)
        e[j] = 0;
    for (int32_t i = first; i <= last; i++)
        if (seg_ends(&t, slist, i, &a, &b))
            for (int j = 0; j < 3; j++) {
                double lo = a[j] < b[j] ? a[j] : b[j], hi = a[j] < b[j] ? b[j] : a[j];
                if (!any || lo < e[2 * j])
                    e[2 * j] = lo;
                if (!any || hi > e[2 * j + 1])
                    e[2 * j + 1] = hi;
                if (j == 2)
                    any = 1;
            }
    free(t.s);
}

/* Newell normal (length 2 x area) and centre of the polygon of the start points of the slist segments */
static double loop_area(const topo_t *t, int32_t slist, double *nv, double *cg)
{
    const double *a, *b;
    int32_t m = napa_is_rec(slist) ? napa_rec_size(slist) : 0, n = 0;
    double *xyz = malloc(3 * sizeof(double) * (m ? m : 1));
    for (int32_t i = 1; i <= m; i++)
        if (seg_ends(t, slist, i, &a, &b)) {
            for (int j = 0; j < 3; j++)
                xyz[3 * n + j] = a[j];
            n++;
        }
    double area = napa_newell(xyz, n, nv, cg);
    free(xyz);
    return area;
}

static double seg_area(int32_t td, int32_t slist, double *nv, double *cg)
{
    topo_t t;
    topo(td, &t);
    double area = loop_area(&t, slist, nv, cg);
    free(t.s);
    return area;
}

/* the element record (segment numbers) of element ind (1-based) of element description ed, 0 if none */
static int32_t element(int32_t ed, int32_t ind)
{
    int32_t list = napa_is_desc(ed) ? napa_rec_get(ed, 1, 1) : 0;
    return list && ind >= 1 && ind <= napa_rec_size(list) ? (int32_t)napa_rec_int(list, ind) : 0;
}

static int32_t elements(int32_t ed)
{
    int32_t list = napa_is_desc(ed) ? napa_rec_get(ed, 1, 1) : 0;
    return list ? napa_rec_size(list) : 0;
}

/* 1 when point p lies inside the polygon of element el (seen along its main normal axis) */
static int inside(const topo_t *t, int32_t el, const double *p)
{
    double nv[3], cg[3];
    const double *a, *b;
    int32_t in = 0, u = 0, v = 1;
    loop_area(t, el, nv, cg);
    if (napa_fabs(nv[0]) >= napa_fabs(nv[1]) && napa_fabs(nv[0]) >= napa_fabs(nv[2]))
        u = 1, v = 2;
    else if (napa_fabs(nv[1]) >= napa_fabs(nv[2]))
        u = 0, v = 2;
    for (int32_t i = 1; i <= napa_rec_size(el); i++)
        if (seg_ends(t, el, i, &a, &b) && (a[v] > p[v]) != (b[v] > p[v]) &&
            p[u] < a[u] + (p[v] - a[v]) * (b[u] - a[u]) / (b[v] - a[v]))
            in = !in;
    return in;
}

/* the points where plane pl (a x + b y + c z = d) crosses the n points (closed: a polygon); at most two to out */
static int cut(const double *xyz, int32_t n, int closed, const double *pl, double *out)
{
    int m = 0;
    for (int32_t i = 0; i + 1 < n || (closed && i < n); i++) {
        const double *p = xyz + 3 * i, *q = xyz + 3 * ((i + 1) % n);
        double fp = pl[0] * p[0] + pl[1] * p[1] + pl[2] * p[2] - pl[3];
        double fq = pl[0] * q[0] + pl[1] * q[1] + pl[2] * q[2] - pl[3];
        if ((fp < 0) == (fq < 0) || m == 2)
            continue;
        for (int j = 0; j < 3; j++)
            out[3 * m + j] = p[j] + fp / (fp - fq) * (q[j] - p[j]);
        if (m == 0 || !same(out, out + 3))
            m++;
    }
    return m;
}

/* adds feature name, the line from a to b, to topology td */
static void feature(int32_t td, const char *name, const double *a, const double *b)
{
    double p[6];
    int32_t names = napa_rec_get(td, NAMES, 1);
    if (!names)
        names = napa_rec_create(td, NAMES, NAPA_STRING, 0, -1);
    memcpy(p, a, sizeof(double) * 3);
    memcpy(p + 3, b, sizeof(double) * 3);
    napa_curve_write(td, p, 2);
    napa_rec_set_str(names, napa_rec_size(names) + 1, name);
}

/* the stored curve c as feature name of topology td (TPL FROMST, st.c) */
void napa_tpl_feature(int32_t td, const char *name, int32_t c)
{
    double *xyz;
    int32_t n = napa_curve_points(c, &xyz);
    if (n >= 2)
        feature(td, name, xyz, xyz + 3 * (n - 1));
    free(xyz);
}

/* name matches one of the alternatives of filter "A|B*|..." */
static int matches(const char *name, const char *filter)
{
    char alt[256];
    while (*filter) {
        size_t l = strcspn(filter, "|");
        snprintf(alt, sizeof alt, "%.*s", (int)l, filter);
        if (fnmatch(alt, name, 0) == 0)
            return 1;
        filter += l + (filter[l] == '|');
    }
    return 0;
}

/* INIT(name, nset, tdescr, tol, opt): the topology of the stored object name, with the line where
 * the polygon of each object named in record nset crosses its plane as feature "N:<object>" */
static void sf_init(napa_sf *a)
{
    const char *name = napa_sf_str(a, 1);
    int32_t d = napa_desc_find(name), nset = napa_sf_handle(a, 2), td = napa_sf_handle(a, 3);
    double *xyz, *c, nv[3] = {0, 0, 0}, pl[4], x[6], len;
    int32_t n = d ? napa_curve_points(d, &xyz) : 0;
    if (!d) {
        napa_raise(3, 1002, 54, "object missing");
        return;
    }
    if (n)
        napa_curve_write(td, xyz, n);
    for (int32_t i = 0; i < n && n >= 3; i++) {
        const double *p = xyz + 3 * i, *q = xyz + 3 * ((i + 1) % n);
        nv[0] += (p[1] - q[1]) * (p[2] + q[2]);
        nv[1] += (p[2] - q[2]) * (p[0] + q[0]);
        nv[2] += (p[0] - q[0]) * (p[1] + q[1]);
    }
    len = napa_sqrt(nv[0] * nv[0] + nv[1] * nv[1] + nv[2] * nv[2]);
    for (int32_t k = 1; len > 0 && napa_is_rec(nset) && k <= napa_rec_size(nset); k++) {
        const char *other = napa_rec_str(nset, k);
        int32_t m = other ? napa_curve_points(napa_desc_find(other), &c) : 0;
        char fname[300];
        for (int j = 0; j < 3; j++)
            pl[j] = nv[j] / len;
        pl[3] = pl[0] * xyz[0] + pl[1] * xyz[1] + pl[2] * xyz[2];
        if (m && cut(c, m, m >= 3, pl, x) == 2) {
            snprintf(fname, sizeof fname, "N:%s", other);
            feature(td, fname, x, x + 3);
        }
        if (m)
            free(c);
    }
    free(xyz);
    napa_sf_ret_num(a, 0);
}

/* OBJECTS: answered empty */
static void sf_none(napa_sf *a) { napa_sf_ret_num(a, 0); }

/* FEATURES(td, slist, ind, filter, rec, opt): the names of segment ind of slist (0 = every one) that
 * match filter ("" all) go to rec, their count is answered; a side of the polygon has none */
static void sf_features(napa_sf *a)
{
    topo_t t;
    int32_t slist = napa_sf_handle(a, 2), ind = (int32_t)napa_sf_num(a, 3), rec = napa_sf_handle(a, 5), n = 0;
    int32_t last = ind ? ind : (napa_is_rec(slist) ? napa_rec_size(slist) : 0);
    const char *filter = napa_sf_str(a, 4);
    topo(napa_sf_handle(a, 1), &t);
    for (int32_t i = ind ? ind : 1; i <= last && napa_is_rec(slist) && i <= napa_rec_size(slist); i++) {
        int32_t k = (int32_t)napa_fabs(napa_rec_real(slist, i));
        if (k >= 1 && k <= t.n && t.s[k - 1].name[0] && (!filter[0] || matches(t.s[k - 1].name, filter)))
            napa_rec_set_str(rec, ++n, t.s[k - 1].name);
    }
    free(t.s);
    napa_sf_ret_num(a, n);
}

/* SELECTE(td, el, filter, slist, opt): the segments whose name matches filter ("" all) and whose
 * middle lies inside the polygon of element el, not on it, go to slist; their count is answered */
static void sf_selecte(napa_sf *a)
{
    topo_t t;
    int32_t el = napa_sf_handle(a, 2), out = napa_sf_handle(a, 4), n = 0;
    const char *filter = napa_sf_str(a, 3);
    topo(napa_sf_handle(a, 1), &t);
    for (int32_t i = 1; napa_is_rec(el) && i <= t.n; i++) {
        double m[3];
        int on = 0;
        for (int j = 0; j < 3; j++)
            m[j] = (t.s[i - 1].a[j] + t.s[i - 1].b[j]) / 2;
        for (int32_t k = 1; k <= napa_rec_size(el); k++)
            on = on || napa_fabs(napa_rec_real(el, k)) == i;
        if (!on && (!filter[0] || matches(t.s[i - 1].name, filter)) && inside(&t, el, m))
            napa_rec_set_real(out, ++n, i);
    }
    free(t.s);
    napa_sf_ret_num(a, n);
}

/* NEIGHBOR(td, ed, slist, ind, rec, opt): the elements of ed that hold segment ind of slist, on its
 * left ("L"), right ("R") or either side, go to rec as element number x 1000 + place in the element */
static void sf_neighbor(napa_sf *a)
{
    int32_t ed = napa_sf_handle(a, 2), slist = napa_sf_handle(a, 3), ind = (int32_t)napa_sf_num(a, 4);
    int32_t rec = napa_sf_handle(a, 5), n = 0;
    const char *opt = napa_sf_str(a, 6);
    int32_t s = napa_is_rec(slist) && ind >= 1 && ind <= napa_rec_size(slist) ? (int32_t)napa_rec_real(slist, ind) : 0;
    for (int32_t i = 1; s && i <= elements(ed); i++) {
        int32_t el = element(ed, i);
        for (int32_t k = 1; k <= napa_rec_size(el); k++) {
            int32_t e = (int32_t)napa_rec_real(el, k);
            if ((e == s && !strchr(opt, 'R')) || (e == -s && !strchr(opt, 'L')))
                napa_rec_set_int(rec, ++n, i * 1000 + k);
        }
    }
    napa_sf_ret_num(a, n);
}

__attribute__((constructor)) static void register_tpl_sfs(void)
{
    napa_sf_register("TPL", "INIT", sf_init);
    napa_sf_register("TPL", "FEATURES", sf_features);
    napa_sf_register("TPL", "SELECTE", sf_selecte);
    napa_sf_register("TPL", "OBJECTS", sf_none);
    napa_sf_register("TPL", "NEIGHBOR", sf_neighbor);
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

/* the number of the first element of ed whose polygon holds the point, else 0 */
NAPA_EXPORT int32_t TPLWrapper_FindElement(int32_t *td, int32_t *ed, int32_t ornt, float *temp, const char *opt)
{
    topo_t t;
    double p[3] = {temp[0], temp[1], temp[2]};
    int32_t found = 0;
    U(ornt); U(opt);
    topo(*td, &t);
    for (int32_t i = 1; i <= elements(*ed) && !found; i++)
        if (inside(&t, element(*ed, i), p))
            found = i;
    free(t.s);
    return found;
}

NAPA_EXPORT void TPLWrapper_GetBBoxFromED(int32_t *ed, int32_t ind, float *box)
{
    double e[6];
    int32_t top = napa_is_desc(*ed) ? napa_rec_get(*ed, 2, 1) : 0;
    seg_box(top ? (int32_t)napa_rec_int(top, 1) : 0, element(*ed, ind), 0, e);
    for (int j = 0; j < 6; j++)
        box[j] = (float)e[j];
}

/* the outline of the stored object *gmr, its points closed back to the first, as a curve in *curve
 * that keeps *gmr as its owner; 1, or 0 when it has fewer than three points */
NAPA_EXPORT int32_t TPLWrapper_GetBoundaryCurve(int32_t *gmr, int32_t bnr, int32_t *curve, int32_t cdescr)
{
    double *xyz;
    int32_t n = napa_curve_points(*gmr, &xyz);
    U(bnr); U(cdescr);
    if (n >= 3) {
        xyz = realloc(xyz, sizeof(double) * 3 * (n + 1));
        memcpy(xyz + 3 * n, xyz, sizeof(double) * 3);
        napa_curve_write(*curve, xyz, n + !same(xyz, xyz + 3 * (n - 1)));
        napa_curve_owner(*curve, *gmr, 0, 0);
    }
    free(xyz);
    return n >= 3;
}

/* segment ind of slist (0 = every one, in order) as a curve in -*rnc; 1, or 0 when there is none */
NAPA_EXPORT int32_t TPLWrapper_GetCurveFromSegment(int32_t *td, int32_t *slist, int32_t ind, const char *rname,
                                                   int32_t *rnc, int32_t plane, const char *opt)
{
    topo_t t;
    double *out;
    const double *a, *b;
    int32_t m = 0, last = ind ? ind : (napa_is_rec(*slist) ? napa_rec_size(*slist) : 0);
    U(rname); U(plane); U(opt);
    topo(*td, &t);
    out = malloc(sizeof(double) * 3 * (2 * last + 2));
    for (int32_t i = ind ? ind : 1; i <= last; i++)
        if (seg_ends(&t, *slist, i, &a, &b)) {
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
    free(t.s);
    return m > 0;
}

NAPA_EXPORT int32_t TPLWrapper_GetElementsByPlate(int32_t *ed, const char *stid, int32_t *elist, const char *opt)
{
    U(ed); U(stid); U(elist); U(opt);
    return 0;
}

/* the elements of ed that hold the centre of element slist (opt "GE"), or whose centre slist holds
 * (with "I"), go to elist by number; their count is answered */
NAPA_EXPORT int32_t TPLWrapper_InclElement(int32_t *td, int32_t *ed, int32_t *slist, int32_t ind, int32_t *elist,
                                           const char *opt)
{
    topo_t t;
    double nv[3], cg[3];
    int32_t n = 0;
    U(ind);
    topo(*td, &t);
    loop_area(&t, *slist, nv, cg);
    for (int32_t i = 1; i <= elements(*ed); i++) {
        double nv2[3], cg2[3];
        loop_area(&t, element(*ed, i), nv2, cg2);
        if (strchr(opt, 'I') ? inside(&t, *slist, cg2) : inside(&t, element(*ed, i), cg))
            napa_rec_set_int(*elist, ++n, i);
    }
    free(t.s);
    return n;
}

NAPA_EXPORT void TPLWrapper_Lengths(int32_t *td, int32_t *slist, int32_t *lrec, const char *opt)
{
    topo_t t;
    const double *a, *b;
    U(opt);
    topo(*td, &t);
    for (int32_t i = 1; napa_is_rec(*slist) && i <= napa_rec_size(*slist); i++)
        if (seg_ends(&t, *slist, i, &a, &b)) {
            double d = 0;
            for (int j = 0; j < 3; j++)
                d += (b[j] - a[j]) * (b[j] - a[j]);
            napa_rec_set_real(*lrec, i, napa_sqrt(d));
        }
    free(t.s);
}

/* -i: the start, +i: the end of segment i of slist */
NAPA_EXPORT int32_t TPLWrapper_Node(int32_t *td, int32_t *slist, int32_t ind, double *x, double *y, double *z,
                                    const char *opt)
{
    topo_t t;
    const double *a, *b;
    int32_t ok;
    U(opt);
    topo(*td, &t);
    ok = seg_ends(&t, *slist, ind < 0 ? -ind : ind, &a, &b);
    *x = *y = *z = 0;
    if (ok) {
        const double *p = ind < 0 ? a : b;
        *x = p[0];
        *y = p[1];
        *z = p[2];
    }
    free(t.s);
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

/* the section of the slist polygon by the plane of REAL record *axis (a x + b y + c z + d = 0), or
 * the part of curve -*axis inside it, as a curve in -*rnc; 1, or 0 when there is none */
NAPA_EXPORT int32_t TPLWrapper_Section(int32_t *td, int32_t *slist, int32_t *axis, double coord, const char *rname,
                                       int32_t *rnc, const char *opt)
{
    topo_t t;
    const double *a, *b;
    double nv[3], cg[3], pl[4], *xyz, *out;
    int32_t m = napa_is_rec(*slist) ? napa_rec_size(*slist) : 0, n = 0, k = 0;
    U(coord); U(rname); U(opt);
    topo(*td, &t);
    loop_area(&t, *slist, nv, cg);
    if (*axis > 0) {
        xyz = malloc(sizeof(double) * 3 * (m + 1));
        for (int32_t i = 1; i <= m; i++)
            if (seg_ends(&t, *slist, i, &a, &b))
                memcpy(xyz + 3 * n++, a, sizeof(double) * 3);
        for (int j = 0; j < 4; j++)
            pl[j] = napa_is_rec(*axis) && napa_rec_size(*axis) >= 4 ? napa_rec_real(*axis, j + 1) : 0;
        pl[3] = -pl[3];
        out = malloc(sizeof(double) * 6);
        k = cut(xyz, n, 1, pl, out) == 2 ? 2 : 0;
    } else {
        /* each piece of the curve kept where it lies left of every side (seen along the normal) */
        n = napa_curve_points(-*axis, &xyz);
        out = malloc(sizeof(double) * 3 * (2 * n + 1));
        for (int32_t i = 0; i + 1 < n; i++) {
            const double *p = xyz + 3 * i, *q = xyz + 3 * (i + 1);
            double t0 = 0, t1 = 1;
            for (int32_t s = 1; s <= m && t0 < t1; s++)
                if (seg_ends(&t, *slist, s, &a, &b)) {
                    double e[3] = {b[0] - a[0], b[1] - a[1], b[2] - a[2]}, f[2];
                    for (int w = 0; w < 2; w++) {
                        const double *r = w ? q : p;
                        double v[3] = {r[0] - a[0], r[1] - a[1], r[2] - a[2]};
                        f[w] = (e[1] * v[2] - e[2] * v[1]) * nv[0] + (e[2] * v[0] - e[0] * v[2]) * nv[1] +
                               (e[0] * v[1] - e[1] * v[0]) * nv[2];
                    }
                    if (f[0] < 0 && f[1] < 0)
                        t1 = -1;
                    else if (f[0] < 0 && f[0] / (f[0] - f[1]) > t0)
                        t0 = f[0] / (f[0] - f[1]);
                    else if (f[1] < 0 && f[0] / (f[0] - f[1]) < t1)
                        t1 = f[0] / (f[0] - f[1]);
                }
            for (int w = 0; w < 2 && t0 < t1; w++) {
                double tw = w ? t1 : t0;
                for (int j = 0; j < 3; j++)
                    out[3 * k + j] = p[j] + tw * (q[j] - p[j]);
                if (k == 0 || !same(out + 3 * k, out + 3 * (k - 1)))
                    k++;
            }
        }
        k = k >= 2 ? k : 0;
    }
    if (k)
        napa_curve_write(-*rnc, out, k);
    free(out);
    free(xyz);
    free(t.s);
    return k > 0;
}

/* the segments whose name matches filter sel ("" every segment) */
NAPA_EXPORT int32_t TPLWrapper_Select(int32_t *td, const char *sel, int32_t *list, const char *opt)
{
    topo_t t;
    int32_t n = 0;
    U(opt);
    topo(*td, &t);
    for (int32_t i = 1; i <= t.n; i++)
        if (!sel[0] || matches(t.s[i - 1].name, sel))
            napa_rec_set_real(*list, ++n, i);
    free(t.s);
    return n;
}

/* the position in loop p (n signed segments) of the segment that starts at q, -1 if none */
static int32_t starts_at(const topo_t *t, const int32_t *p, int32_t n, const double *q)
{
    const double *a, *b;
    for (int32_t i = 0; i < n; i++)
        if (seg_of(t, p[i], &a, &b) && same(a, q))
            return i;
    return -1;
}

/* the elements: the polygon split along each feature that ifilter names ("" all) and efilter does
 * not; record 1 of ed holds the element records, record 2 the topology */
NAPA_EXPORT void TPLWrapper_TplElements(int32_t *td, const char *ifilter, const char *efilter, int32_t *ed,
                                        int32_t *temp, int32_t *nelem, const char *opt)
{
    topo_t t;
    static int32_t pc[NPC][NPC], len[NPC];
    int32_t np = 0, list = napa_rec_create(*ed, 1, NAPA_INT, 0, -1);
    U(opt);
    napa_rec_set_int(napa_rec_create(*ed, 2, NAPA_INT, 0, -1), 1, *td);
    topo(*td, &t);
    if (t.nb > 0 && t.nb < NPC) {
        for (int32_t i = 0; i < t.nb; i++)
            pc[0][i] = i + 1;
        len[0] = t.nb;
        np = 1;
    }
    for (int32_t f = t.nb + 1; f <= t.n && np; f++) {
        const tseg *s = &t.s[f - 1];
        if ((ifilter[0] && !matches(s->name, ifilter)) || (efilter[0] && matches(s->name, efilter)))
            continue;
        for (int32_t k = 0; k < np && np < NPC; k++) {
            int32_t i = starts_at(&t, pc[k], len[k], s->a), j = starts_at(&t, pc[k], len[k], s->b), n = len[k], m = 0;
            int32_t cut_[NPC];
            if (i < 0 || j < 0 || (i + 1) % n == j || (j + 1) % n == i || n + 2 > NPC)
                continue;
            /* the part from b round to a, closed by the feature a -> b; the rest closed by b -> a */
            for (int32_t q = j; q != i; q = (q + 1) % n)
                pc[np][m++] = pc[k][q];
            pc[np][m++] = f;
            len[np++] = m;
            m = 0;
            for (int32_t q = i; q != j; q = (q + 1) % n)
                cut_[m++] = pc[k][q];
            cut_[m++] = -f;
            memcpy(pc[k], cut_, sizeof(int32_t) * m);
            len[k] = m;
            break;
        }
    }
    for (int32_t k = 0; k < np; k++) {
        int32_t el = napa_rec_create(*ed, 3, NAPA_REAL, 0, -1);
        for (int32_t i = 0; i < len[k]; i++)
            napa_rec_set_real(el, i + 1, pc[k][i]);
        napa_rec_set_int(list, k + 1, el);
    }
    free(t.s);
    *nelem = np;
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
