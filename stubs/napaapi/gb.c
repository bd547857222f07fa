/*
 * gb.c - GBWrapper group (curves) of the plain stand-in of the native host (see
 * napaapi.c). Calls on point arrays are computed from their inputs (plane and
 * space coordinates, circle through three points, signed area). Calls on a
 * curve handle answer from the points the store holds for it (curve.c):
 * straight segments between the points, parameters 1-based.
 */
#include <stdlib.h>
#include "napaapi.h"

#define U(x) (void)(x)

/* p appended to the m points of out unless it repeats the last one */
static void put(double *out, int32_t *m, const double *p)
{
    if (*m > 0 && out[3 * (*m - 1)] == p[0] && out[3 * (*m - 1) + 1] == p[1] && out[3 * (*m - 1) + 2] == p[2])
        return;
    for (int j = 0; j < 3; j++)
        out[3 * *m + j] = p[j];
    (*m)++;
}

/* t of the point of the line a + t (b - a) nearest p (0 when a = b), kept within 0..1 if clamp;
 * the squared distance of p from that point in d2 */
static double nearest_t(const double *a, const double *b, const double *p, int clamp, double *d2)
{
    double ab = 0, ap = 0, t;
    for (int j = 0; j < 3; j++) {
        ab += (b[j] - a[j]) * (b[j] - a[j]);
        ap += (p[j] - a[j]) * (b[j] - a[j]);
    }
    t = ab > 0 ? ap / ab : 0;
    if (clamp)
        t = t < 0 ? 0 : t > 1 ? 1 : t;
    *d2 = 0;
    for (int j = 0; j < 3; j++) {
        double e = a[j] + t * (b[j] - a[j]) - p[j];
        *d2 += e * e;
    }
    return t;
}

/* the distance of p from the n points as a polyline; the parameter k and the point q nearest p */
double napa_curve_nearest(const double *xyz, int32_t n, const double *p, double *k, double *q)
{
    double best = -1, d2;
    *k = 0;
    for (int32_t i = 0; i < n; i++) {
        const double *a = xyz + 3 * i, *b = i + 1 < n ? a + 3 : a;
        double t = nearest_t(a, b, p, 1, &d2);
        if (best < 0 || d2 < best) {
            best = d2;
            *k = i + 1 + t;
            for (int j = 0; j < 3; j++)
                q[j] = a[j] + t * (b[j] - a[j]);
        }
    }
    return best < 0 ? 0 : napa_sqrt(best);
}

/* the squared distance of the segments a-b and c-d; s and t (0..1) of its nearest points along them */
double napa_segments_nearest(const double *a, const double *b, const double *c, const double *d, double *s, double *t)
{
    double u[3], v[3], w[3], uu = 0, uv = 0, vv = 0, uw = 0, vw = 0, den, d2, e;
    const double *end[4] = {a, b, c, d};
    for (int j = 0; j < 3; j++) {
        u[j] = b[j] - a[j];
        v[j] = d[j] - c[j];
        w[j] = a[j] - c[j];
        uu += u[j] * u[j];
        uv += u[j] * v[j];
        vv += v[j] * v[j];
        uw += u[j] * w[j];
        vw += v[j] * w[j];
    }
    den = uu * vv - uv * uv;
    *s = den > 0 ? (uv * vw - vv * uw) / den : -1;
    *t = den > 0 ? (uu * vw - uv * uw) / den : -1;
    if (*s >= 0 && *s <= 1 && *t >= 0 && *t <= 1) {
        d2 = 0;
        for (int j = 0; j < 3; j++)
            d2 += (w[j] + *s * u[j] - *t * v[j]) * (w[j] + *s * u[j] - *t * v[j]);
        return d2;
    }
    /* else the nearest points have an end of a segment: each end against the other segment */
    d2 = -1;
    for (int i = 0; i < 4; i++) {
        double r = i < 2 ? nearest_t(c, d, end[i], 1, &e) : nearest_t(a, b, end[i], 1, &e);
        if (d2 < 0 || e < d2) {
            d2 = e;
            *s = i < 2 ? i : r;
            *t = i < 2 ? r : i - 2;
        }
    }
    return d2;
}

