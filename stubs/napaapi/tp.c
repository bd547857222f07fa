/*
 * tp.c - TPWrapper group of the plain stand-in of the native host (see
 * napaapi.c), NOT the host's table processing: it keeps a table as the
 * description layout that TPWrapper and NTable read, answers the TP calls and
 * the service functions TP READ/WRITE from it, and sends the table events
 * synchronously. It computes no formulas, checks and no combined tables.
 *
 * A table is a description (type 1970) with the records
 *   1 column names, 2 quantity symbols, 4 formulas, 6 headers, 41 help texts
 *     (STRING, one element per column),
 *   91 INT [key column 1-based or 0, number of visible columns],
 *   97 INT column definition statuses (1 primary, 1000 formula, 2000 apply;
 *     the stand-in's own record),
 *   100 one value record per column, in column order (its size = rows).
 * Table handles are 1, 2, ... (index into tabs[] + 1).
 * Events: 190007/190008 [handle, col1, line1], 190010/190011 [handle, line1],
 * 190012-190014 [handle, col1], 190030 [handle]; numbers as event parameters.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "napaapi.h"

#define TP 19
#define TP_E_REF 19703  /* reference to a non-existent table */
#define TP_E_ARG 19201  /* no such column, line or table */
#define REC_DSTAT 97
#define REC_VALUE 100
#define MAXTAB 256

/* quantity catalogue of quantity.c */
typedef struct { const char *sym; int32_t nr; const char *u, *uo, *sh, *lh; int32_t f, d; } napa_qnt;
const napa_qnt *napa_qnt_find(const char *sym);
const napa_qnt *napa_qnt_by_nr(int32_t nr);
int32_t napa_qnt_type(const napa_qnt *q);

static struct { int32_t desc, rows; } tabs[MAXTAB];
static int32_t ntabs;

static const int32_t strrecs[] = {1, 2, 4, 6, 41};
#define NSTRRECS 5

/* the table's description, 0 (raised) if h is no live table */
static int32_t tab_desc(int32_t h)
{
    if (h < 1 || h > ntabs || !tabs[h - 1].desc || !napa_is_desc(tabs[h - 1].desc)) {
        napa_raise(3, TP_E_REF, TP, "invalid table reference");
        return 0;
    }
    return tabs[h - 1].desc;
}

static int32_t tab_of_desc(int32_t d)
{
    for (int32_t i = 0; i < ntabs; i++)
        if (tabs[i].desc == d && d)
            return i + 1;
    return 0;
}

static int32_t rec(int32_t d, int32_t nr) { return napa_rec_get(d, nr, 1); }
static int32_t ncols(int32_t d) { return rec(d, 1) ? napa_rec_size(rec(d, 1)) : 0; }
static int32_t valrec(int32_t d, int32_t c) { return napa_rec_get(d, REC_VALUE, c); }

static int32_t col_of_name(int32_t d, const char *name)
{
    int32_t r = rec(d, 1);
    return DMWrapper_FindStringInRecord(&r, name);
}

/* sends a table event with up to three numeric parameters */
static void tp_event(int32_t ev, int32_t n, int32_t p1, int32_t p2, int32_t p3)
{
    int32_t p[3] = {p1, p2, p3};
    int32_t d = napa_desc_create("", 0);
    int32_t t = napa_rec_create(d, 75002, NAPA_INT, n + 1, -1);
    int32_t x = napa_rec_create(d, 75003, NAPA_REAL, n + 1, -1);
    napa_rec_create(d, 75004, NAPA_STRING, n + 1, -1);
    for (int32_t i = 1; i <= n; i++) {
        napa_rec_set_int(t, i, 1);
        napa_rec_set_real(x, i, p[i - 1]);
    }
    napaapi_stub_FireEvent(ev, d);
    if (napa_is_desc(d))
        napa_desc_delete(d);
}

