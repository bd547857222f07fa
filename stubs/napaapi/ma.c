/*
 * ma.c - MAWrapper group of the plain stand-in of the native host (see
 * napaapi.c): a least-squares circle through the points of a polyline
 * (algebraic fit); status 0 on success, 1 when fewer than three points or they
 * lie on a line. The starting guess is not needed.
 */
#include "napaapi.h"

NAPA_EXPORT void MAWrapper_FitCircleToPolyLine(double *u, double *v, int32_t n, double x, double y, double r,
                                               double *xNew, double *yNew, double *rNew, int32_t *status)
{
    double su = 0, sv = 0, suu = 0, svv = 0, suv = 0, suuu = 0, svvv = 0, suvv = 0, svuu = 0;
    (void)x; (void)y; (void)r;
    xNew[0] = yNew[0] = rNew[0] = 0;
    status[0] = 1;
    if (n < 3)
        return;
    for (int32_t i = 0; i < n; i++) {
        su += u[i]; sv += v[i];
    }
    double mu = su / n, mv = sv / n;
    for (int32_t i = 0; i < n; i++) {
        double a = u[i] - mu, b = v[i] - mv;
        suu += a * a; svv += b * b; suv += a * b;
        suuu += a * a * a; svvv += b * b * b; suvv += a * b * b; svuu += b * a * a;
    }
    double det = suu * svv - suv * suv;
    if (napa_fabs(det) < 1e-30)
        return;
    double c1 = 0.5 * (suuu + suvv), c2 = 0.5 * (svvv + svuu);
    double uc = (c1 * svv - c2 * suv) / det, vc = (c2 * suu - c1 * suv) / det;
    xNew[0] = uc + mu;
    yNew[0] = vc + mv;
    rNew[0] = napa_sqrt(uc * uc + vc * vc + (suu + svv) / n);
    status[0] = 0;
}
