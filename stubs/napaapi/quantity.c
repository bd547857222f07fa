/*
 * quantity.c - quantity formats of the plain stand-in of the native host (see
 * napaapi.c), NOT the host's quantity catalogue: a few quantities with their
 * record number, unit and format, answered by the service function AD FORMAT
 * and used by the table columns of tp.c. An unknown quantity has NR -1.
 */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include "napaapi.h"

typedef struct { const char *sym; int32_t nr; const char *u, *uo, *sh, *lh; int32_t f, d; } napa_qnt;

/* symbol, NR, U (INT / CHAR / a real's unit), UO, short and long header, field length, decimals */
static const napa_qnt qnts[] = {
    {"VT", 101, "m", "m", "VT", "Vertical coordinate", 8, 3},
    {"X", 102, "m", "m", "X", "Longitudinal coordinate", 8, 3},
    {"AREA", 103, "m2", "m2", "AREA", "Area", 9, 2},
    {"VOL", 104, "m3", "m3", "VOL", "Volume", 10, 1},
    {"MASS", 105, "t", "t", "MASS", "Mass", 10, 1},
    {"ANGLE", 106, "degree", "degree", "ANGLE", "Angle", 7, 2},
    {"ID", 107, "CHAR", "CHAR", "ID", "Identifier", 16, 0},
    {"NR", 108, "INT", "INT", "NR", "Number", 6, 0},
    {"REQ", 109, "", "", "REQ", "Required value", 10, 3},
    {"ATTV", 110, "", "", "ATTV", "Attained value", 10, 3},
    {"STAT", 111, "CHAR", "CHAR", "STAT", "Status", 8, 0},
    {"MOMNT", 112, "", "", "MOMNT", "Moment", 10, 1},
    {"MAXKG", 113, "m", "m", "MAXKG", "Maximum KG", 8, 3},
    {"MINGM", 114, "m", "m", "MINGM", "Minimum GM", 8, 3},
    {"UNIT", 115, "CHAR", "CHAR", "UNIT", "Unit", 8, 0},
};
#define NQNTS ((int)(sizeof qnts / sizeof qnts[0]))

const napa_qnt *napa_qnt_find(const char *sym)
{
    for (int i = 0; sym && i < NQNTS; i++)
        if (strcasecmp(qnts[i].sym, sym) == 0)
            return &qnts[i];
    return NULL;
}

const napa_qnt *napa_qnt_by_nr(int32_t nr)
{
    for (int i = 0; i < NQNTS; i++)
        if (qnts[i].nr == nr)
            return &qnts[i];
    return NULL;
}

/* the record number of a quantity: its NR above, else a number given to the
 * symbol at its first use (1001 up), so that values can be stored under any symbol */
static char given[512][40];
static int ngiven;

/* the record number a symbol has, -1 if it is no quantity (ADWrapper_GetRecordNumberOfQuantity) */
int32_t napa_qnt_known(const char *sym)
{
    const napa_qnt *q = napa_qnt_find(sym);
    if (q)
        return q->nr;
    for (int i = 0; i < ngiven; i++)
        if (strcasecmp(given[i], sym) == 0)
            return 1001 + i;
    return -1;
}

int32_t napa_qnt_nr(const char *sym)
{
    int32_t nr = napa_qnt_known(sym);
    if (nr >= 0)
        return nr;
    if (ngiven == 512 || strlen(sym) >= sizeof given[0])
        return -1;
    strcpy(given[ngiven], sym);
    return 1001 + ngiven++;
}

/* hook: makes sym (and Q of "Q/x") a quantity of the catalogue; answers its record number */
NAPA_EXPORT int32_t napaapi_stub_QuantityNumber(const char *sym)
{
    char q[40];
    snprintf(q, sizeof q, "%.*s", (int)strcspn(sym, "/"), sym);
    napa_qnt_nr(q);
    return napa_qnt_nr(sym);
}

/* the symbol of a record number, "" if none */
const char *napa_qnt_sym(int32_t nr)
{
    const napa_qnt *q = napa_qnt_by_nr(nr);
    if (q)
        return q->sym;
    return nr > 1000 && nr <= 1000 + ngiven ? given[nr - 1001] : "";
}

/* record type of the quantity's values: INT 1, CHAR 3, else REAL 2 */
int32_t napa_qnt_type(const napa_qnt *q)
{
    return strcmp(q->u, "INT") == 0 ? NAPA_INT : strcmp(q->u, "CHAR") == 0 ? NAPA_STRING : NAPA_REAL;
}

/* FORMAT(qnt, prop): NR/F/D a number, U/S/SH/LH/UO a text; a symbol given through the hook has
 * its number and no format */
static void sf_format(napa_sf *a)
{
    const napa_qnt *q = napa_qnt_find(napa_sf_str(a, 1));
    const char *p = napa_sf_str(a, 2);
    if (strcmp(p, "NR") == 0)
        napa_sf_ret_num(a, q ? q->nr : napa_qnt_known(napa_sf_str(a, 1)));
    else if (strcmp(p, "F") == 0)
        napa_sf_ret_num(a, q ? q->f : 0);
    else if (strcmp(p, "D") == 0)
        napa_sf_ret_num(a, q ? q->d : 0);
    else if (strcmp(p, "U") == 0 || strcmp(p, "UO") == 0 || strcmp(p, "S") == 0)
        napa_sf_ret_str(a, !q ? "" : p[0] == 'S' ? q->sym : p[1] ? q->uo : q->u);
    else if (strcmp(p, "SH") == 0 || strcmp(p, "LH") == 0)
        napa_sf_ret_str(a, !q ? "" : p[0] == 'S' ? q->sh : q->lh);
    else
        napa_raise(3, 20001, 20, "unknown FORMAT property");
}

__attribute__((constructor)) static void quantity_register(void)
{
    napa_sf_register("AD", "FORMAT", sf_format);
}