/* gives description d the table layout (missing records only) and a handle */
static int32_t make_table(int32_t d)
{
    int32_t h = tab_of_desc(d);
    if (h)
        return h;
    for (int i = 0; i < NSTRRECS; i++)
        if (!rec(d, strrecs[i]))
            napa_rec_create(d, strrecs[i], NAPA_STRING, ncols(d), -1);
    if (!rec(d, 91)) {
        int32_t r = napa_rec_create(d, 91, NAPA_INT, 2, -1);
        napa_rec_set_int(r, 2, ncols(d));
    }
    if (!rec(d, REC_DSTAT)) {
        int32_t r = napa_rec_create(d, REC_DSTAT, NAPA_INT, ncols(d), -1);
        for (int32_t c = 1; c <= ncols(d); c++)
            napa_rec_set_int(r, c, 1);
    }
    for (h = 0; h < ntabs && tabs[h].desc && napa_is_desc(tabs[h].desc); h++)
        ;
    if (h == MAXTAB) {
        napa_raise(3, TP_E_ARG, TP, "too many tables");
        return 0;
    }
    if (h == ntabs)
        ntabs++;
    tabs[h].desc = d;
    tabs[h].rows = valrec(d, 1) ? napa_rec_size(valrec(d, 1)) : 0;
    return h + 1;
}

/* the runtime table of that name, or a stored description made a table; 0 if none */
static int32_t table_by_name(const char *name)
{
    for (int32_t i = 0; i < ntabs; i++)
        if (tabs[i].desc && napa_is_desc(tabs[i].desc) && strcmp(napa_desc_name(tabs[i].desc), name) == 0)
            return i + 1;
    int32_t d = napa_desc_find(name);
    return d ? make_table(d) : 0;
}

NAPA_EXPORT int32_t TPWrapper_CreateTable(const char *dname, const char *vers, int32_t ncv, int32_t unit,
                                          int32_t *dmodel, const char *opt)
{
    (void)vers, (void)ncv, (void)unit, (void)dmodel;
    int32_t d = napa_desc_find(dname);
    if (d && tab_of_desc(d)) {
        napa_raise(3, TP_E_ARG, TP, "table already in run time");
        return 0;
    }
    if (d && !strchr(opt, 'O')) {
        napa_raise(3, TP_E_ARG, TP, "table exists");
        return 0;
    }
    if (d)
        napa_desc_empty(d);
    else
        d = napa_desc_create(dname, 1970);
    return make_table(d);
}

NAPA_EXPORT void TPWrapper_ConvertDescriptionToTable(int32_t *descr)
{
    if (!napa_is_desc(*descr))
        napa_raise(3, TP_E_REF, TP, "not a description");
    else
        make_table(*descr);
}

NAPA_EXPORT int32_t TPWrapper_GetTableFromDescription(int32_t *tabdes, const char *name, const char *opt)
{
    (void)name, (void)opt;
    if (!napa_is_desc(*tabdes)) {
        napa_raise(3, TP_E_REF, TP, "not a description");
        return 0;
    }
    return make_table(*tabdes);
}

NAPA_EXPORT int32_t TPWrapper_GetDescriptionFromTableHandle(int32_t it)
{
    if (it < 1 || it > ntabs || !napa_is_desc(tabs[it - 1].desc))
        return 0;
    return tabs[it - 1].desc;
}

NAPA_EXPORT int32_t TPWrapper_GetTableHandleFromDescription(int32_t *descr)
{
    return napa_is_desc(*descr) ? tab_of_desc(*descr) : 0;
}

NAPA_EXPORT void TPWrapper_GetTableRefnr(const char *name, int32_t *it, int32_t *descr)
{
    *it = 0;
    *descr = 0;
    for (int32_t i = 0; i < ntabs; i++)
        if (tabs[i].desc && napa_is_desc(tabs[i].desc) && strcmp(napa_desc_name(tabs[i].desc), name) == 0) {
            *it = i + 1;
            *descr = tabs[i].desc;
        }
}

