/*
 * cr.c - CRWrapper group of the plain stand-in of the native host (see
 * napaapi.c): the stand-in stores no criteria, so the lists stay empty.
 */
#include "napaapi.h"

NAPA_EXPORT void CRWrapper_InitializeCR(const char *p0, const char *p1, double density, int32_t p3)
{
    (void)p0; (void)p1; (void)density; (void)p3;
}

NAPA_EXPORT void CRWrapper_ListStoredCriteria(int32_t ct, int32_t tc, int32_t ut, int32_t *units, int32_t crit)
{
    (void)ct; (void)tc; (void)ut; (void)units; (void)crit;
}
