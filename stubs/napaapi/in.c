/*
 * in.c - INWrapper group of the plain stand-in of the native host (see
 * napaapi.c). A room is taken as the box round the points the store holds for
 * it (curve.c); volumes and areas are those of that box below the draught
 * (trim and heel are not applied), and its top and bottom points are its
 * highest and lowest stored points. Tolerances are 0.
 */
#include <stdlib.h>
#include "napaapi.h"

NAPA_EXPORT double INWrapper_GetCurrentTolerance(double *absolute)
{
    *absolute = 0;
    return 0;
}

/* the room box cut by z <= draught and by the limits lim (xmin..zmax, or NULL); its volume and centre */
static double box_volume(int32_t obj, double draught, const double *lim, double *c)
{
    double e[6], v = 1;
    napa_curve_box(obj, e);
    if (e[5] > draught)
        e[5] = draught;
    for (int j = 0; j < 3; j++) {
        if (lim && lim[2 * j] > e[2 * j])
            e[2 * j] = lim[2 * j];
        if (lim && lim[2 * j + 1] < e[2 * j + 1])
            e[2 * j + 1] = lim[2 * j + 1];
        v *= e[2 * j + 1] > e[2 * j] ? e[2 * j + 1] - e[2 * j] : 0;
        c[j] = (e[2 * j] + e[2 * j + 1]) / 2;
    }
    return v;
}

NAPA_EXPORT void INWrapper_GetTopAndBottomPoints(int32_t obj, double trim, double heel, double *x1, double *y1,
                                                 double *z1, double *x2, double *y2, double *z2)
{
    double *xyz;
    int32_t n = napa_curve_points(obj, &xyz), lo = 0, hi = 0;
    (void)trim; (void)heel;
    for (int32_t i = 1; i < n; i++) {
        if (xyz[3 * i + 2] < xyz[3 * lo + 2])
            lo = i;
        if (xyz[3 * i + 2] > xyz[3 * hi + 2])
            hi = i;
    }
    if (n) {
        *x1 = xyz[3 * lo]; *y1 = xyz[3 * lo + 1]; *z1 = xyz[3 * lo + 2];
        *x2 = xyz[3 * hi]; *y2 = xyz[3 * hi + 1]; *z2 = xyz[3 * hi + 2];
    }
    free(xyz);
}

NAPA_EXPORT void INWrapper_GetVolumeAndMoments(int32_t obj, double draught, double trim, double heel, double *v,
                                               double *fsa, double *fm, double *sm)
{
    double c[3];
    (void)trim; (void)heel; (void)fsa; (void)fm; (void)sm;
    *v = box_volume(obj, draught, NULL, c);
}

/* volume, then the first moments about x, y and z */
NAPA_EXPORT void INWrapper_PartialVolume(int32_t obj, double draught, double trim, double heel, double *arr,
                                         double *volume, double *ya, double *za, double *ix, double *ixya,
                                         double *ixza, double *iy, double *iyza, double *iz)
{
    double c[3];
    (void)trim; (void)heel; (void)ixya; (void)ixza; (void)iy; (void)iyza; (void)iz;
    *volume = box_volume(obj, draught, arr, c);
    *ya = *volume * c[0];
    *za = *volume * c[1];
    *ix = *volume * c[2];
}

NAPA_EXPORT void INWrapper_PartialVolume2(int32_t obj1, int32_t obj2, double t, double h, double *vol, double *mx,
                                          double *my, double *mz)
{
    (void)obj1; (void)obj2; (void)t; (void)h; (void)vol; (void)mx; (void)my; (void)mz;
}

/* the box section at x below the draught */
NAPA_EXPORT void INWrapper_SectionArea(int32_t obj, double x, double draught, double trim, double heel,
                                       double *area, double *dsa, double *d2sa)
{
    double e[6];
    (void)trim; (void)heel; (void)dsa; (void)d2sa;
    napa_curve_box(obj, e);
    double h = (draught < e[5] ? draught : e[5]) - e[4];
    *area = x >= e[0] && x <= e[1] && h > 0 ? (e[3] - e[2]) * h : 0;
}