/* it > 0 a table handle, it < 0 a description pointer ("" when it is no table) */
NAPA_EXPORT void TPWrapper_GetTableName(int32_t *it, void *name_str, int32_t nc)
{
    (void)nc;
    int32_t d = *it > 0 ? tab_desc(*it) : (tab_of_desc(-*it) ? -*it : 0);
    napa_st_put(name_str, d ? napa_desc_name(d) : "");
}

NAPA_EXPORT void TPWrapper_GetTablePrefix(int32_t *it, void *prefix_str)
{
    int32_t d = tab_desc(*it);
    char prefix[256] = "";
    if (d) {
        const char *name = napa_desc_name(d), *star = strchr(name, '*');
        if (star && star - name < (int)sizeof prefix)
            snprintf(prefix, sizeof prefix, "%.*s", (int)(star - name) + 1, name);
    }
    napa_st_put(prefix_str, prefix);
}

NAPA_EXPORT int32_t TPWrapper_GetTableRowsCount(int32_t *tp_ref)
{
    return tab_desc(*tp_ref) ? tabs[*tp_ref - 1].rows : 0;
}

NAPA_EXPORT int32_t TPWrapper_GetTableColumnsCount(int32_t *tp_ref)
{
    int32_t d = tab_desc(*tp_ref);
    return d ? ncols(d) : 0;
}

NAPA_EXPORT int32_t TPWrapper_GetTableKeyColumnIndex(int32_t tp_ref)
{
    int32_t d = tab_desc(tp_ref);
    return d ? (int32_t)napa_rec_int(rec(d, 91), 1) : 0;
}

NAPA_EXPORT void TPWrapper_SetKeyColumn(int32_t tp_ref, const char *colname, int32_t nci)
{
    (void)nci;
    int32_t d = tab_desc(tp_ref), c;
    if (!d)
        return;
    if (!(c = col_of_name(d, colname)) || napa_rec_type(valrec(d, c)) != NAPA_STRING) {
        napa_raise(3, TP_E_ARG, TP, "no such string column");
        return;
    }
    napa_rec_set_int(rec(d, 91), 1, c);
}

/* puts column metadata at position pos (1-based) of the per-column records */
static void meta_insert(int32_t d, int32_t pos, const char *const *s, int32_t dstat)
{
    for (int i = 0; i < NSTRRECS; i++) {
        int32_t r = rec(d, strrecs[i]);
        napa_rec_insert(r, pos, 1);
        napa_rec_set_str(r, pos, s[i]);
    }
    napa_rec_insert(rec(d, REC_DSTAT), pos, 1);
    napa_rec_set_int(rec(d, REC_DSTAT), pos, dstat);
}

static void meta_remove(int32_t d, int32_t pos)
{
    for (int i = 0; i < NSTRRECS; i++)
        napa_rec_insert(rec(d, strrecs[i]), pos, -1);
    napa_rec_insert(rec(d, REC_DSTAT), pos, -1);
}

