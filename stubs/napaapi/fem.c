/*
 * fem.c - FEMWrapper group of the plain stand-in of the native host (see
 * napaapi.c). Warping is taken as the distance of the fourth corner from the
 * plane of the first three (for every method); the common area holds the
 * selection (FEMSRT: string record 1 of the description "FEM*SELECTION", empty
 * until something is stored there) and the current model's name (FEMMNA, see
 * fem_steel.c).
 */
#include <string.h>
#include "napaapi.h"

NAPA_EXPORT double FEMWrapper_GetWarping(double *x, double *y, double *z, int32_t method)
{
    (void)method;
    double ax = x[1] - x[0], ay = y[1] - y[0], az = z[1] - z[0];
    double bx = x[2] - x[0], by = y[2] - y[0], bz = z[2] - z[0];
    double nx = ay * bz - az * by, ny = az * bx - ax * bz, nz = ax * by - ay * bx;
    double len = napa_sqrt(nx * nx + ny * ny + nz * nz);
    if (len == 0)
        return 0;
    return napa_fabs(nx * (x[3] - x[0]) + ny * (y[3] - y[0]) + nz * (z[3] - z[0])) / len;
}

/* answers the type: 1 a record (handle in type[0]), 2 a number, 3 a text; 0 unknown */
NAPA_EXPORT int32_t FEMWrapper_VariableFromCommonArea(const char *name, int32_t *type, double *value, void *text)
{
    static int32_t selection;
    value[0] = 0;
    type[0] = 0;
    napa_st_put(text, "");
    if (strcmp(name, "FEMSRT") == 0) {
        if (!napa_is_desc(selection) && !(selection = napa_desc_find("FEM*SELECTION")))
            selection = napa_desc_create("FEM*SELECTION", 0);
        int32_t rec = napa_rec_get(selection, 1, 1);
        if (!rec)
            rec = napa_rec_create(selection, 1, NAPA_STRING, 0, -1);
        type[0] = rec;
        return 1;
    }
    if (strcmp(name, "FEMMNA") == 0) {
        napa_st_put(text, napa_fem_model());
        return 3;
    }
    return 0;
}