/* the branches of the curve joined in their order into one branch, a point repeating the one before it dropped */
NAPA_EXPORT void GBWrapper_ConnectBranches(int32_t *c)
{
    double *out = NULL;
    int32_t m = 0, cap = 0;
    for (int32_t k = 1;; k++) {
        double *xyz;
        int32_t b = napa_curve_branch(*c, k), n = napa_curve_points(b, &xyz);
        if (!b)
            break;
        out = realloc(out, sizeof(double) * 3 * (cap += n));
        for (int32_t i = 0; i < n; i++)
            put(out, &m, xyz + 3 * i);
        free(xyz);
    }
    for (int32_t r = napa_rec_first(*c), next; r; r = next) {
        next = napa_rec_next(r);
        if (napa_rec_number(r) > 1000 && napa_rec_number(r) < 1004)
            napa_rec_delete(r);
    }
    if (m)
        napa_curve_write(*c, out, m);
    free(out);
}

/* u = (p - p0).vu, v = (p - p0).vv */
NAPA_EXPORT void GBWrapper_ConvertToPlaneCoordinates(float *x, float *y, float *z, int32_t np, float *vu, float *vv,
                                                     float *p0, float *u, float *v)
{
    for (int32_t i = 0; i < np; i++) {
        double dx = x[i] - p0[0], dy = y[i] - p0[1], dz = z[i] - p0[2];
        u[i] = (float)(dx * vu[0] + dy * vu[1] + dz * vu[2]);
        v[i] = (float)(dx * vv[0] + dy * vv[1] + dz * vv[2]);
    }
}

/* p = p0 + u vu + v vv */
NAPA_EXPORT void GBWrapper_ConvertToSpaceCoordinates(float *u, float *v, int32_t np, float *vu, float *vv, float *p0,
                                                     float *x, float *y, float *z)
{
    for (int32_t i = 0; i < np; i++) {
        x[i] = p0[0] + u[i] * vu[0] + v[i] * vv[0];
        y[i] = p0[1] + u[i] * vu[1] + v[i] * vv[1];
        z[i] = p0[2] + u[i] * vu[2] + v[i] * vv[2];
    }
}

/* the parameters k1 on c1 and k2 on c2 (at most nk) where segments of the two come within tol of each other */
NAPA_EXPORT int32_t GBWrapper_CurveIntersection(int32_t *c1, int32_t *c2, float *k1, float *k2, int32_t nk, double tol)
{
    double *x1, *x2, s, t;
    int32_t n1 = napa_curve_points(*c1, &x1), n2 = napa_curve_points(*c2, &x2), m = 0;
    for (int32_t i = 0; i + 1 < n1; i++)
        for (int32_t j = 0; j + 1 < n2 && m < nk; j++)
            if (napa_segments_nearest(x1 + 3 * i, x1 + 3 * i + 3, x2 + 3 * j, x2 + 3 * j + 3, &s, &t) <= tol * tol
                && (m == 0 || k1[m - 1] != (float)(i + 1 + s))) {
                k1[m] = (float)(i + 1 + s);
                k2[m++] = (float)(j + 1 + t);
            }
    free(x1);
    free(x2);
    return m;
}

/* where the branch crosses a x + b y + cc z = d: parameters in k, branch numbers in br, the first point */
NAPA_EXPORT int32_t GBWrapper_CurveIntersectionsWithPlane(int32_t *c, double a, double b, double cc, double d, double *x,
                                                          double *y, double *z, float *k, float *br)
{
    double *xyz, p[3];
    int32_t n = napa_curve_points(*c, &xyz), m = 0;
    for (int32_t i = 0; i < n; i++) {
        double *q = xyz + 3 * i;
        double s0 = a * q[0] + b * q[1] + cc * q[2] - d;
        if (s0 == 0) {
            k[m] = (float)(i + 1);
            br[m++] = 1;
        } else if (i + 1 < n) {
            double s1 = a * q[3] + b * q[4] + cc * q[5] - d;
            if ((s0 < 0 && s1 > 0) || (s0 > 0 && s1 < 0)) {
                k[m] = (float)(i + 1 + s0 / (s0 - s1));
                br[m++] = 1;
            }
        }
    }
    *x = *y = *z = 0;
    if (m && napa_curve_at(xyz, n, k[0], p)) {
        *x = p[0];
        *y = p[1];
        *z = p[2];
    }
    free(xyz);
    return m;
}

