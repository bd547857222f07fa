/*
 * sm.c - SMWrapper group of the plain stand-in of the native host (see
 * napaapi.c): no ship model is loaded: no current arrangement, compartment
 * parameters are 0 / "".
 */
#include "napaapi.h"

NAPA_EXPORT int32_t SMWrapper_GetCurrentArrangementPtr(void) { return 0; }

NAPA_EXPORT void SMWrapper_GetCurrentArrangementName(void *text) { napa_st_put(text, ""); }

NAPA_EXPORT void SMWrapper_GetParameterOfCompartment(const char *comp, int32_t recnr, int32_t *ival, double *dval,
                                                     void *text)
{
    (void)comp; (void)recnr;
    ival[0] = 0;
    dval[0] = 0;
    napa_st_put(text, "");
}