NAPA_EXPORT void TPWrapper_AddTableColumn(int32_t it, const char *colid, int32_t recnr, int32_t rtype, int32_t stat,
                                          const char *formla, int32_t c, int32_t *colnr, int32_t *colrec)
{
    int32_t d = tab_desc(it);
    const napa_qnt *q = NULL;
    const char *name = colid;
    *colnr = 0;
    *colrec = 0;
    if (!d)
        return;
    if (recnr > 0 && !(q = napa_qnt_by_nr(recnr))) {
        napa_raise(3, TP_E_ARG, TP, "unknown standard quantity");
        return;
    }
    if (q)
        name = q->sym;
    else if (rtype == 0 && !(q = napa_qnt_find(colid))) {
        napa_raise(3, TP_E_ARG, TP, "unknown quantity");
        return;
    }
    if (rtype == 0)
        rtype = napa_qnt_type(q);
    if (!*name || col_of_name(d, name)) {
        napa_raise(3, TP_E_ARG, TP, *name ? "column exists" : "column name missing");
        return;
    }
    int32_t r91 = rec(d, 91), n = ncols(d), vis = (int32_t)napa_rec_int(r91, 2), key = (int32_t)napa_rec_int(r91, 1);
    int32_t pos = c ? vis + 1 : n + 1;
    const char *meta[NSTRRECS] = {name, q ? q->sym : "", formla, "", ""};
    meta_insert(d, pos, meta, stat);
    int32_t r = napa_rec_create(d, REC_VALUE, rtype, tabs[it - 1].rows, -1);
    if (pos <= n)
        napa_rec_move_after(r, pos > 1 ? valrec(d, pos - 1) : 0, d);
    if (key >= pos)
        napa_rec_set_int(r91, 1, key + 1);
    if (c)
        napa_rec_set_int(r91, 2, vis + 1);
    *colnr = pos;
    *colrec = r;
    tp_event(190012, 2, it, pos, 0);
}

NAPA_EXPORT void TPWrapper_DeleteTableColumn(int32_t tp_ref, int32_t colindex)
{
    int32_t d = tab_desc(tp_ref);
    if (!d)
        return;
    if (colindex < 1 || colindex > ncols(d)) {
        napa_raise(3, TP_E_ARG, TP, "no such column");
        return;
    }
    int32_t r91 = rec(d, 91), key = (int32_t)napa_rec_int(r91, 1), vis = (int32_t)napa_rec_int(r91, 2);
    napa_rec_delete(valrec(d, colindex));
    meta_remove(d, colindex);
    napa_rec_set_int(r91, 1, key == colindex ? 0 : key > colindex ? key - 1 : key);
    if (colindex <= vis)
        napa_rec_set_int(r91, 2, vis - 1);
}

NAPA_EXPORT void TPWrapper_MoveTableColumn(int32_t tp_ref, int32_t col1, int32_t col2)
{
    int32_t d = tab_desc(tp_ref), n;
    if (!d)
        return;
    n = ncols(d);
    if (col1 < 1 || col1 > n || col2 < 1 || col2 > n) {
        napa_raise(3, TP_E_ARG, TP, "no such column");
        return;
    }
    if (col1 == col2) {
        tp_event(190013, 2, tp_ref, col2, 0);
        return;
    }
    char *meta[NSTRRECS];
    for (int i = 0; i < NSTRRECS; i++)
        meta[i] = strdup(napa_rec_str(rec(d, strrecs[i]), col1));
    int32_t dstat = (int32_t)napa_rec_int(rec(d, REC_DSTAT), col1), r = valrec(d, col1);
    int32_t after = col2 == 1 ? 0 : valrec(d, col2 < col1 ? col2 - 1 : col2);
    meta_remove(d, col1);
    meta_insert(d, col2, (const char *const *)meta, dstat);
    for (int i = 0; i < NSTRRECS; i++)
        free(meta[i]);
    napa_rec_move_after(r, after, d);
    int32_t r91 = rec(d, 91), key = (int32_t)napa_rec_int(r91, 1);
    if (key == col1)
        key = col2;
    else if (col1 < key && key <= col2)
        key--;
    else if (col2 <= key && key < col1)
        key++;
    napa_rec_set_int(r91, 1, key);
    tp_event(190013, 2, tp_ref, col2, 0);
}

/* decimals of a column: its quantity's, else 3 for reals and 0 for the rest */
static int32_t col_decimals(int32_t d, int32_t c)
{
    const napa_qnt *q = napa_qnt_find(napa_rec_str(rec(d, 2), c));
    return q ? q->d : napa_rec_type(valrec(d, c)) == NAPA_REAL ? 3 : 0;
}

