/*
 * ld.c - LDWrapper group (lightweight) of the plain stand-in of the native host
 * (see napaapi.c). A lightweight is a stored description holding its elements
 * in eight records (1 names, 2 weights, 3-5 x y z, 6-7 aft and forward
 * extension, 8 texts); AddElement goes to the lightweight created or loaded
 * last. Totals are the sum of the weights and the weighted centre of gravity,
 * unless SetWeight / SetCenterOfGravity / SetWeightExtensions gave them (record 9:
 * w x y z xaft xfwd, then flags). No stability is computed.
 */
#include <string.h>
#include "napaapi.h"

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
    int32_t names = rec(lw, 1), n = napa_rec_size(names);
    for (int32_t i = 1; i <= n; i++)
        if (strcmp(napa_rec_str(names, i), name) == 0)
            return i;
    return 0;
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

/* the store is the database: saving keeps it as it is */
NAPA_EXPORT int32_t LDWrapper_SaveLightweight(int32_t *lw) { return lightweight(*lw) ? 0 : -1; }

NAPA_EXPORT int32_t LDWrapper_CalculateStability(void) { return 0; }
