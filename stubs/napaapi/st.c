/*
 * st.c - STWrapper group and ST service functions (subsystem 24) of the plain
 * stand-in of the native host (see napaapi.c). It holds no steel model and
 * computes nothing of one: it answers from the descriptions stored under
 * these names.
 *   - The steel model: the description named by LoadSteelModel (at first
 *     "STR*STEEL"); its STRING record 1 lists the main objects, and a main
 *     object's index (also its engine index) is its place in that list.
 *   - An object (main object "DECK1", child "S:1/DECK1", profile "FB*100*10"):
 *     the description "ST:<id>". Record NR(Q) holds quantity Q (REAL a number,
 *     INT an integer, STRING a text), NR the record number of the quantity
 *     catalogue (quantity.c; a test adds symbols with napaapi_stub_QuantityNumber);
 *     "Q/x" is stored as the record of "Q/x". Record NR("CSPROP") holds
 *     the six cross-section values, NR("WEB") and NR("FLANGE") the directions.
 *   - The children of main object MO are the stored "ST:<T>:<n>/<MO>".
 *   - The common area: STA475 is a record of the engine indexes 1..n; any other
 *     variable V is record NR(V) of the description "ST*COMMON", and so is the
 *     current table of kind t (CURRENT) under "CURRENT/t".
 * A selection lists the main objects, or the children of one type, whose
 * stored quantity meets the criterion ("[-]Q=V" or "Q.P='V'"; empty: all) and
 * whose stored XMIN..ZMAX box meets the box of the last "LIM" command (and, for
 * children, the box of the curve that CurveLimitation last set for their main object).
 * TPL FROMST adds a child's curve stored under its id ("S:1/DECK1") to a topology.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "napaapi.h"

#define ST 24
#define U(x) (void)(x)

static char model_name[256] = "STR*STEEL";
static int has_lim;
static double lim[6];
static int32_t curve_mo;  /* the main object whose children a curve limits (CurveLimitation), 0 none */
static double curve_box[6];

static int32_t mo_list(void)
{
    int32_t m = napa_desc_find(model_name);
    return m ? napa_rec_get(m, 1, 1) : 0;
}

static int32_t mo_count(void)
{
    int32_t r = mo_list();
    return r ? napa_rec_size(r) : 0;
}

static const char *mo_name(int32_t ia)
{
    const char *s = ia >= 1 && ia <= mo_count() ? napa_rec_str(mo_list(), ia) : NULL;
    return s ? s : "";
}

static int32_t mo_index(const char *name)
{
    for (int32_t i = 1; i <= mo_count(); i++)
        if (strcmp(mo_name(i), name) == 0)
            return i;
    return 0;
}

static int32_t obj(const char *id)
{
    char buf[300];
    snprintf(buf, sizeof buf, "ST:%s", id);
    return napa_desc_find(buf);
}

static int32_t child(const char *t, int32_t ind, int32_t ia)
{
    char buf[300];
    snprintf(buf, sizeof buf, "%s:%d/%s", t, ind, mo_name(ia));
    return obj(buf);
}

/* the record of quantity qnt (with pattern qual) of description d, 0 if none or empty */
static int32_t qrec(int32_t d, int32_t qnt, const char *qual)
{
    char buf[100];
    if (qual && qual[0]) {
        snprintf(buf, sizeof buf, "%s/%s", napa_qnt_sym(qnt), qual);
        qnt = napa_qnt_nr(buf);
    }
    int32_t r = d ? napa_rec_get(d, qnt, 1) : 0;
    return r && napa_rec_size(r) > 0 ? r : 0;
}

static int32_t named(int32_t d, const char *q) { return qrec(d, napa_qnt_nr(q), ""); }

static double num(int32_t d, const char *q, double none)
{
    int32_t r = named(d, q);
    if (!r)
        return none;
    return napa_rec_type(r) == NAPA_INT ? (double)napa_rec_int(r, 1) : napa_rec_real(r, 1);
}