NAPA_EXPORT void TPWrapper_GetColumnParameters(int32_t tp_ref, int32_t ncol, int32_t *tstat, int32_t *tdstat,
                                               int32_t *tunit, float *tform, float *tcoeff, int32_t *colrec)
{
    int32_t d = tab_desc(tp_ref);
    for (int32_t c = 1; c <= ncol; c++) {
        int ok = d && c <= ncols(d);
        tstat[c - 1] = ok ? (int32_t)napa_rec_int(rec(d, REC_DSTAT), c) : 0;
        tdstat[c - 1] = 0;
        tunit[c - 1] = 0;
        tform[c - 1] = ok ? (float)col_decimals(d, c) : 0;
        tcoeff[c - 1] = 1;
        colrec[c - 1] = ok ? valrec(d, c) : 0;
    }
}

/* dn > 0 inserts dn rows before line lnr, dn < 0 removes -dn rows from lnr; (0, 0) clears */
NAPA_EXPORT void TPWrapper_SetTableSize(int32_t tp_ref, int32_t lnr, int32_t dn)
{
    int32_t d = tab_desc(tp_ref), rows;
    if (!d)
        return;
    rows = tabs[tp_ref - 1].rows;
    if (dn == 0) {
        if (lnr == 0) {
            for (int32_t c = 1; c <= ncols(d); c++)
                napa_rec_resize(valrec(d, c), 0);
            tabs[tp_ref - 1].rows = 0;
        }
        return;
    }
    if (lnr < 1 || lnr > rows + (dn > 0) || (dn < 0 && lnr - dn - 1 > rows)) {
        napa_raise(3, TP_E_ARG, TP, "no such line");
        return;
    }
    for (int32_t c = 1; c <= ncols(d); c++)
        napa_rec_insert(valrec(d, c), lnr, dn);
    tabs[tp_ref - 1].rows = rows + dn;
    tp_event(dn > 0 ? 190010 : 190011, 2, tp_ref, lnr, 0);
}

/* opt "*": clear to the calculated value (the stand-in calculates nothing: 0 / ""); "I": undo point */
NAPA_EXPORT void TPWrapper_SetTableValue(int32_t it, int32_t colnr, int32_t lnr, int32_t ival, double rval,
                                         const char *sval, const char *opt)
{
    int32_t d = tab_desc(it), r;
    if (!d)
        return;
    if (colnr < 1 || colnr > ncols(d) || lnr < 1 || lnr > tabs[it - 1].rows) {
        napa_raise(3, TP_E_ARG, TP, "no such cell");
        return;
    }
    int clear = strchr(opt, '*') != NULL;
    r = valrec(d, colnr);
    switch (napa_rec_type(r)) {
    case NAPA_INT: napa_rec_set_int(r, lnr, clear ? 0 : ival); break;
    case NAPA_REAL: napa_rec_set_real(r, lnr, clear ? 0 : rval); break;
    default: napa_rec_set_str(r, lnr, clear ? "" : sval); break;
    }
    tp_event(190007, 3, it, colnr, lnr);
}

/* sends ev the way the host does (ev arrives as a pointer-sized number) */
NAPA_EXPORT void TPWrapper_RaiseTableEvent(int32_t *ev, int32_t table, int32_t colnr, int32_t lnr)
{
    switch (*ev) {
    case 190007: case 190008: tp_event(*ev, 3, table, colnr, lnr); break;
    case 190010: case 190011: tp_event(*ev, 2, table, lnr, 0); break;
    case 190012: case 190013: case 190014: tp_event(*ev, 2, table, colnr, 0); break;
    default: tp_event(*ev, 1, table, 0, 0); break;
    }
}

static int32_t sort_d, sort_c1, sort_c2;

