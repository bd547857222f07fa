/*
 * ld.c - LDWrapper group (lightweight) of the plain stand-in of the native host
 * (see napaapi.c). A lightweight is a stored description holding its elements
 * in eight records (1 names, 2 weights, 3-5 x y z, 6-7 aft and forward
 * extension, 8 texts); AddElement goes to the lightweight created or loaded
 * last. Totals are the sum of the weights and the weighted centre of gravity,
 * unless SetWeight / SetCenterOfGravity / SetWeightExtensions gave them (record 9:
 * w x y z xaft xfwd, then flags). No stability is computed.
 *
 * Loading conditions (service functions LD): a loading condition is the stored
 * description LC*<name> (name case ignored): record 1 (STRING) quantity symbols,
 * record 2 (REAL) their values, record 3 (REAL) the heel angles of its righting
 * lever curve in degrees, record 4 (REAL) the levers in metres. GET makes one
 * current; QNT and FLPOS (T, TRIM, HEEL) answer from its stored quantities.
 */
#include <string.h>
#include <strings.h>
#include "napaapi.h"
#include "ld.h"

#define LD 5
#define NREC 8
static int32_t current;

static int32_t rec(int32_t lw, int32_t nr)
{
    int32_t r = napa_rec_get(lw, nr, 1);
    if (!r)
        r = napa_rec_create(lw, nr, nr == 1 || nr == 8 ? NAPA_STRING : NAPA_REAL, 0, -1);
    return r;
}

static int32_t lightweight(int32_t h)
{
    if (!napa_is_desc(h)) {
        napa_raise(3, NAPA_E_HANDLE, LD, "not a lightweight");
        return 0;
    }
    return h;
}

NAPA_EXPORT int32_t LDWrapper_CreateLightweight(const char *name)
{
    int32_t lw = napa_desc_find(name);
    if (lw)
        napa_desc_empty(lw);
    else
        lw = napa_desc_create(name, 0);
    for (int32_t nr = 1; nr <= NREC; nr++)
        rec(lw, nr);
    current = lw;
    return lw;
}

NAPA_EXPORT int32_t LDWrapper_GetLightweight(const char *name, const char *ver, int32_t unit)
{
    (void)ver; (void)unit;
    int32_t lw = napa_desc_find(name);
    if (lw)
        current = lw;
    return lw;
}

static int32_t find_element(int32_t lw, const char *name)
{
    int32_t names = rec(lw, 1);
    return DMWrapper_FindStringInRecord(&names, name);
}

NAPA_EXPORT void LDWrapper_AddElement(const char *name, double w, double x, double y, double z, double xaf, double xff,
                                      double l, const char *text)
{
    double v[] = { w, x, y, z, xaf, xff };
    (void)l;
    if (!lightweight(current))
        return;
    int32_t i = find_element(current, name);
    if (!i)
        i = napa_rec_size(rec(current, 1)) + 1;
    napa_rec_set_str(rec(current, 1), i, name);
    for (int32_t k = 0; k < 6; k++)
        napa_rec_set_real(rec(current, k + 2), i, v[k]);
    napa_rec_set_str(rec(current, 8), i, text ? text : "");
}

static void remove_element(int32_t lw, int32_t i)
{
    for (int32_t nr = 1; nr <= NREC; nr++)
        napa_rec_insert(rec(lw, nr), i, -1);
}

NAPA_EXPORT void LDWrapper_DeleteLightweightElement(int32_t *lw, const char *name)
{
    if (!lightweight(*lw))
        return;
    int32_t i = find_element(*lw, name);
    if (i)
        remove_element(*lw, i);
}

NAPA_EXPORT void LDWrapper_DeleteAllLightweightElements(int32_t *lw)
{
    if (!lightweight(*lw))
        return;
    for (int32_t nr = 1; nr <= NREC; nr++)
        napa_rec_resize(rec(*lw, nr), 0);
}

NAPA_EXPORT void LDWrapper_GetElementRecords(int32_t *lw, int32_t *n, int32_t *w, int32_t *x, int32_t *y, int32_t *z,
                                             int32_t *xa, int32_t *xf, int32_t *t)
{
    int32_t *out[NREC] = { n, w, x, y, z, xa, xf, t };
    if (!lightweight(*lw))
        return;
    for (int32_t nr = 1; nr <= NREC; nr++)
        *out[nr - 1] = rec(*lw, nr);
}

/* record 9: given totals w x y z xaft xfwd (1-6) and whether each part was given (7-9) */
static void set_given(int32_t lw, int32_t from, int32_t n, const double *v, int32_t flag)
{
    int32_t r = napa_rec_get(lw, 9, 1);
    if (!r)
        r = napa_rec_create(lw, 9, NAPA_REAL, 9, -1);
    for (int32_t k = 0; k < n; k++)
        napa_rec_set_real(r, from + k, v[k]);
    napa_rec_set_real(r, flag, 1);
}

static int given(int32_t lw, int32_t flag)
{
    int32_t r = napa_rec_get(lw, 9, 1);
    return r && napa_rec_real(r, flag) != 0;
}

