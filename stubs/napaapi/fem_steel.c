/*
 * fem_steel.c - FEM service functions (subsystem 25) of the plain stand-in of
 * the native host (see napaapi.c). The stand-in holds no FEM model of its own:
 * COMMAND "GET <name>" makes <name> the current model, and DMR answers the
 * stored descriptions, "FEMMODEL*<name>" for the current model (opt "M", none
 * when it is not stored) and
 * "FEMOBJ*<object>" for an object (opt "O").
 */
#include <stdio.h>
#include <string.h>
#include "napaapi.h"

#define FEM 25

static char model[256];

const char *napa_fem_model(void) { return model; }

static void sf_command(napa_sf *a)
{
    const char *c = napa_sf_str(a, 1);
    if (strncmp(c, "GET ", 4) == 0)
        snprintf(model, sizeof model, "%s", c + 4);
    napa_sf_ret_num(a, 0);
}

static void sf_dmr(napa_sf *a)
{
    char name[300];
    if (strcmp(napa_sf_str(a, 2), "M") == 0)
        snprintf(name, sizeof name, "FEMMODEL*%s", model);
    else
        snprintf(name, sizeof name, "FEMOBJ*%s", napa_sf_str(a, 1));
    int32_t d = napa_desc_find(name);
    if (d || strcmp(napa_sf_str(a, 2), "M") == 0) /* a model that is not stored is none (0) */
        napa_sf_ret_obj(a, d);
    else
        napa_raise(3, 1002, FEM, "no such FEM model or object");
}

__attribute__((constructor)) static void register_fem_sfs(void)
{
    napa_sf_register("FEM", "COMMAND", sf_command);
    napa_sf_register("FEM", "DMR", sf_dmr);
}
