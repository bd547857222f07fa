/*
 * in.c - INWrapper group of the plain stand-in of the native host (see
 * napaapi.c). The stand-in holds no hull geometry to integrate: tolerances are
 * 0 and the result arrays keep the zeros the caller gave.
 */
#include "napaapi.h"

NAPA_EXPORT double INWrapper_GetCurrentTolerance(double *absolute)
{
    *absolute = 0;
    return 0;
}

NAPA_EXPORT void INWrapper_GetTopAndBottomPoints(int32_t obj, double trim, double heel, double *x1, double *y1,
                                                 double *z1, double *x2, double *y2, double *z2)
{
    (void)obj; (void)trim; (void)heel; (void)x1; (void)y1; (void)z1; (void)x2; (void)y2; (void)z2;
}

NAPA_EXPORT void INWrapper_GetVolumeAndMoments(int32_t obj, double draught, double trim, double heel, double *v,
                                               double *fsa, double *fm, double *sm)
{
    (void)obj; (void)draught; (void)trim; (void)heel; (void)v; (void)fsa; (void)fm; (void)sm;
}

NAPA_EXPORT void INWrapper_PartialVolume(int32_t obj, double draught, double trim, double heel, double *arr,
                                         double *volume, double *ya, double *za, double *ix, double *ixya,
                                         double *ixza, double *iy, double *iyza, double *iz)
{
    (void)obj; (void)draught; (void)trim; (void)heel; (void)arr; (void)volume; (void)ya; (void)za;
    (void)ix; (void)ixya; (void)ixza; (void)iy; (void)iyza; (void)iz;
}

NAPA_EXPORT void INWrapper_PartialVolume2(int32_t obj1, int32_t obj2, double t, double h, double *vol, double *mx,
                                          double *my, double *mz)
{
    (void)obj1; (void)obj2; (void)t; (void)h; (void)vol; (void)mx; (void)my; (void)mz;
}

NAPA_EXPORT void INWrapper_SectionArea(int32_t obj, double x, double draught, double trim, double heel,
                                       double *area, double *dsa, double *d2sa)
{
    (void)obj; (void)x; (void)draught; (void)trim; (void)heel; (void)area; (void)dsa; (void)d2sa;
}
