/*
 * cr.c - CRWrapper group and service functions CR of the plain stand-in of the
 * native host (see napaapi.c). InitializeCR creates the work description
 * CR*WORKDES. A stored criterion is the description CRIT*<code>: record 1
 * (STRING) its text, record 2 (STRING) the loading condition quantity it
 * limits, record 3 (REAL) the required least value, record 4 (STRING) the unit;
 * all are listed as from the first database asked for. COMMAND "RCR <code>"
 * picks one and "LOAD <condition>" evaluates it on the stored quantities of
 * that condition (ld.c): attained = the quantity, status OK when it is at least
 * the required value; as for a GM requirement, max KG = ZCG + margin and min
 * GM = GM - margin; moment 0. ASSIGN "CRTAB" answers the one row of the result.
 */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include "napaapi.h"
#include "ld.h"

#define CR 7
static int32_t criterion;
static int evaluated;
static double req, attv, maxkg, mingm;
static char stat[8], unit[32];

NAPA_EXPORT void CRWrapper_InitializeCR(const char *p0, const char *p1, double density, int32_t p3)
{
    (void)p0; (void)p1; (void)density; (void)p3;
    if (!napa_desc_find("CR*WORKDES"))
        napa_desc_create("CR*WORKDES", 0);
}

static const char *text(int32_t d, int32_t nr)
{
    int32_t r = napa_rec_get(d, nr, 1);
    const char *s = r && napa_rec_size(r) > 0 ? napa_rec_str(r, 1) : NULL;
    return s ? s : "";
}

NAPA_EXPORT void CRWrapper_ListStoredCriteria(int32_t ct, int32_t tc, int32_t ut, int32_t *units, int32_t crit)
{
    int32_t n = 0;
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d))
        if (strncmp(napa_desc_name(d), "CRIT*", 5) == 0) {
            n++;
            napa_rec_set_str(ct, n, napa_desc_name(d) + 5);
            napa_rec_set_str(tc, n, text(d, 1));
            napa_rec_set_int(ut, n, units[0]);
            napa_rec_set_int(crit, n, units[0]);
        }
}

static void sf_command(napa_sf *a)
{
    const char *c = napa_sf_str(a, 1);
    if (strncasecmp(c, "RCR ", 4) == 0) {
        criterion = napa_ld_find("CRIT*", c + 4);
        evaluated = 0;
    } else if (strncasecmp(c, "LOAD ", 5) == 0) {
        int32_t lc = napa_ld_find("LC*", c + 5), r = napa_rec_get(criterion, 3, 1);
        evaluated = 0;
        if (!napa_is_desc(criterion) || !lc || !r) {
            napa_raise(3, 1002, CR, "no criterion or loading condition to evaluate");
            return;
        }
        req = napa_rec_real(r, 1);
        attv = napa_ld_qnt(lc, text(criterion, 2), 0);
        maxkg = napa_ld_qnt(lc, "ZCG", 0) + attv - req;
        mingm = napa_ld_qnt(lc, "GM", 0) - (attv - req);
        snprintf(stat, sizeof stat, "%s", attv >= req ? "OK" : "FAIL");
        snprintf(unit, sizeof unit, "%s", text(criterion, 4));
        evaluated = 1;
    }
    napa_sf_ret_num(a, 0);
}

/* ASSIGN("CRTAB", symbol, record, opt): the column into the record, 1 when given */
static void sf_assign(napa_sf *a)
{
    const char *sym = napa_sf_str(a, 2);
    int32_t rec = napa_sf_handle(a, 3);
    double v = strcasecmp(sym, "REQ") == 0 ? req : strcasecmp(sym, "ATTV") == 0 ? attv
             : strcasecmp(sym, "MAXKG") == 0 ? maxkg : strcasecmp(sym, "MINGM") == 0 ? mingm : 0;
    if (!evaluated || strcasecmp(napa_sf_str(a, 1), "CRTAB") != 0 || !napa_is_rec(rec)) {
        napa_sf_ret_num(a, 0);
        return;
    }
    if (napa_rec_type(rec) == NAPA_STRING)
        napa_rec_set_str(rec, 1, strcasecmp(sym, "STAT") == 0 ? stat : strcasecmp(sym, "UNIT") == 0 ? unit : "");
    else
        napa_rec_set_real(rec, 1, v);
    napa_sf_ret_num(a, 1);
}

__attribute__((constructor)) static void cr_register(void)
{
    napa_sf_register("CR", "COMMAND", sf_command);
    napa_sf_register("CR", "ASSIGN", sf_assign);
}