/* type -2 a number, -1 an integer, 0 an empty text, > 0 a text, -9 no value */
static void answer(int32_t d, int32_t qnt, const char *qual, int32_t *ival, double *rval, void *sval, int32_t *type)
{
    int32_t r = qrec(d, qnt, qual);
    *ival = 0;
    *rval = 0;
    napa_st_put(sval, "");
    *type = -9;
    if (!r)
        return;
    if (napa_rec_type(r) == NAPA_REAL) {
        *rval = napa_rec_real(r, 1);
        *type = -2;
    } else if (napa_rec_type(r) == NAPA_INT) {
        *ival = (int32_t)napa_rec_int(r, 1);
        *type = -1;
    } else {
        const char *s = napa_rec_str(r, 1);
        napa_st_put(sval, s ? s : "");
        *type = s ? (int32_t)strlen(s) : 0;
    }
}

#define QUANTITY(name, t) \
    NAPA_EXPORT void STWrapper_##name(int32_t ia, int32_t ind, int32_t qnt, const char *qual, int32_t *ival, \
                                      double *rval, void *sval, int32_t *type) \
    { \
        answer(child(t, ind, ia), qnt, qual, ival, rval, sval, type); \
    }

QUANTITY(GetBracketQuantity, "B")
QUANTITY(GetCutoutQuantity, "C")
QUANTITY(GetHoleQuantity, "H")
QUANTITY(GetOpeningQuantity, "O")
QUANTITY(GetPlateQuantity, "P")
QUANTITY(GetSeamQuantity, "V")
QUANTITY(GetStiffenerQuantity, "S")

NAPA_EXPORT void STWrapper_GetMainObjectQuantity(int32_t ia, int32_t qnt, const char *qual, int32_t *ival, double *rval,
                                                 void *sval, int32_t *type)
{
    answer(obj(mo_name(ia)), qnt, qual, ival, rval, sval, type);
}

/* "T:n/MO" into its parts; a plain main object name gives type "M", n 0 */
static int parse(const char *id, char *t, int32_t *ia, int32_t *ind)
{
    const char *colon = strchr(id, ':'), *slash = strchr(id, '/');
    *ind = 0;
    strcpy(t, "M");
    if (colon && slash && colon < slash && colon - id < 3) {
        memcpy(t, id, colon - id);
        t[colon - id] = 0;
        *ind = atoi(colon + 1);
        *ia = mo_index(slash + 1);
        return *ia && *ind > 0 && obj(id);
    }
    *ia = mo_index(id);
    return *ia != 0;
}

NAPA_EXPORT void STWrapper_IndexFromStid(const char *id, void *name, int32_t *ia, void *type, int32_t *ind, int32_t c)
{
    char t[4];
    U(c);
    int ok = parse(id, t, ia, ind);
    napa_st_put(name, ok ? mo_name(*ia) : "");
    napa_st_put(type, ok ? t : "");
    if (!ok) {
        *ia = *ind = 0;
        napa_raise(3, 12002, ST, "no such steel object");
    }
}

NAPA_EXPORT void STWrapper_IndexFromStidSimple(const char *id, int32_t *ia, int32_t *ind)
{
    char t[4];
    if (!parse(id, t, ia, ind)) {
        *ia = *ind = 0;
        napa_raise(3, 12002, ST, "no such steel object");
    }
}

NAPA_EXPORT void STWrapper_StidFromIndex(int32_t ia, const char *type, int32_t ind, void *id, int32_t c)
{
    char buf[300];
    U(c);
    snprintf(buf, sizeof buf, "%s:%d/%s", type, ind, mo_name(ia));
    napa_st_put(id, buf);
}

NAPA_EXPORT int32_t STWrapper_MainobjectIndex(const char *name)
{
    int32_t i = mo_index(name);
    if (!i)
        napa_raise(3, 1002, ST, "no such main object");
    return i;
}

