/*
 * ap.c - APWrapper group of the plain stand-in of the native host (see
 * napaapi.c): printing goes to stdout; list-class destinations are kept as set.
 */
#include <stdio.h>
#include <string.h>
#include "napaapi.h"

#define NCLASSES 256
static int32_t dest1[NCLASSES], dest2[NCLASSES];

NAPA_EXPORT void APWrapper_PrintString(const char *s, int32_t ncp, int32_t pos, int32_t lc)
{
    (void)pos; (void)lc;
    int32_t n = (int32_t)strlen(s ? s : "");
    printf("%.*s\n", ncp >= 0 && ncp < n ? ncp : n, s ? s : "");
    fflush(stdout);
}

NAPA_EXPORT void APWrapper_GetListClassDestinations(int32_t lc, int32_t *d1, int32_t *d2)
{
    int ok = lc >= 0 && lc < NCLASSES;
    d1[0] = ok ? dest1[lc] : 0;
    d2[0] = ok ? dest2[lc] : 0;
}

NAPA_EXPORT void APWrapper_SetListClassDestinations(int32_t lc, int32_t d1, int32_t d2)
{
    if (lc >= 0 && lc < NCLASSES) {
        dest1[lc] = d1;
        dest2[lc] = d2;
    }
}
