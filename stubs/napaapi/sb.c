/*
 * sb.c - SBWrapper group of the plain stand-in of the native host (see
 * napaapi.c): no topology is held, so no boundary has a direction (0).
 */
#include "napaapi.h"

NAPA_EXPORT int32_t SBWrapper_DirectionOfElementBoundary(int32_t td, int32_t slist, const char *ornt)
{
    (void)td; (void)slist; (void)ornt;
    return 0;
}