/* "[-]Q=V" or "Q.P='V'" against the stored value; an empty criterion meets all */
static int meets(int32_t d, const char *crit)
{
    char q[100], v[200];
    const char *eq = strchr(crit, '=');
    if (!crit[0])
        return 1;
    if (!eq)
        return 0;
    if (crit[0] == '-')
        crit++;
    snprintf(q, sizeof q, "%.*s", (int)(eq - crit), crit);
    char *dot = strchr(q, '.');
    if (dot)
        *dot = '/';
    snprintf(v, sizeof v, "%s", eq + 1);
    if (v[0] == '\'' && strlen(v) > 1) {
        memmove(v, v + 1, strlen(v));
        v[strlen(v) - 1] = 0;
    }
    int32_t r = named(d, q);
    if (!r)
        return 0;
    if (napa_rec_type(r) == NAPA_STRING) {
        const char *s = napa_rec_str(r, 1);
        return s && strcmp(s, v) == 0;
    }
    return num(d, q, 0) == atof(v);
}

static int meets_box(int32_t d, const double *box)
{
    static const char *q[6] = {"XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX"};
    for (int i = 0; i < 6; i += 2)
        if (num(d, q[i], 0) > box[i + 1] || num(d, q[i + 1], 0) < box[i])
            return 0;
    return 1;
}

/* the stored box of d meets the box of the last LIM and, for a child of the main object ia that
 * a curve limits, the box of that curve */
static int in_lim(int32_t d, int32_t ia)
{
    if (!named(d, "XMIN"))
        return 1;
    return (!has_lim || meets_box(d, lim)) && (!curve_mo || ia != curve_mo || meets_box(d, curve_box));
}

NAPA_EXPORT void STWrapper_SelectSteelObjects(const char *source, const char *mcrit, int32_t *mseld, const char *scrit,
                                              int32_t *sseld, const char *type, float *box, int32_t saxis, double sq,
                                              int32_t *list, const char *opt)
{
    U(mseld); U(sseld); U(box); U(saxis); U(sq); U(opt);
    int32_t n = napa_rec_size(*list);
    if (strcmp(type, "M") == 0) {
        for (int32_t i = 1; i <= mo_count(); i++) {
            int32_t d = obj(mo_name(i));
            if ((!source[0] || strcmp(source, mo_name(i)) == 0) && meets(d, mcrit) && in_lim(d, 0))
                napa_rec_set_str(*list, ++n, mo_name(i));
        }
        return;
    }
    size_t tl = strlen(type);
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
        const char *name = napa_desc_name(d), *slash = strchr(name, '/');
        if (strncmp(name, "ST:", 3) || strncmp(name + 3, type, tl) || name[3 + tl] != ':' || !slash)
            continue;
        if ((!source[0] || strcmp(slash + 1, source) == 0) && mo_index(slash + 1) && meets(d, scrit) &&
            in_lim(d, mo_index(slash + 1)))
            napa_rec_set_str(*list, ++n, name + 3);
    }
}

/* STA475: a record of the engine indexes 1..n; STA900..STA904: a record whose element i is the
 * stored description "<id>*<main object i>" (the stiffener, leg-trace, seam, seam-trace and
 * opening descriptions), 0 if none; else record NR(id) of ST*COMMON */
NAPA_EXPORT void STWrapper_VarFromCommonArea(const char *id, int32_t *ival, double *r, void *str, int32_t *type)
{
    char buf[300];
    *ival = 0;
    *r = 0;
    napa_st_put(str, "");
    *type = 0;
    if (strcmp(id, "STA475") == 0 || (strncmp(id, "STA90", 5) == 0 && id[5] >= '0' && id[5] <= '4' && !id[6])) {
        snprintf(buf, sizeof buf, "ST*%s", id);
        int32_t d = napa_desc_find(buf);
        if (!d)
            d = napa_desc_create(buf, 0);
        int32_t rec = napa_rec_get(d, 1, 1);
        if (!rec)
            rec = napa_rec_create(d, 1, NAPA_INT, 0, -1);
        napa_rec_resize(rec, mo_count());
        for (int32_t i = 1; i <= mo_count(); i++) {
            snprintf(buf, sizeof buf, "%s*%s", id, mo_name(i));
            napa_rec_set_int(rec, i, id[3] == '4' ? i : napa_desc_find(buf));
        }
        *r = rec;
        *type = 2;
        return;
    }
    int32_t rec = named(napa_desc_find("ST*COMMON"), id);
    if (!rec)
        return;
    if (napa_rec_type(rec) == NAPA_STRING) {
        napa_st_put(str, napa_rec_str(rec, 1));
        *type = 3;
    } else {
        *r = napa_rec_type(rec) == NAPA_INT ? (double)napa_rec_int(rec, 1) : napa_rec_real(rec, 1);
        *type = 2;
    }
}