NAPA_EXPORT void LDWrapper_GetLightweightTotals(int32_t *lw, double *w, double *x, double *y, double *z)
{
    double sw = 0, sx = 0, sy = 0, sz = 0;
    *w = *x = *y = *z = 0;
    if (!lightweight(*lw))
        return;
    int32_t n = napa_rec_size(rec(*lw, 2));
    for (int32_t i = 1; i <= n; i++) {
        double wi = napa_rec_real(rec(*lw, 2), i);
        sw += wi;
        sx += wi * napa_rec_real(rec(*lw, 3), i);
        sy += wi * napa_rec_real(rec(*lw, 4), i);
        sz += wi * napa_rec_real(rec(*lw, 5), i);
    }
    int32_t g = napa_rec_get(*lw, 9, 1);
    *w = given(*lw, 7) ? napa_rec_real(g, 1) : sw;
    if (given(*lw, 8)) {
        *x = napa_rec_real(g, 2);
        *y = napa_rec_real(g, 3);
        *z = napa_rec_real(g, 4);
    } else if (sw != 0) {
        *x = sx / sw;
        *y = sy / sw;
        *z = sz / sw;
    }
}

NAPA_EXPORT void LDWrapper_SetWeight(int32_t *lw, double w)
{
    if (lightweight(*lw))
        set_given(*lw, 1, 1, &w, 7);
}

NAPA_EXPORT void LDWrapper_SetCenterOfGravity(int32_t *lw, double x, double y, double z)
{
    double v[] = { x, y, z };
    if (lightweight(*lw))
        set_given(*lw, 2, 3, v, 8);
}

NAPA_EXPORT void LDWrapper_SetWeightExtensions(int32_t *lw, double xaft, double xfwd)
{
    double v[] = { xaft, xfwd };
    if (lightweight(*lw))
        set_given(*lw, 5, 2, v, 9);
}

/* the store is the database: saving keeps it as it is (nonzero = saved) */
NAPA_EXPORT int32_t LDWrapper_SaveLightweight(int32_t *lw) { return lightweight(*lw) ? 1 : 0; }

/* the stability of a loading condition is what it stores: nothing to compute */
NAPA_EXPORT int32_t LDWrapper_CalculateStability(void) { return 1; }

/* ---- loading conditions ---- */
static int32_t condition, work;

int32_t napa_ld_find(const char *prefix, const char *name)
{
    size_t n = strlen(prefix);
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
        const char *s = napa_desc_name(d);
        if (strncasecmp(s, prefix, n) == 0 && strcasecmp(s + n, name) == 0)
            return d;
    }
    return 0;
}

int32_t napa_ld_current(void) { return napa_is_desc(condition) ? condition : 0; }

double napa_ld_qnt(int32_t lc, const char *sym, double fallback)
{
    int32_t names = napa_rec_get(lc, 1, 1), values = napa_rec_get(lc, 2, 1);
    for (int32_t i = 1; names && values && i <= napa_rec_size(names) && i <= napa_rec_size(values); i++)
        if (strcasecmp(napa_rec_str(names, i), sym) == 0)
            return napa_rec_real(values, i);
    return fallback;
}

static void sf_open(napa_sf *a) { napa_sf_ret_num(a, 0); }

/* GET(name): an unknown name leaves no current condition */
static void sf_get(napa_sf *a)
{
    condition = napa_ld_find("LC*", napa_sf_str(a, 1));
    napa_sf_ret_num(a, 0);
}

/* WORK("CON"): the current condition, the number 1 if none; WORK("WOR"): a work record */
static void sf_work(napa_sf *a)
{
    const char *des = napa_sf_str(a, 1);
    if (strcasecmp(des, "CON") == 0) {
        if (napa_ld_current())
            napa_sf_ret_obj(a, condition);
        else
            napa_sf_ret_num(a, 1);
    } else if (strcasecmp(des, "WOR") == 0) {
        if (!napa_is_desc(work))
            work = napa_desc_create("", 0);
        int32_t r = napa_rec_get(work, 1, 1);
        napa_sf_ret_obj(a, r ? r : napa_rec_create(work, 1, NAPA_REAL, 0, -1));
    } else
        napa_sf_ret_num(a, 0);
}

static int has_condition(void)
{
    if (napa_ld_current())
        return 1;
    napa_raise(3, 5101, LD, "no current loading condition");
    return 0;
}

/* QNT(symbol, opts): a stored quantity of the current condition */
static void sf_qnt(napa_sf *a)
{
    const char *sym = napa_sf_str(a, 1);
    double v = has_condition() ? napa_ld_qnt(condition, sym, -1e30) : 0;
    if (v == -1e30)
        napa_raise(3, 1002, LD, "quantity not stored in the loading condition");
    else
        napa_sf_ret_num(a, v);
}

/* FLPOS(rho, rec): rec = [T, TRIM, HEEL] of the current condition */
static void sf_flpos(napa_sf *a)
{
    int32_t rec = napa_sf_handle(a, 2);
    if (!has_condition() || !napa_is_rec(rec))
        return;
    napa_rec_set_real(rec, 1, napa_ld_qnt(condition, "T", 0));
    napa_rec_set_real(rec, 2, napa_ld_qnt(condition, "TRIM", 0));
    napa_rec_set_real(rec, 3, napa_ld_qnt(condition, "HEEL", 0));
    napa_sf_ret_num(a, 0);
}

__attribute__((constructor)) static void ld_register(void)
{
    napa_sf_register("LD", "OPEN", sf_open);
    napa_sf_register("LD", "GET", sf_get);
    napa_sf_register("LD", "WORK", sf_work);
    napa_sf_register("LD", "QNT", sf_qnt);
    napa_sf_register("LD", "FLPOS", sf_flpos);
}