/* unit vector of the segment at kp, along the curve; -1 = the last segment (segments chain
 * where the end direction of one meets the start direction of the next, NPanel.cs:296-325) */
NAPA_EXPORT void GBWrapper_DirectionOfCurve(int32_t *c, double kp, float *v)
{
    double *xyz;
    int32_t n = napa_curve_points(*c, &xyz), i = kp == -1 ? n - 1 : (int32_t)kp;
    if (i >= n)
        i = n - 1;
    if (n > 1 && i >= 1) {
        double d[3], len = 0;
        for (int j = 0; j < 3; j++) {
            d[j] = xyz[3 * i + j] - xyz[3 * (i - 1) + j];
            len += d[j] * d[j];
        }
        len = napa_sqrt(len);
        for (int j = 0; j < 3; j++)
            v[j] = (float)(len != 0 ? d[j] / len : 0);
    }
    free(xyz);
}

/* the shortest distance from the point to a segment of the branch */
NAPA_EXPORT double GBWrapper_DistanceToPoint(int32_t *c, double x, double y, double z)
{
    double *xyz, p[3] = {x, y, z}, k, q[3], d;
    int32_t n = napa_curve_points(*c, &xyz);
    d = napa_curve_nearest(xyz, n, p, &k, q);
    free(xyz);
    return d;
}

static int by_value(const void *a, const void *b)
{
    double x = *(const double *)a, y = *(const double *)b;
    return x < y ? -1 : x > y;
}

/* the envelope of the branches of the n curves in the principal plane plane (1..3, its normal along x, y, z): along
 * the remaining axis, the point of largest (c > 0) or smallest (c < 0) coordinate arg, at every point of a curve and
 * every crossing of two segments (positions closer than tol taken once), as one branch in rcurve */
NAPA_EXPORT void GBWrapper_EnvelopeFromCurveSet(int32_t *curves, int32_t n, int32_t plane, double qp, int32_t arg,
                                                int32_t *rcurve, int32_t c, double tol)
{
    double *seg = NULL, *at, *out, best[3] = {0, 0, 0}, p[3], s, t;
    int32_t ns = 0, na = 0, m = 0, u = 6 - plane - arg - 1, v = arg - 1;
    U(qp);
    if (plane == arg) {
        napa_raise(3, NAPA_E_NOT_IMPLEMENTED, 13, "bad axis");
        return;
    }
    for (int32_t i = 0; i < n; i++)
        for (int32_t k = 1; napa_curve_branch(curves[i], k); k++) {
            double *xyz;
            int32_t np = napa_curve_points(napa_curve_branch(curves[i], k), &xyz);
            seg = realloc(seg, sizeof(double) * 6 * (ns + np));
            for (int32_t j = 0; j + 1 < np; j++, ns++)
                for (int q = 0; q < 6; q++)
                    seg[6 * ns + q] = xyz[3 * j + q];
            free(xyz);
        }
    at = malloc(sizeof(double) * (2 * ns + ns * ns + 1));
    for (int32_t i = 0; i < ns; i++) {
        at[na++] = seg[6 * i + u];
        at[na++] = seg[6 * i + 3 + u];
        for (int32_t j = i + 1; j < ns; j++) {
            double a[6], b[6];
            /* the two segments flattened onto the plane u, v: where they cross */
            for (int q = 0; q < 6; q++) {
                a[q] = q % 3 == u || q % 3 == v ? seg[6 * i + q] : 0;
                b[q] = q % 3 == u || q % 3 == v ? seg[6 * j + q] : 0;
            }
            if (napa_segments_nearest(a, a + 3, b, b + 3, &s, &t) <= tol * tol)
                at[na++] = a[u] + s * (a[3 + u] - a[u]);
        }
    }
    qsort(at, na, sizeof(double), by_value);
    out = malloc(sizeof(double) * 3 * (na + 1));
    for (int32_t i = 0; i < na; i++) {
        int found = 0;
        if (i > 0 && at[i] - at[i - 1] <= tol)
            continue;
        for (int32_t j = 0; j < ns; j++) {
            double *a = seg + 6 * j, *b = a + 3, lo = a[u] < b[u] ? a[u] : b[u], hi = a[u] < b[u] ? b[u] : a[u];
            if (at[i] < lo - tol || at[i] > hi + tol)
                continue;
            t = b[u] != a[u] ? (at[i] - a[u]) / (b[u] - a[u]) : 0;
            t = t < 0 ? 0 : t > 1 ? 1 : t;
            for (int q = 0; q < 3; q++)
                p[q] = a[q] + t * (b[q] - a[q]);
            if (!found || (c > 0 ? p[v] > best[v] : p[v] < best[v]))
                for (int q = 0; q < 3; q++)
                    best[q] = p[q];
            found = 1;
        }
        put(out, &m, best);
    }
    if (m)
        napa_curve_write(*rcurve, out, m);
    free(out);
    free(at);
    free(seg);
}