static void reals(int32_t d, const char *q, float *out, int n)
{
    int32_t r = named(d, q);
    for (int i = 0; i < n; i++)
        out[i] = r && i < napa_rec_size(r) ? (float)napa_rec_real(r, i + 1) : 0;
}

NAPA_EXPORT int32_t STWrapper_GetCSProperties(const char *str, double tc, double tca, int32_t ia, int32_t ist,
                                              int32_t axis, double q, float *result, const char *opt)
{
    U(tc); U(tca); U(axis); U(q); U(opt);
    reals(str[0] ? obj(str) : child("S", ist, ia), "CSPROP", result, 6);
    return 0;
}

/* the stored "ANGLE" of the stiffener, one value per trace point, at parameter k (1-based,
 * straight between two points) */
NAPA_EXPORT double STWrapper_GetAngle(int32_t ia, int32_t ist, double k)
{
    int32_t r = named(child("S", ist, ia), "ANGLE"), n = r ? napa_rec_size(r) : 0, i = (int32_t)k;
    if (!n)
        return 0;
    if (k <= 1 || n == 1)
        return napa_rec_real(r, 1);
    if (i >= n)
        return napa_rec_real(r, n);
    return napa_rec_real(r, i) + (k - i) * (napa_rec_real(r, i + 1) - napa_rec_real(r, i));
}

NAPA_EXPORT void STWrapper_StiffenerDirection(int32_t ia, int32_t ist, double k, float *v, float *vf)
{
    U(k);
    reals(child("S", ist, ia), "WEB", v, 3);
    reals(child("S", ist, ia), "FLANGE", vf, 3);
}

/* ia > 0: later selections of its children keep those whose box meets the box of the curve; 0 ends that */
NAPA_EXPORT void STWrapper_CurveLimitation(int32_t ia, int32_t *curve, const char *name)
{
    U(name);
    curve_mo = ia > 0 ? ia : 0;
    if (curve_mo)
        napa_curve_box(*curve, curve_box);
}

NAPA_EXPORT void STWrapper_GetGeometryOfObject(const char *id, int32_t *list, int32_t *result, int32_t axis, double q,
                                               const char *type, const char *opt)
{
    U(id); U(list); U(result); U(axis); U(q); U(type); U(opt);
}

NAPA_EXPORT void STWrapper_GetMinRectangle(int32_t *cur, int32_t da, float *arr) { U(cur); U(da); U(arr); }

/* the stiffeners of main object ia whose stored XMIN..ZMAX box, widened by tol, holds the point:
 * their indexes go to irec; the count is answered */
NAPA_EXPORT int32_t STWrapper_GetStiffenerByPoint(int32_t ia, float *p, double tol, int32_t *irec, int32_t *krec,
                                                  const char *opt)
{
    static const char *q[6] = {"XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX"};
    char t[4];
    int32_t n = 0, mo, ind;
    U(krec); U(opt);
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
        const char *name = napa_desc_name(d);
        if (strncmp(name, "ST:S:", 5) || !parse(name + 3, t, &mo, &ind) || mo != ia || !named(d, "XMIN"))
            continue;
        int in = 1;
        for (int j = 0; j < 3; j++)
            in = in && p[j] >= num(d, q[2 * j], 0) - tol && p[j] <= num(d, q[2 * j + 1], 0) + tol;
        if (in)
            napa_rec_set_int(*irec, ++n, ind);
    }
    return n;
}

