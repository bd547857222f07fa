/*
 * ref.c - REFWrapper group of the plain stand-in of the native host (see
 * napaapi.c): the stand-in holds no reference-system variables, so every id is
 * answered as not found (type -9).
 */
#include "napaapi.h"

NAPA_EXPORT void REFWrapper_GetRefSysValue(const char *id, double *value, void *text, int32_t *type)
{
    (void)id;
    value[0] = 0;
    napa_st_put(text, "");
    type[0] = -9;
}