NAPA_EXPORT void GBWrapper_ExtremeCoordinates(int32_t *c, float *q)
{
    double e[6];
    napa_curve_box(*c, e);
    for (int j = 0; j < 6; j++)
        q[j] = (float)e[j];
}

/* the circle through three points; ier 1 when they lie on a line */
NAPA_EXPORT void GBWrapper_FitCircleTo3Points(float *x, float *y, double *xc, double *yc, double *r, int32_t *ier)
{
    double ax = x[0], ay = y[0], bx = x[1], by = y[1], cx = x[2], cy = y[2];
    double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
    *xc = *yc = *r = 0;
    *ier = 1;
    if (napa_fabs(d) < 1e-30)
        return;
    double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
    *xc = (a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d;
    *yc = (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d;
    *r = napa_sqrt((ax - *xc) * (ax - *xc) + (ay - *yc) * (ay - *yc));
    *ier = 0;
}

/* length / distance of the end points (0 for a closed branch) */
NAPA_EXPORT double GBWrapper_GetCurvatureIndex(int32_t *c)
{
    double *xyz, a[3], b[3], chord = 0, len;
    int32_t n = napa_curve_points(*c, &xyz);
    if (n < 2) {
        free(xyz);
        return 0;
    }
    napa_curve_at(xyz, n, 1, a);
    napa_curve_at(xyz, n, n, b);
    for (int j = 0; j < 3; j++)
        chord += (b[j] - a[j]) * (b[j] - a[j]);
    len = napa_curve_length_to(xyz, n, n);
    free(xyz);
    chord = napa_sqrt(chord);
    return chord > 0 ? len / chord : 0;
}

NAPA_EXPORT double GBWrapper_GetCurvatureIndexForPart(int32_t *c, double k1, double k2) { U(c); U(k1); U(k2); return 0; }

/* the pieces of the branch with coordinate a (1..3) between q1 and q2, one branch each, in c2; 0 if none */
NAPA_EXPORT int32_t GBWrapper_GetCurvePart(int32_t *c1, int32_t *c2, int32_t a, double q1, double q2)
{
    double *xyz, lo = q1 < q2 ? q1 : q2, hi = q1 < q2 ? q2 : q1;
    int32_t n = napa_curve_points(*c1, &xyz), m = 0, pieces = 0;
    double *out = malloc(sizeof(double) * 3 * (3 * n + 1));
    if (a < 1 || a > 3) {
        napa_raise(3, NAPA_E_NOT_IMPLEMENTED, 13, "bad axis");
        n = 0;
    }
    for (int32_t i = 0; i + 1 < n || (n == 1 && i == 0); i++) {
        double *p = xyz + 3 * i, *q = i + 1 < n ? p + 3 : p, c0 = p[a - 1], c1v = q[a - 1];
        double t0 = 0, t1 = 1, pt[3];
        if (c1v != c0) {
            double ta = (lo - c0) / (c1v - c0), tb = (hi - c0) / (c1v - c0);
            double tmin = ta < tb ? ta : tb, tmax = ta < tb ? tb : ta;
            t0 = tmin > 0 ? tmin : 0;
            t1 = tmax < 1 ? tmax : 1;
        } else if (c0 < lo || c0 > hi)
            t0 = 2;
        if (t0 > t1) {
            if (m) {
                napa_curve_write(*c2, out, m);
                pieces++;
                m = 0;
            }
            continue;
        }
        for (int j = 0; j < 3; j++)
            pt[j] = p[j] + t0 * (q[j] - p[j]);
        put(out, &m, pt);
        for (int j = 0; j < 3; j++)
            pt[j] = p[j] + t1 * (q[j] - p[j]);
        put(out, &m, pt);
        if (t1 < 1 && m) {
            napa_curve_write(*c2, out, m);
            pieces++;
            m = 0;
        }
    }
    if (m) {
        napa_curve_write(*c2, out, m);
        pieces++;
    }
    free(out);
    free(xyz);
    return pieces > 0;
}

/* the part between parameters k[0] and k[1] in result; nothing written when it is empty */
NAPA_EXPORT void GBWrapper_GetCurveParts(int32_t *c, int32_t *result, float *k, int32_t nk, int32_t p4)
{
    double *xyz, p[3];
    int32_t n = napa_curve_points(*c, &xyz), m = 0;
    U(p4);
    if (nk >= 2 && k[0] < k[1] && napa_curve_at(xyz, n, k[0], p) && k[1] <= n) {
        double *out = malloc(sizeof(double) * 3 * (n + 2));
        put(out, &m, p);
        for (int32_t i = (int32_t)k[0] + 1; i < k[1]; i++)
            put(out, &m, xyz + 3 * (i - 1));
        napa_curve_at(xyz, n, k[1], p);
        put(out, &m, p);
        napa_curve_write(*result, out, m);
        free(out);
    }
    free(xyz);
}

/* length of the segment at k (length per unit of parameter) */
NAPA_EXPORT double GBWrapper_GetLengthPerParameterRatio(int32_t *c, double k)
{
    double *xyz, r = 0;
    int32_t n = napa_curve_points(*c, &xyz), i = (int32_t)k;
    if (i >= n)
        i = n - 1;
    if (i >= 1)
        r = napa_curve_length_to(xyz, n, i + 1) - napa_curve_length_to(xyz, n, i);
    free(xyz);
    return r;
}

/* the parts of c1 (parameters ks to ke, at most nmax) along which a segment of c2 runs within tol of it, coordinate
 * ornt (1..3) left out; parts that meet are one */
NAPA_EXPORT void GBWrapper_GetOverlappingParts(int32_t *c1, int32_t *c2, int32_t ornt, float *ks, float *ke, int32_t *n,
                                               int32_t nmax, double tol)
{
    double *x1, *x2, d0, d1;
    int32_t n1 = napa_curve_points(*c1, &x1), n2 = napa_curve_points(*c2, &x2);
    /* coordinate ornt of both set to 0 */
    for (int32_t i = 0; ornt >= 1 && ornt <= 3 && i < n1 + n2; i++)
        (i < n1 ? x1 + 3 * i : x2 + 3 * (i - n1))[ornt - 1] = 0;
    *n = 0;
    for (int32_t i = 0; i + 1 < n1; i++)
        for (int32_t j = 0; j + 1 < n2; j++) {
            double *a = x1 + 3 * i, t0 = nearest_t(a, a + 3, x2 + 3 * j, 0, &d0), t1 = nearest_t(a, a + 3, x2 + 3 * j + 3, 0, &d1);
            double lo = t0 < t1 ? t0 : t1, hi = t0 < t1 ? t1 : t0;
            lo = lo < 0 ? 0 : lo;
            hi = hi > 1 ? 1 : hi;
            if (d0 > tol * tol || d1 > tol * tol || hi <= lo)
                continue;
            if (*n > 0 && ke[*n - 1] == (float)(i + 1 + lo))
                ke[*n - 1] = (float)(i + 1 + hi);
            else if (*n < nmax) {
                ks[*n] = (float)(i + 1 + lo);
                ke[(*n)++] = (float)(i + 1 + hi);
            }
        }
    free(x1);
    free(x2);
}

/* the parameter (and point) at length q from the start */
NAPA_EXPORT double GBWrapper_GetParameterByLength(int32_t *c, double q, double *x, double *y, double *z)
{
    double *xyz, p[3] = {0, 0, 0};
    int32_t n = napa_curve_points(*c, &xyz);
    double k = napa_curve_parameter_at(xyz, n, q);
    napa_curve_at(xyz, n, k, p);
    *x = p[0];
    *y = p[1];
    *z = p[2];
    free(xyz);
    return k;
}

NAPA_EXPORT void GBWrapper_GetPartsCurvature(float *up, float *vp, int32_t np, float *ki, int32_t *ti, int32_t *ts,
                                             int32_t ms, int32_t *ns, double ktol, double tol)
{
    U(up); U(vp); U(np); U(ki); U(ti); U(ts); U(ms); U(ktol); U(tol);
    *ns = 0;
}

/* the parameters where coordinate a (1..3) of the branch equals q */
static int32_t crossings(int32_t c, double q, int32_t a, double **ks)
{
    double *xyz;
    int32_t n = napa_curve_points(c, &xyz), m = 0;
    *ks = malloc(sizeof(double) * (2 * n + 1));
    for (int32_t i = 0; a >= 1 && a <= 3 && i < n; i++) {
        double s0 = xyz[3 * i + a - 1] - q;
        if (s0 == 0)
            (*ks)[m++] = i + 1;
        else if (i + 1 < n) {
            double s1 = xyz[3 * (i + 1) + a - 1] - q;
            if ((s0 < 0 && s1 > 0) || (s0 > 0 && s1 < 0))
                (*ks)[m++] = i + 1 + s0 / (s0 - s1);
        }
    }
    free(xyz);
    return m;
}

NAPA_EXPORT int32_t GBWrapper_GetPoints(int32_t *c, double q, int32_t a, float *x, float *y, float *z, float *k, int32_t nr)
{
    double *ks, *xyz, p[3];
    int32_t m = crossings(*c, q, a, &ks), n = napa_curve_points(*c, &xyz);
    if (m > nr)
        m = nr;
    for (int32_t i = 0; i < m; i++) {
        napa_curve_at(xyz, n, ks[i], p);
        x[i] = (float)p[0];
        y[i] = (float)p[1];
        z[i] = (float)p[2];
        k[i] = (float)ks[i];
    }
    free(ks);
    free(xyz);
    return m;
}

/* the same in description descr: record 4 parameters, record 5 branch numbers */
NAPA_EXPORT int32_t GBWrapper_GetPointsDesc(int32_t *c, double q, int32_t a, int32_t *descr)
{
    double *ks;
    int32_t m = crossings(*c, q, a, &ks);
    if (m > 0) {
        int32_t rk = napa_rec_create(*descr, 4, NAPA_REAL, m, -1), rb = napa_rec_create(*descr, 5, NAPA_REAL, m, -1);
        for (int32_t i = 0; i < m; i++) {
            napa_rec_set_real(rk, i + 1, ks[i]);
            napa_rec_set_real(rb, i + 1, 1);
        }
    }
    free(ks);
    return m;
}

NAPA_EXPORT void GBWrapper_GetVectorCompressed(float *v, int32_t *iv) { U(v); *iv = 0; }

NAPA_EXPORT void GBWrapper_GetVectorExpanded(int32_t iv, float *v) { U(iv); U(v); }

/* coordinate axis (1..3) of every point set to q */
NAPA_EXPORT void GBWrapper_MakePrincipalPlaneCurve(int32_t *c, int32_t axis, double q, double tol)
{
    U(tol);
    for (int32_t k = 1; axis >= 1 && axis <= 3; k++) {
        int32_t b = napa_curve_branch(*c, k), r = -b;
        if (!b)
            break;
        while (r && napa_rec_number(r) != 1000 + axis)
            r = napa_rec_next(r);
        for (int32_t i = 1; r && i <= napa_rec_size(r); i++)
            napa_rec_set_real(r, i, q);
    }
}

NAPA_EXPORT void GBWrapper_NumberOfPoints(int32_t *c, int32_t *np)
{
    double *xyz;
    *np = napa_curve_points(*c, &xyz);
    free(xyz);
}

NAPA_EXPORT void GBWrapper_ParallelTranslation(int32_t *c, double d, int32_t ctrl) { U(c); U(d); U(ctrl); }

NAPA_EXPORT void GBWrapper_ParallelTranslation2(double *u, double *v, int32_t *n, double d, int32_t c)
{
    U(u); U(v); U(n); U(d); U(c);
}

/* the parameter (and point) at fraction q of the length */
NAPA_EXPORT double GBWrapper_PointByLength(int32_t *c, double q, double *x, double *y, double *z)
{
    double *xyz;
    int32_t n = napa_curve_points(*c, &xyz);
    double len = napa_curve_length_to(xyz, n, n);
    free(xyz);
    return GBWrapper_GetParameterByLength(c, q * len, x, y, z);
}

/* 1 and the point at parameter k (-1 = the last point), 0 when k is out of range */
NAPA_EXPORT int32_t GBWrapper_PointFromParameter(int32_t *c, double k, double *x, double *y, double *z)
{
    double *xyz, p[3] = {0, 0, 0};
    int32_t n = napa_curve_points(*c, &xyz), ok = napa_curve_at(xyz, n, k, p);
    *x = p[0];
    *y = p[1];
    *z = p[2];
    free(xyz);
    return ok;
}

/* shoelace formula, positive counter-clockwise */
NAPA_EXPORT double GBWrapper_SignedAreaOfCurve(float *u, float *v, int32_t n)
{
    double a = 0;
    for (int32_t i = 0; i < n; i++) {
        int32_t j = (i + 1) % n;
        a += (double)u[i] * v[j] - (double)u[j] * v[i];
    }
    return a / 2;
}

NAPA_EXPORT void GBWrapper_SpaceCurve2PlaneCurve(int32_t *c1, int32_t *c2, int32_t axis) { U(c1); U(c2); U(axis); }

NAPA_EXPORT double GBWrapper_SpaceCurveArea(int32_t *c, double ll, double ul, int32_t axis)
{
    U(c); U(ll); U(ul); U(axis);
    return 0;
}

/* length and centre of the segments */
NAPA_EXPORT void GBWrapper_SpaceCurveCG(int32_t *c, double *l, float *cg)
{
    double *xyz, m[3] = {0, 0, 0};
    int32_t n = napa_curve_points(*c, &xyz);
    *l = 0;
    for (int32_t i = 0; i + 1 < n; i++) {
        double s = napa_curve_length_to(xyz, n, i + 2) - napa_curve_length_to(xyz, n, i + 1);
        for (int j = 0; j < 3; j++)
            m[j] += s * (xyz[3 * i + j] + xyz[3 * i + 3 + j]) / 2;
        *l += s;
    }
    for (int j = 0; j < 3; j++)
        cg[j] = (float)(*l > 0 ? m[j] / *l : n ? xyz[j] : 0);
    free(xyz);
}

/* length between parameters k1 and k2; 0, 0 = the whole branch */
NAPA_EXPORT double GBWrapper_SpaceCurveLength(int32_t *c, double k1, double k2)
{
    double *xyz, len;
    int32_t n = napa_curve_points(*c, &xyz);
    if (k1 == 0 && k2 == 0)
        k2 = n;
    len = napa_curve_length_to(xyz, n, k2) - napa_curve_length_to(xyz, n, k1 < 1 ? 1 : k1);
    free(xyz);
    return len < 0 ? -len : len;
}

/* the points in reverse order, in c1 itself or copied to c2 */
NAPA_EXPORT void GBWrapper_TurnSpaceCurve(int32_t *c1, int32_t *c2)
{
    for (int32_t k = 1;; k++) {
        double *xyz;
        int32_t b = napa_curve_branch(*c1, k), n = napa_curve_points(b, &xyz);
        if (!b)
            break;
        for (int32_t i = 0; i < n / 2; i++)
            for (int j = 0; j < 3; j++) {
                double t = xyz[3 * i + j];
                xyz[3 * i + j] = xyz[3 * (n - 1 - i) + j];
                xyz[3 * (n - 1 - i) + j] = t;
            }
        if (*c2 == *c1) {
            for (int j = 0, r = -b; j < 3 && r; j++) {
                while (r && napa_rec_number(r) != 1001 + j)
                    r = napa_rec_next(r);
                for (int32_t i = 0; r && i < n; i++)
                    napa_rec_set_real(r, i + 1, xyz[3 * i + j]);
            }
        } else
            napa_curve_write(*c2, xyz, n);
        free(xyz);
    }
}