NAPA_EXPORT void STWrapper_InitSteel(void) {}

NAPA_EXPORT void STWrapper_Initialize(int32_t opt) { U(opt); }

NAPA_EXPORT int32_t STWrapper_IsTableUsedByST(int32_t *descr, int32_t type) { U(descr); U(type); return 0; }

NAPA_EXPORT void STWrapper_LoadSteelModel(const char *name, const char *opt)
{
    U(opt);
    if (name[0])
        snprintf(model_name, sizeof model_name, "%s", name);
}

NAPA_EXPORT int32_t STWrapper_RecordLimitation(int32_t ia, int32_t p1) { U(ia); U(p1); return 0; }

NAPA_EXPORT void STWrapper_Tidy(int32_t c) { U(c); }

NAPA_EXPORT void STWrapper_UpdateIndeces(void) {}

NAPA_EXPORT void STWrapper_UpdateModel(int32_t *nlist, const char *opt) { U(nlist); U(opt); }

/* ---- service functions ---- */

/* CURRENT("A"): the model (error 24088 when it is not stored); else ST*COMMON's "CURRENT/t" */
static void sf_current(napa_sf *a)
{
    char q[40];
    const char *t = napa_sf_str(a, 1);
    if (strcmp(t, "A") == 0) {
        if (!napa_desc_find(model_name))
            napa_raise(3, 24088, ST, "no current steel model");
        else
            napa_sf_ret_str(a, model_name);
        return;
    }
    snprintf(q, sizeof q, "CURRENT/%s", t);
    int32_t r = named(napa_desc_find("ST*COMMON"), q);
    const char *s = r ? napa_rec_str(r, 1) : NULL;
    napa_sf_ret_str(a, s ? s : "");
}

/* COMMAND: "LIM x0 x1 y0 y1 z0 z1" limits the selections, "LIM CANCEL" ends that and a curve limitation */
static void sf_command(napa_sf *a)
{
    const char *c = napa_sf_str(a, 1);
    if (strncmp(c, "LIM ", 4) == 0)
        has_lim = sscanf(c + 4, "%lf %lf %lf %lf %lf %lf", &lim[0], &lim[1], &lim[2], &lim[3], &lim[4], &lim[5]) == 6;
    if (strcmp(c, "LIM CANCEL") == 0)
        curve_mo = 0;
    napa_sf_ret_num(a, 0);
}

/* PSIDE(stid, side): the stored "PSIDE/side" */
static void sf_pside(napa_sf *a)
{
    char q[40];
    snprintf(q, sizeof q, "PSIDE/%s", napa_sf_str(a, 2));
    napa_sf_ret_num(a, num(obj(napa_sf_str(a, 1)), q, 0));
}

/* PDATA(profile, "Q"): the stored Q; PDATA(profile, n): field n of the id split at STPDEL
 * (0 the text before the first delimiter, n >= 1 the number after the n-th) */
static void sf_pdata(napa_sf *a)
{
    const char *p = napa_sf_str(a, 1);
    if (napa_sf_type(a, 2) == 2) {
        napa_sf_ret_num(a, num(obj(p), napa_sf_str(a, 2), 0));
        return;
    }
    int n = (int)napa_sf_num(a, 2);
    int32_t r = named(napa_desc_find("ST*COMMON"), "STPDEL");
    const char *del = r ? napa_rec_str(r, 1) : NULL;
    if (!del || !del[0])
        del = "*";
    const char *s = p;
    for (int i = 0; i < n && s; i++) {
        s = strstr(s, del);
        if (s)
            s += strlen(del);
    }
    if (n > 0) {
        napa_sf_ret_num(a, s ? atof(s) : 0);
        return;
    }
    const char *e = strstr(p, del);
    char buf[256];
    snprintf(buf, sizeof buf, "%.*s", e ? (int)(e - p) : (int)strlen(p), p);
    napa_sf_ret_str(a, buf);
}