static int cmp_cell(int32_t r, int32_t a, int32_t b)
{
    switch (napa_rec_type(r)) {
    case NAPA_INT: { int64_t x = napa_rec_int(r, a), y = napa_rec_int(r, b); return (x > y) - (x < y); }
    case NAPA_REAL: { double x = napa_rec_real(r, a), y = napa_rec_real(r, b); return (x > y) - (x < y); }
    default: return strcmp(napa_rec_str(r, a), napa_rec_str(r, b));
    }
}

static int cmp_rows(int32_t a, int32_t b)
{
    int v = sort_c1 ? cmp_cell(valrec(sort_d, sort_c1), a, b) : 0;
    return v || !sort_c2 ? v : cmp_cell(valrec(sort_d, sort_c2), a, b);
}

/* sorts the lines by the column records pcol (then scol); opt "R" descending, "N" no event */
NAPA_EXPORT void TPWrapper_SortTable(int32_t it, int32_t *pcol, int32_t *scol, const char *opt)
{
    int32_t d = tab_desc(it), n;
    if (!d)
        return;
    n = tabs[it - 1].rows;
    sort_d = d;
    sort_c1 = sort_c2 = 0;
    for (int32_t c = 1; c <= ncols(d); c++) {
        if (*pcol && valrec(d, c) == *pcol) sort_c1 = c;
        if (*scol && valrec(d, c) == *scol) sort_c2 = c;
    }
    int desc = strchr(opt, 'R') != NULL;
    int32_t *perm = malloc(sizeof *perm * (n + 1));
    for (int32_t i = 0; i < n; i++) { /* stable insertion sort of line numbers */
        int32_t j = i;
        for (; j > 0 && (desc ? -cmp_rows(perm[j - 1], i + 1) : cmp_rows(perm[j - 1], i + 1)) > 0; j--)
            perm[j] = perm[j - 1];
        perm[j] = i + 1;
    }
    for (int32_t c = 1; c <= ncols(d); c++) {
        int32_t r = valrec(d, c), t = napa_rec_type(r);
        int32_t tmp = napa_rec_create(d, 0, t, n, -1);
        for (int32_t i = 1; i <= n; i++) {
            if (t == NAPA_INT) napa_rec_set_int(tmp, i, napa_rec_int(r, perm[i - 1]));
            else if (t == NAPA_REAL) napa_rec_set_real(tmp, i, napa_rec_real(r, perm[i - 1]));
            else napa_rec_set_str(tmp, i, napa_rec_str(r, perm[i - 1]));
        }
        for (int32_t i = 1; i <= n; i++) {
            if (t == NAPA_INT) napa_rec_set_int(r, i, napa_rec_int(tmp, i));
            else if (t == NAPA_REAL) napa_rec_set_real(r, i, napa_rec_real(tmp, i));
            else napa_rec_set_str(r, i, napa_rec_str(tmp, i));
        }
        napa_rec_delete(tmp);
    }
    free(perm);
    if (!strchr(opt, 'N'))
        tp_event(190008, 3, it, 0, 0);
}

NAPA_EXPORT void TPWrapper_RemoveTable(int32_t it, int32_t *tlist, int32_t *chlist, const char *opt)
{
    (void)tlist, (void)chlist, (void)opt;
    if (!tab_desc(it))
        return;
    tabs[it - 1].desc = 0;
    tp_event(190030, 1, it, 0, 0);
}

/* 0 when there is no such table: TP.Tabref's callers take 0 as "not found" */
NAPA_EXPORT int32_t TPWrapper_LoadTable(const char *table) { return table_by_name(table); }

/* no combined tables: the parts record stays empty */
NAPA_EXPORT void TPWrapper_GetTableParts(int32_t it, int32_t *rec_, const char *opt)
{
    (void)rec_, (void)opt;
    tab_desc(it);
}

