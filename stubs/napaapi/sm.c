/*
 * sm.c - SMWrapper group and the ship-model service functions (SM ARR and
 * COMPLIST, GM WHATROOM, CP VOLG) of the plain stand-in of the native host (see
 * napaapi.c). The arrangements are what a test stored through the hook below:
 * a name and its compartment names, the first one stored being the default.
 * A compartment is the room of that name in the store (curve.c); its
 * parameters are the records of that description (record number = the
 * quantity's record), and its volumes are those of the room box.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "napaapi.h"

#define NARR 16
static struct { char name[64]; char comps[1024]; } arrs[NARR];
static int narrs, current = -1;

/* hook: stores arrangement name with its compartments "A,B,C" (the first stored is the default) */
NAPA_EXPORT void napaapi_stub_SetArrangement(const char *name, const char *compartments)
{
    int i;
    for (i = 0; i < narrs && strcmp(arrs[i].name, name) != 0; i++)
        ;
    if (i == NARR)
        return;
    if (i == narrs)
        narrs++;
    snprintf(arrs[i].name, sizeof arrs[i].name, "%s", name);
    snprintf(arrs[i].comps, sizeof arrs[i].comps, "%s", compartments);
}

/* hook: forgets every arrangement */
NAPA_EXPORT void napaapi_stub_ClearArrangements(void) { narrs = 0; current = -1; }

static int find_arr(const char *name)
{
    for (int i = 0; i < narrs; i++)
        if (strcmp(arrs[i].name, name) == 0)
            return i;
    return -1;
}

NAPA_EXPORT int32_t SMWrapper_GetCurrentArrangementPtr(void)
{
    return current >= 0 ? napa_desc_find(arrs[current].name) : 0;
}

NAPA_EXPORT void SMWrapper_GetCurrentArrangementName(void *text) { napa_st_put(text, current >= 0 ? arrs[current].name : ""); }

NAPA_EXPORT void SMWrapper_GetParameterOfCompartment(const char *comp, int32_t recnr, int32_t *ival, double *dval,
                                                     void *text)
{
    int32_t d = napa_desc_find(comp), r = d ? napa_rec_get(d, recnr, 1) : 0;
    ival[0] = 0;
    dval[0] = 0;
    napa_st_put(text, "");
    if (!r || napa_rec_size(r) < 1)
        return;
    if (napa_rec_type(r) == NAPA_STRING)
        napa_st_put(text, napa_rec_str(r, 1));
    else if (napa_rec_type(r) == NAPA_INT)
        ival[0] = (int32_t)napa_rec_int(r, 1);
    else
        dval[0] = napa_rec_real(r, 1);
}

/* ARR(): the current arrangement; ARR("DEFAULT"): the default one (error 12002 if none); ARR(name): makes it current */
static void sf_arr(napa_sf *a)
{
    const char *name = napa_sf_str(a, 1);
    if (a->n == 0) {
        napa_sf_ret_str(a, current >= 0 ? arrs[current].name : "");
    } else if (strcmp(name, "DEFAULT") == 0) {
        if (narrs == 0) {
            napa_raise(3, 12002, 4, "no default arrangement");
            return;
        }
        napa_sf_ret_str(a, arrs[0].name);
    } else {
        current = find_arr(name);
        napa_sf_ret_str(a, current >= 0 ? arrs[current].name : "");
    }
}

/* COMPLIST(strrec [, criteria]): the compartments of the current arrangement */
static void sf_complist(napa_sf *a)
{
    int32_t rec = napa_sf_handle(a, 1), n = 0;
    if (current >= 0 && napa_is_rec(rec)) {
        char buf[1024], *save, *tok;
        snprintf(buf, sizeof buf, "%s", arrs[current].comps);
        for (tok = strtok_r(buf, ",", &save); tok; tok = strtok_r(NULL, ",", &save))
            napa_rec_set_str(rec, ++n, tok);
    }
    napa_sf_ret_num(a, n);
}

/* WHATROOM(arr, x, y, z [, opt]): the first compartment of arr whose box holds the point, else "OUTSIDE" */
static void sf_whatroom(napa_sf *a)
{
    int i = find_arr(napa_sf_str(a, 1));
    double p[3] = {napa_sf_num(a, 2), napa_sf_num(a, 3), napa_sf_num(a, 4)};
    if (i >= 0) {
        char buf[1024], *save, *tok;
        snprintf(buf, sizeof buf, "%s", arrs[i].comps);
        for (tok = strtok_r(buf, ",", &save); tok; tok = strtok_r(NULL, ",", &save)) {
            int32_t d = napa_desc_find(tok), in = d != 0;
            double e[6];
            if (d)
                napa_curve_box(d, e);
            for (int j = 0; in && j < 3; j++)
                in = p[j] >= e[2 * j] && p[j] <= e[2 * j + 1];
            if (in) {
                napa_sf_ret_str(a, tok);
                return;
            }
        }
    }
    napa_sf_ret_str(a, "OUTSIDE");
}

/* VOLG(comp, refpoint, z, ...): the volume of the compartment box below z */
static void sf_volg(napa_sf *a)
{
    int32_t d = napa_desc_find(napa_sf_str(a, 1));
    double e[6], z = napa_sf_num(a, 3), v = 0;
    if (d) {
        napa_curve_box(d, e);
        if (z < e[5])
            e[5] = z;
        v = e[5] > e[4] ? (e[1] - e[0]) * (e[3] - e[2]) * (e[5] - e[4]) : 0;
    }
    napa_sf_ret_num(a, v);
}

__attribute__((constructor)) static void register_sm_sfs(void)
{
    napa_sf_register("SM", "ARR", sf_arr);
    napa_sf_register("SM", "COMPLIST", sf_complist);
    napa_sf_register("GM", "WHATROOM", sf_whatroom);
    napa_sf_register("CP", "VOLG", sf_volg);
}
