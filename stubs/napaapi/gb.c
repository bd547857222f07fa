/*
 * gb.c - GBWrapper group (curves) of the plain stand-in of the native host (see
 * napaapi.c). Calls on point arrays are computed from their inputs (plane and
 * space coordinates, circle through three points, signed area). The stand-in
 * holds no curve geometry: calls on a curve handle answer "no points, no
 * length" (0) and leave the caller's buffers as given.
 */
#include "napaapi.h"

#define U(x) (void)(x)

NAPA_EXPORT void GBWrapper_ConnectBranches(int32_t *c) { U(c); }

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

NAPA_EXPORT int32_t GBWrapper_CurveIntersection(int32_t *c1, int32_t *c2, float *k1, float *k2, int32_t nk, double tol)
{
    U(c1); U(c2); U(k1); U(k2); U(nk); U(tol);
    return 0;
}

NAPA_EXPORT int32_t GBWrapper_CurveIntersectionsWithPlane(int32_t *c, double a, double b, double cc, double d, double *x,
                                                          double *y, double *z, float *k, float *br)
{
    U(c); U(a); U(b); U(cc); U(d); U(k); U(br);
    *x = *y = *z = 0;
    return 0;
}

NAPA_EXPORT void GBWrapper_DirectionOfCurve(int32_t *c, double kp, float *v) { U(c); U(kp); U(v); }

NAPA_EXPORT double GBWrapper_DistanceToPoint(int32_t *c, double x, double y, double z)
{
    U(c); U(x); U(y); U(z);
    return 0;
}

NAPA_EXPORT void GBWrapper_EnvelopeFromCurveSet(int32_t *curves, int32_t n, int32_t plane, double qp, int32_t arg,
                                                int32_t *rcurve, int32_t c, double tol)
{
    U(curves); U(n); U(plane); U(qp); U(arg); U(rcurve); U(c); U(tol);
}

NAPA_EXPORT void GBWrapper_ExtremeCoordinates(int32_t *c, float *q) { U(c); U(q); }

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

NAPA_EXPORT double GBWrapper_GetCurvatureIndex(int32_t *c) { U(c); return 0; }

NAPA_EXPORT double GBWrapper_GetCurvatureIndexForPart(int32_t *c, double k1, double k2) { U(c); U(k1); U(k2); return 0; }

NAPA_EXPORT int32_t GBWrapper_GetCurvePart(int32_t *c1, int32_t *c2, int32_t a, double q1, double q2)
{
    U(c1); U(c2); U(a); U(q1); U(q2);
    return 0;
}

NAPA_EXPORT void GBWrapper_GetCurveParts(int32_t *c, int32_t *result, float *k, int32_t nk, int32_t p4)
{
    U(c); U(result); U(k); U(nk); U(p4);
}

NAPA_EXPORT double GBWrapper_GetLengthPerParameterRatio(int32_t *c, double k) { U(c); U(k); return 0; }

NAPA_EXPORT void GBWrapper_GetOverlappingParts(int32_t *c1, int32_t *c2, int32_t ornt, float *ks, float *ke, int32_t *n,
                                               int32_t nmax, double tol)
{
    U(c1); U(c2); U(ornt); U(ks); U(ke); U(nmax); U(tol);
    *n = 0;
}

NAPA_EXPORT double GBWrapper_GetParameterByLength(int32_t *c, double q, double *x, double *y, double *z)
{
    U(c); U(q);
    *x = *y = *z = 0;
    return 0;
}

NAPA_EXPORT void GBWrapper_GetPartsCurvature(float *up, float *vp, int32_t np, float *ki, int32_t *ti, int32_t *ts,
                                             int32_t ms, int32_t *ns, double ktol, double tol)
{
    U(up); U(vp); U(np); U(ki); U(ti); U(ts); U(ms); U(ktol); U(tol);
    *ns = 0;
}

NAPA_EXPORT int32_t GBWrapper_GetPoints(int32_t *c, double q, int32_t a, float *x, float *y, float *z, float *k, int32_t nr)
{
    U(c); U(q); U(a); U(x); U(y); U(z); U(k); U(nr);
    return 0;
}

NAPA_EXPORT int32_t GBWrapper_GetPointsDesc(int32_t *c, double q, int32_t a, int32_t *descr)
{
    U(c); U(q); U(a); U(descr);
    return 0;
}

NAPA_EXPORT void GBWrapper_GetVectorCompressed(float *v, int32_t *iv) { U(v); *iv = 0; }

NAPA_EXPORT void GBWrapper_GetVectorExpanded(int32_t iv, float *v) { U(iv); U(v); }

NAPA_EXPORT void GBWrapper_MakePrincipalPlaneCurve(int32_t *c, int32_t axis, double q, double tol)
{
    U(c); U(axis); U(q); U(tol);
}

NAPA_EXPORT void GBWrapper_NumberOfPoints(int32_t *c, int32_t *np) { U(c); *np = 0; }

NAPA_EXPORT void GBWrapper_ParallelTranslation(int32_t *c, double d, int32_t ctrl) { U(c); U(d); U(ctrl); }

NAPA_EXPORT void GBWrapper_ParallelTranslation2(double *u, double *v, int32_t *n, double d, int32_t c)
{
    U(u); U(v); U(n); U(d); U(c);
}

NAPA_EXPORT double GBWrapper_PointByLength(int32_t *c, double q, double *x, double *y, double *z)
{
    U(c); U(q);
    *x = *y = *z = 0;
    return 0;
}

NAPA_EXPORT int32_t GBWrapper_PointFromParameter(int32_t *c, double k, double *x, double *y, double *z)
{
    U(c); U(k);
    *x = *y = *z = 0;
    return 0;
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

NAPA_EXPORT void GBWrapper_SpaceCurveCG(int32_t *c, double *l, float *cg) { U(c); U(cg); *l = 0; }

NAPA_EXPORT double GBWrapper_SpaceCurveLength(int32_t *c, double k1, double k2) { U(c); U(k1); U(k2); return 0; }

NAPA_EXPORT void GBWrapper_TurnSpaceCurve(int32_t *c1, int32_t *c2) { U(c1); U(c2); }