/* LQ(stid, record): the symbols of the quantities stored for the object */
static void sf_lq(napa_sf *a)
{
    int32_t d = obj(napa_sf_str(a, 1)), out = napa_sf_handle(a, 2), n = 0;
    for (int32_t r = d ? napa_rec_first(d) : 0; r; r = napa_rec_next(r))
        if (napa_qnt_sym(napa_rec_number(r))[0])
            napa_rec_set_str(out, ++n, napa_qnt_sym(napa_rec_number(r)));
    napa_sf_ret_num(a, n);
}

/* UNSSPAN(name, desc, rec, opt): the records of the stored beam description "UNSSPAN*<name>"
 * go to desc, in order; the number of beams is the size of its span record 320 (0 if none) */
static void sf_unsspan(napa_sf *a)
{
    char buf[300];
    snprintf(buf, sizeof buf, "UNSSPAN*%s", napa_sf_str(a, 1));
    int32_t from = napa_desc_find(buf), to = napa_sf_handle(a, 2), span = from ? napa_rec_get(from, 320, 1) : 0;
    for (int32_t r = from ? napa_rec_first(from) : 0; r; r = napa_rec_next(r)) {
        int32_t t = napa_rec_type(r), c = napa_rec_create(to, napa_rec_number(r), t, 0, -1);
        for (int32_t i = 1; i <= napa_rec_size(r); i++)
            if (t == NAPA_INT)
                napa_rec_set_int(c, i, napa_rec_int(r, i));
            else if (t == NAPA_REAL)
                napa_rec_set_real(c, i, napa_rec_real(r, i));
            else
                napa_rec_set_str(c, i, napa_rec_str(r, i));
    }
    napa_sf_ret_num(a, span ? napa_rec_size(span) : 0);
}

/* TPL CONNTYPE(name, nname, rec, work, opt): the stored INT record "CONN/<nname>" of the main
 * object, [surface type, curve type], goes to rec; the count is 1, 0 when none is stored */
static void sf_conntype(napa_sf *a)
{
    char q[300];
    snprintf(q, sizeof q, "CONN/%s", napa_sf_str(a, 2));
    int32_t r = named(obj(napa_sf_str(a, 1)), q), out = napa_sf_handle(a, 3);
    if (r)
        for (int32_t i = 1; i <= napa_rec_size(r); i++)
            napa_rec_set_int(out, i, napa_rec_int(r, i));
    napa_sf_ret_num(a, r ? 1 : 0);
}

/* TPL CONNECTIONS(name, set, list, spec, bnr, work, opt): the main objects with a stored
 * "CONN/<other>" record of name go to list; the count is answered */
static void sf_connections(napa_sf *a)
{
    char q[300];
    int32_t d = obj(napa_sf_str(a, 1)), out = napa_sf_handle(a, 3), n = 0;
    for (int32_t i = 1; i <= mo_count(); i++) {
        snprintf(q, sizeof q, "CONN/%s", mo_name(i));
        if (named(d, q))
            napa_rec_set_str(out, ++n, mo_name(i));
    }
    napa_sf_ret_num(a, n);
}

/* TPL TOL(type [, tol [, td]]): the tolerance given, 0 when only read */
static void sf_tol(napa_sf *a) { napa_sf_ret_num(a, napa_sf_num(a, 2)); }

/* the main object whose steel objects went into topology td (FROMST), for the plate record */
#define NTOPO 64
static struct { int32_t td; char mo[256]; } topos[NTOPO];
static int ntopos;

/* TPL FROMST(name, type, list, td, opt): each stored steel object "<type>:<n>/<name>" whose curve
 * is stored under its id adds that curve to topology td as a feature (tpl.c); FROMST keeps whose
 * topology td is. FROMSTI(name, nname, type, filter, td, tol, opt) adds nothing */
