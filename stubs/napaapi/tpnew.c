/*
 * tpnew.c - the TP service functions NEW and SUBSEL of the plain stand-in of
 * the native host (see napaapi.c and tp.c), NOT the host's table processing.
 * NEW makes a run-time table from a record of column names and a record of
 * type letters (I, R, C) through the TPWrapper calls of tp.c; SUBSEL selects
 * the rows that meet one comparison "COLUMN op value" (op = < > <= >= <>),
 * the only criterion form the stand-in reads.
 */
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include "napaapi.h"

#define TP 19
#define TP_E_ARG 19201

int32_t TPWrapper_CreateTable(const char *dname, const char *vers, int32_t ncv, int32_t unit, int32_t *dmodel,
                              const char *opt);
void TPWrapper_AddTableColumn(int32_t it, const char *colid, int32_t recnr, int32_t rtype, int32_t stat,
                              const char *formla, int32_t c, int32_t *colnr, int32_t *colrec);
void TPWrapper_SetKeyColumn(int32_t tp_ref, const char *colname, int32_t nci);
void TPWrapper_GetTableRefnr(const char *name, int32_t *it, int32_t *descr);
int32_t TPWrapper_GetTableRowsCount(int32_t *tp_ref);

/* NEW(name, key, namesRec, typesRec, opt) -> the new table's handle */
static void sf_new(napa_sf *a)
{
    int32_t names = napa_sf_handle(a, 3), types = napa_sf_handle(a, 4), n = napa_rec_size(names);
    if (n != napa_rec_size(types)) {
        napa_raise(3, TP_E_ARG, TP, "column names and types differ in number");
        return;
    }
    int32_t h = TPWrapper_CreateTable(napa_sf_str(a, 1), "", 0, 0, NULL, "");
    for (int32_t c = 1; h && c <= n; c++) {
        const char *t = napa_rec_str(types, c);
        int32_t rtype = t[0] == 'I' ? NAPA_INT : t[0] == 'R' ? NAPA_REAL : NAPA_STRING, colnr, colrec;
        TPWrapper_AddTableColumn(h, napa_rec_str(names, c), 0, rtype, 1, "", 0, &colnr, &colrec);
    }
    if (h && *napa_sf_str(a, 2))
        TPWrapper_SetKeyColumn(h, napa_sf_str(a, 2), 0);
    if (h)
        napa_sf_ret_num(a, h);
}

/* SUBSEL(name, criterion, intRec) -> number of rows met, their 1-based numbers in intRec; -1 if unread */
static void sf_subsel(napa_sf *a)
{
    int32_t h, d, out = napa_sf_handle(a, 3), col = 0, n = 0;
    char name[128], op[3] = "";
    const char *s = napa_sf_str(a, 2);
    size_t len = 0;
    TPWrapper_GetTableRefnr(napa_sf_str(a, 1), &h, &d);
    while (isspace((unsigned char)*s)) s++;
    while ((isalnum((unsigned char)s[len]) || s[len] == '_') && len < sizeof name - 1) len++;
    memcpy(name, s, len);
    name[len] = 0;
    for (s += len; isspace((unsigned char)*s); s++)
        ;
    for (len = 0; len < 2 && strchr("<>=", s[len]); len++)
        op[len] = s[len];
    for (s += len; isspace((unsigned char)*s); s++)
        ;
    char *value = strdup(s);
    size_t vl = strlen(value);
    while (vl && isspace((unsigned char)value[vl - 1])) value[--vl] = 0;
    if (vl >= 2 && (value[0] == '\'' || value[0] == '"') && value[vl - 1] == value[0]) {
        value[vl - 1] = 0;
        memmove(value, value + 1, vl - 1);
    }
    int32_t names = d ? napa_rec_get(d, 1, 1) : 0;
    col = DMWrapper_FindStringInRecord(&names, name);
    if (!col || !*op) {
        free(value);
        napa_raise(3, TP_E_ARG, TP, "criterion not understood");
        napa_sf_ret_num(a, -1);
        return;
    }
    int32_t r = napa_rec_get(d, 100, col), rows = TPWrapper_GetTableRowsCount(&h);
    napa_rec_resize(out, 0);
    for (int32_t i = 1; i <= rows; i++) {
        double cmp;
        if (napa_rec_type(r) == NAPA_STRING)
            cmp = strcmp(napa_rec_str(r, i), value);
        else
            cmp = (napa_rec_type(r) == NAPA_INT ? (double)napa_rec_int(r, i) : napa_rec_real(r, i)) - atof(value);
        int met = !strcmp(op, "=") ? cmp == 0 : !strcmp(op, "<>") ? cmp != 0 : !strcmp(op, "<") ? cmp < 0
                : !strcmp(op, ">") ? cmp > 0 : !strcmp(op, "<=") ? cmp <= 0 : !strcmp(op, ">=") ? cmp >= 0 : 0;
        if (met)
            napa_rec_set_int(out, ++n, i);
    }
    free(value);
    napa_sf_ret_num(a, n);
}

__attribute__((constructor)) static void tpnew_register(void)
{
    napa_sf_register("TP", "NEW", sf_new);
    napa_sf_register("TP", "SUBSEL", sf_subsel);
}
