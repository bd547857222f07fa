/*
 * dotnet.c - SoldemexDotNetWrapper group of the plain stand-in of the native
 * host (see napaapi.c): the .NET side says it is up, console lines go to stdout,
 * fixed release and build numbers.
 */
#include <stdio.h>
#include "napaapi.h"

static int dotnet_in_business;

NAPA_EXPORT void SoldemexDotNetWrapper_TellNativeSoldemexDotNetIsInBusiness(void) { dotnet_in_business = 1; }

/* hook: whether the .NET side said it is up */
NAPA_EXPORT int32_t napaapi_stub_DotNetInBusiness(void) { return dotnet_in_business; }

NAPA_EXPORT void SoldemexDotNetWrapper_ConsolePrintln(const char *part)
{
    printf("%s\n", part ? part : "");
    fflush(stdout);
}

/* release: year * 100 + release number in that year */
NAPA_EXPORT int32_t SoldemexDotNetWrapper_GetSOLDEMEXRelease(void) { return 201530; }

NAPA_EXPORT int32_t SoldemexDotNetWrapper_GetSOLDEMEXBuildNR(void) { return 1; }
