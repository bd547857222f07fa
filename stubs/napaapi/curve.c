/*
 * curve.c - the curves and point sets of the plain stand-in of the native host
 * (see napaapi.c). The stand-in holds no geometry of its own: a curve, surface
 * or room is what the store holds under its handle, an INT record 1000 and per
 * branch the REAL records 1001, 1002, 1003 (x, y, z). A coordinate record
 * shorter than the longest one repeats its first value. Parameters are 1-based
 * point numbers along a branch; a fraction lies on the straight segment between
 * two points. Used by gb.c, gm.c and in.c.
 */
#include <stdlib.h>
#include "napaapi.h"

/* the next record numbered recnr after r, 0 if none */
static int32_t rec_after(int32_t r, int32_t recnr)
{
    for (r = napa_rec_next(r); r; r = napa_rec_next(r))
        if (napa_rec_number(r) == recnr)
            return r;
    return 0;
}

static int32_t x_record(int32_t h)
{
    if (h < 0)
        return napa_is_rec(-h) ? -h : 0;
    return napa_is_desc(h) ? napa_rec_get(h, 1001, 1) : 0;
}

int32_t napa_curve_points(int32_t h, double **xyz)
{
    int32_t rec[3], size[3], n = 0;
    *xyz = NULL;
    rec[0] = x_record(h);
    if (!rec[0])
        return 0;
    rec[1] = rec_after(rec[0], 1002);
    rec[2] = rec_after(rec[0], 1003);
    for (int k = 0; k < 3; k++) {
        size[k] = rec[k] ? napa_rec_size(rec[k]) : 0;
        if (size[k] > n)
            n = size[k];
    }
    if (n == 0)
        return 0;
    *xyz = malloc(sizeof(double) * 3 * n);
    for (int32_t i = 0; i < n; i++)
        for (int k = 0; k < 3; k++)
            (*xyz)[3 * i + k] = size[k] == 0 ? 0 : napa_rec_real(rec[k], i < size[k] ? i + 1 : 1);
    return n;
}

int32_t napa_curve_branch(int32_t h, int32_t k)
{
    int32_t d = h < 0 ? napa_owner(-h) : h;
    int32_t r = napa_is_desc(d) ? napa_rec_get(d, 1001, k) : 0;
    return r ? -r : 0;
}

int32_t napa_curve_write(int32_t d, const double *xyz, int32_t n)
{
    if (!napa_is_desc(d))
        return 0;
    if (napa_desc_record_count(d, 1000) == 0) {
        int32_t head = napa_rec_create(d, 1000, NAPA_INT, 4, -1);
        napa_rec_set_int(head, 1, 1);
    }
    for (int k = 0; k < 3; k++) {
        int32_t r = napa_rec_create(d, 1001 + k, NAPA_REAL, n, -1);
        for (int32_t i = 0; i < n; i++)
            napa_rec_set_real(r, i + 1, xyz[3 * i + k]);
    }
    return n;
}

/* the point at parameter k of n points: -1 = last; 0 when out of range */
int napa_curve_at(const double *xyz, int32_t n, double k, double *p)
{
    if (k == -1)
        k = n;
    if (n == 0 || k < 1 || k > n)
        return 0;
    int32_t i = (int32_t)k;
    double t = k - i;
    const double *a = xyz + 3 * (i - 1), *b = i < n ? a + 3 : a;
    for (int c = 0; c < 3; c++)
        p[c] = a[c] + t * (b[c] - a[c]);
    return 1;
}

static double seg_length(const double *a, const double *b)
{
    double dx = b[0] - a[0], dy = b[1] - a[1], dz = b[2] - a[2];
    return napa_sqrt(dx * dx + dy * dy + dz * dz);
}

/* length from parameter 1 to k */
double napa_curve_length_to(const double *xyz, int32_t n, double k)
{
    double len = 0, p[3];
    if (k == -1 || k > n)
        k = n;
    for (int32_t i = 1; i < n && i + 1 <= k; i++)
        len += seg_length(xyz + 3 * (i - 1), xyz + 3 * i);
    int32_t i = (int32_t)k;
    if (i >= 1 && i < n && k > i && napa_curve_at(xyz, n, k, p))
        len += seg_length(xyz + 3 * (i - 1), p);
    return len;
}

/* the parameter at length len from the start (clamped to the ends) */
double napa_curve_parameter_at(const double *xyz, int32_t n, double len)
{
    if (n == 0)
        return 0;
    if (len <= 0)
        return 1;
    for (int32_t i = 1; i < n; i++) {
        double s = seg_length(xyz + 3 * (i - 1), xyz + 3 * i);
        if (len <= s)
            return s > 0 ? i + len / s : i;
        len -= s;
    }
    return n;
}

/* the Newell normal nv (length 2 x area) and the area centroid cg of the closed polygon of n points,
 * from the triangles of a fan from the first point (the mean of the points when it has no area);
 * answers the area */
double napa_newell(const double *xyz, int32_t n, double *nv, double *cg)
{
    double c[3] = {0, 0, 0}, w = 0;
    nv[0] = nv[1] = nv[2] = cg[0] = cg[1] = cg[2] = 0;
    for (int32_t i = 0; i < n; i++) {
        const double *a = xyz + 3 * i, *b = xyz + 3 * ((i + 1) % n);
        nv[0] += (a[1] - b[1]) * (a[2] + b[2]);
        nv[1] += (a[2] - b[2]) * (a[0] + b[0]);
        nv[2] += (a[0] - b[0]) * (a[1] + b[1]);
        for (int j = 0; j < 3; j++)
            cg[j] += a[j] / n;
    }
    for (int32_t i = 1; i + 1 < n; i++) {
        const double *o = xyz, *a = xyz + 3 * i, *b = a + 3;
        double u[3] = {a[0] - o[0], a[1] - o[1], a[2] - o[2]}, v[3] = {b[0] - o[0], b[1] - o[1], b[2] - o[2]};
        double t = (u[1] * v[2] - u[2] * v[1]) * nv[0] + (u[2] * v[0] - u[0] * v[2]) * nv[1] +
                   (u[0] * v[1] - u[1] * v[0]) * nv[2];
        for (int j = 0; j < 3; j++)
            c[j] += t * (o[j] + a[j] + b[j]) / 3;
        w += t;
    }
    for (int j = 0; j < 3 && w != 0; j++)
        cg[j] = c[j] / w;
    return napa_sqrt(nv[0] * nv[0] + nv[1] * nv[1] + nv[2] * nv[2]) / 2;
}

void napa_curve_box(int32_t h, double *q)
{
    int any = 0;
    for (int32_t k = 1;; k++) {
        int32_t b = napa_curve_branch(h, k);
        if (!b)
            break;
        double *xyz;
        int32_t n = napa_curve_points(b, &xyz);
        for (int32_t i = 0; i < n; i++)
            for (int c = 0; c < 3; c++) {
                double v = xyz[3 * i + c];
                if (!any || v < q[2 * c])
                    q[2 * c] = v;
                if (!any || v > q[2 * c + 1])
                    q[2 * c + 1] = v;
                if (c == 2)
                    any = 1;
            }
        free(xyz);
    }
    if (!any)
        for (int c = 0; c < 6; c++)
            q[c] = 0;
}
