/*
 * ref.c - REFWrapper group and the AD service function REFVALUE of the plain
 * stand-in of the native host (see napaapi.c). The reference-system variables
 * are what a test stored through the hook below; an id not stored is answered
 * as not found (type -9).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "napaapi.h"

#define NVAR 64
static struct { char name[16]; int32_t type, group; char descr[128], value[256]; } vars[NVAR];
static int nvars;

/* hook: stores variable name, type 2 = number (value as text) or 1 = text, its group and description */
NAPA_EXPORT void napaapi_stub_SetRefVariable(const char *name, int32_t type, int32_t group, const char *descr,
                                             const char *value)
{
    int i;
    for (i = 0; i < nvars && strcmp(vars[i].name, name) != 0; i++)
        ;
    if (i == NVAR)
        return;
    if (i == nvars)
        nvars++;
    snprintf(vars[i].name, sizeof vars[i].name, "%s", name);
    vars[i].type = type;
    vars[i].group = group;
    snprintf(vars[i].descr, sizeof vars[i].descr, "%s", descr);
    snprintf(vars[i].value, sizeof vars[i].value, "%s", value);
}

/* type -1 and the number, 0 and the text, or -9 when not stored */
NAPA_EXPORT void REFWrapper_GetRefSysValue(const char *id, double *value, void *text, int32_t *type)
{
    value[0] = 0;
    napa_st_put(text, "");
    type[0] = -9;
    for (int i = 0; i < nvars; i++)
        if (strcmp(vars[i].name, id) == 0) {
            if (vars[i].type == 2) {
                type[0] = -1;
                value[0] = strtod(vars[i].value, NULL);
            } else {
                type[0] = 0;
                napa_st_put(text, vars[i].value);
            }
        }
}

/* REFVALUE("ALL", d): records 1 names, 2 types, 3 descriptions, 4 values (text), 5 groups */
static void sf_refvalue(napa_sf *a)
{
    int32_t d = napa_sf_handle(a, 2);
    if (strcmp(napa_sf_str(a, 1), "ALL") == 0 && napa_is_desc(d)) {
        int32_t r[5] = {napa_rec_create(d, 1, NAPA_STRING, 0, -1), napa_rec_create(d, 2, NAPA_INT, 0, -1),
                        napa_rec_create(d, 3, NAPA_STRING, 0, -1), napa_rec_create(d, 4, NAPA_STRING, 0, -1),
                        napa_rec_create(d, 5, NAPA_INT, 0, -1)};
        for (int i = 0; i < nvars; i++) {
            napa_rec_set_str(r[0], i + 1, vars[i].name);
            napa_rec_set_int(r[1], i + 1, vars[i].type);
            napa_rec_set_str(r[2], i + 1, vars[i].descr);
            napa_rec_set_str(r[3], i + 1, vars[i].value);
            napa_rec_set_int(r[4], i + 1, vars[i].group);
        }
    }
    napa_sf_ret_num(a, nvars);
}

__attribute__((constructor)) static void register_ref_sfs(void) { napa_sf_register("AD", "REFVALUE", sf_refvalue); }