static void sf_fromst(napa_sf *a)
{
    int32_t td = napa_sf_handle(a, strcmp(a->name, "FROMST") == 0 ? 4 : 5);
    if (strcmp(a->name, "FROMST") == 0 && ntopos < NTOPO) {
        const char *mo = napa_sf_str(a, 1), *type = napa_sf_str(a, 2);
        size_t tl = strlen(type);
        topos[ntopos].td = td;
        snprintf(topos[ntopos++].mo, sizeof topos[0].mo, "%s", mo);
        for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
            const char *name = napa_desc_name(d), *slash = strchr(name, '/');
            if (strncmp(name, "ST:", 3) == 0 && strncmp(name + 3, type, tl) == 0 && name[3 + tl] == ':' && slash &&
                strcmp(slash + 1, mo) == 0 && napa_desc_find(name + 3))
                napa_tpl_feature(td, name + 3, napa_desc_find(name + 3));
        }
    }
    napa_sf_ret_num(a, 0);
}

/* record 1668 of the elements ed of a steel main object's topology td, when the main object has
 * plates: the plate of each element, the one whose stored XMIN..ZMAX box holds the element's centre
 * ("" if none) (TPLWrapper_TplElements) */
void napa_st_element_plates(int32_t td, int32_t ed, int32_t nelem)
{
    for (int i = ntopos - 1; i >= 0; i--)
        if (topos[i].td == td) {
            int32_t r = 0;
            for (int32_t k = 1; k <= nelem; k++) {
                double area, box[6];
                float c[3];
                TPLWrapper_Tpl_area2(&ed, &td, k, &area, c, 0, 0, 0, 0, "");
                for (int j = 0; j < 6; j++)
                    box[j] = c[j / 2];
                for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
                    const char *name = napa_desc_name(d), *slash = strchr(name, '/');
                    if (strncmp(name, "ST:P:", 5) || !slash || strcmp(slash + 1, topos[i].mo))
                        continue;
                    int holds = meets_box(d, box);
                    if (!r)
                        r = napa_rec_create(ed, 1668, NAPA_STRING, 0, -1);
                    napa_rec_set_str(r, k, holds ? name + 3 : "");
                    if (holds)
                        break;
                }
            }
            return;
        }
}

/* TPL CONNLINE(name, nname, rname, opt): 0, no connection line is stored */
static void sf_connline(napa_sf *a) { napa_sf_ret_num(a, 0); }

/* GM QNT(name, q, opt) for the box quantities XMIN..ZMAX of a stored object, from its points
 * (NSteelModelLimited); other quantities are not known here */
static void sf_gm_qnt(napa_sf *a)
{
    static const char *q[6] = {"XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX"};
    double box[6];
    int32_t d = napa_desc_find(napa_sf_str(a, 1));
    for (int i = 0; i < 6; i++)
        if (d && strcmp(napa_sf_str(a, 2), q[i]) == 0) {
            napa_curve_box(d, box);
            napa_sf_ret_num(a, box[i]);
            return;
        }
    napa_raise(3, 1002, 1, "quantity of a geometric object not known");
}

__attribute__((constructor)) static void register_st_sfs(void)
{
    napa_sf_register("ST", "CURRENT", sf_current);
    napa_sf_register("ST", "COMMAND", sf_command);
    napa_sf_register("ST", "PSIDE", sf_pside);
    napa_sf_register("ST", "PDATA", sf_pdata);
    napa_sf_register("ST", "LQ", sf_lq);
    napa_sf_register("ST", "UNSSPAN", sf_unsspan);
    napa_sf_register("TPL", "CONNTYPE", sf_conntype);
    napa_sf_register("TPL", "CONNLINE", sf_connline);
    napa_sf_register("TPL", "CONNECTIONS", sf_connections);
    napa_sf_register("TPL", "TOL", sf_tol);
    napa_sf_register("TPL", "FROMST", sf_fromst);
    napa_sf_register("TPL", "FROMSTI", sf_fromst);
    napa_sf_register("GM", "QNT", sf_gm_qnt);
}