/* the stand-in has no work area and no undo history: accepted, nothing kept */
NAPA_EXPORT void TPWrapper_LoadTableInCurrentWA(int32_t it) { tab_desc(it); }
NAPA_EXPORT void TPWrapper_LoadTableInCurrentWASelect(int32_t it, int32_t *sel) { (void)sel; tab_desc(it); }
NAPA_EXPORT void TPWrapper_SetTableUndo(int32_t it, const char *opt) { (void)opt; tab_desc(it); }
NAPA_EXPORT void TPWrapper_UndoRedo(int32_t tabref, const char *opt) { (void)opt; tab_desc(tabref); }

/* a record number 50 right after the dictionary record unitr */
NAPA_EXPORT void TPWrapper_CreateRecord50(int32_t *unitr, int32_t *rec_descr)
{
    *rec_descr = napa_rec_create(*unitr, 50, NAPA_STRING, 0, 0);
}

/* READ(name, ...) -> table handle: the table in run time, or the stored description */
static void sf_read(napa_sf *a)
{
    int32_t h = table_by_name(napa_sf_str(a, 1));
    if (!h)
        napa_raise(3, TP_E_ARG, TP, "table not found");
    else
        napa_sf_ret_num(a, h);
}

/* WRITE(handle, newName, version, dbUnit[, project]): stores a copy under newName */
static void sf_write(napa_sf *a)
{
    int32_t d = tab_desc((int32_t)napa_sf_num(a, 1));
    const char *name = napa_sf_str(a, 2);
    if (!d)
        return;
    if (strcmp(name, napa_desc_name(d)) != 0) {
        int32_t to = napa_desc_find(name);
        if (to && tab_of_desc(to)) {
            napa_raise(3, TP_E_ARG, TP, "target is a table in run time");
            return;
        }
        if (to)
            napa_desc_empty(to);
        else
            to = napa_desc_create(name, 1970);
        for (int32_t r = napa_rec_first(d); r; r = napa_rec_next(r)) {
            int32_t t = napa_rec_type(r), n = napa_rec_size(r);
            int32_t c = napa_rec_create(to, napa_rec_number(r), t, n, -1);
            for (int32_t i = 1; i <= n; i++) {
                if (t == NAPA_INT) napa_rec_set_int(c, i, napa_rec_int(r, i));
                else if (t == NAPA_REAL) napa_rec_set_real(c, i, napa_rec_real(r, i));
                else napa_rec_set_str(c, i, napa_rec_str(r, i));
            }
        }
    }
    napa_sf_ret_num(a, 0);
}

/* the runtime table named by argument i (a name or a handle), 0 (raised) if none */
static int32_t sf_table(napa_sf *a, int32_t i)
{
    int32_t h = 0;
    if (napa_sf_type(a, i) == 2) {
        int32_t d;
        TPWrapper_GetTableRefnr(napa_sf_str(a, i), &h, &d);
    } else
        h = (int32_t)napa_sf_num(a, i);
    return tab_desc(h) ? h : 0;
}

/* DMR(table) -> the table's description */
static void sf_dmr(napa_sf *a)
{
    int32_t h = sf_table(a, 1);
    if (h)
        napa_sf_ret_obj(a, tabs[h - 1].desc);
}

/* REMOVE(table): the table leaves run time */
static void sf_remove(napa_sf *a)
{
    int32_t h = sf_table(a, 1);
    if (h) {
        TPWrapper_RemoveTable(h, NULL, NULL, "");
        napa_sf_ret_num(a, 0);
    }
}

/* EVENTS(level) -> the previous level of table messaging (kept, not acted on) */
static void sf_events(napa_sf *a)
{
    static int32_t level = 1;
    int32_t previous = level;
    level = (int32_t)napa_sf_num(a, 1);
    napa_sf_ret_num(a, previous);
}

__attribute__((constructor)) static void tp_register(void)
{
    napa_sf_register("TP", "DMR", sf_dmr);
    napa_sf_register("TP", "REMOVE", sf_remove);
    napa_sf_register("TP", "EVENTS", sf_events);
    napa_sf_register("TP", "READ", sf_read);
    napa_sf_register("TP", "WRITE", sf_write);
}
