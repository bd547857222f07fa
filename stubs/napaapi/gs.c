/*
 * gs.c - GSWrapper group (grain and stability) of the plain stand-in of the
 * native host (see napaapi.c). The VCG policy per loading kind is kept as set
 * (kinds 1-3 start at coefficient 1 on the hold, kind 4 at 1.12 on the cargo).
 * A grain cargo space is the stored description GCS*<name> (name case ignored);
 * the stand-in computes no volumes: a calculation result is read from a record
 * numbered by the result code stored in that description (after its record
 * 400): [q, load height, volume, mx, myi, myr, mzi, mzr, volume for weight],
 * the first with that q for the partial codes; none answers 0.
 * The grain criteria of a loading condition (ld.c) come from its stored
 * righting levers and quantities (GM, GMCORR, GRM, DISP, RHO, ZCG, KGCORR):
 * heeling lever l0 = GRM / DISP falling linearly to 0.8 l0 at 40 degrees, heel
 * where the levers meet, residual area (m rad) between the curves up to the
 * angle of their largest difference or 40 degrees; no openings (flooding angle
 * 99.9) and no deck edge (immersion angle -99999). Criteria from a hull
 * (CheckStabilityCriteria) are not computed: they answer 0, in/out values keep theirs.
 */
#include <string.h>
#include "napaapi.h"
#include "ld.h"

#define U(x) (void)(x)
#define GS 23
#define NLOAD 16
static struct { int32_t vcg; double factor, vert; } policy[NLOAD] = {
    [1] = { 1, 1.0, 0 }, [2] = { 1, 1.0, 0 }, [3] = { 1, 1.0, 0 }, [4] = { 2, 1.12, 0 } };

NAPA_EXPORT void GSWrapper_SetVCGPolicy(int32_t load, int32_t vcg, double factor, double vert)
{
    if (load >= 0 && load < NLOAD) {
        policy[load].vcg = vcg;
        policy[load].factor = factor;
        policy[load].vert = vert;
    }
}

NAPA_EXPORT void GSWrapper_GetVCGPolicy(int32_t load, int32_t *vcg, double *factor, double *vert)
{
    int ok = load >= 0 && load < NLOAD;
    *vcg = ok ? policy[load].vcg : 0;
    *factor = ok ? policy[load].factor : 0;
    *vert = ok ? policy[load].vert : 0;
}

static void find_space(const char *name, int32_t *g)
{
    *g = napa_ld_find("GCS*", name);
    if (!*g)
        napa_raise(3, 4701, GS, "grain cargo space not found");
}

NAPA_EXPORT void GSWrapper_GetGrainCargoSpace(const char *name, int32_t *g, int32_t p2) { U(p2); find_space(name, g); }

NAPA_EXPORT void GSWrapper_GetGrainCargoSpaceNoCalc(const char *name, int32_t *g) { find_space(name, g); }

NAPA_EXPORT void GSWrapper_SetDefaultCalculationHeights(int32_t *d, double zmin, double zmax) { U(d); U(zmin); U(zmax); }

NAPA_EXPORT void GSWrapper_ReplaceXLimitsWithPlanes(int32_t *d, double xmin, double xmax, int32_t *out, float *ec)
{
    U(d); U(xmin); U(xmax); U(out); U(ec);
}

/* tmp holds 10 values: the 8 results, then 0 */
NAPA_EXPORT void GSWrapper_GetCalculationResult(int32_t *g, int32_t arg, double q, float *tmp)
{
    int partial = arg < 997, k;
    int32_t r = 0;
    for (k = 0; k < 10; k++)
        tmp[k] = 0;
    if (!napa_is_desc(*g)) {
        napa_raise(3, NAPA_E_HANDLE, GS, "not a grain cargo space");
        return;
    }
    for (int n = 1; (r = napa_rec_get(*g, arg, n)) != 0; n++)
        if (!partial || napa_fabs(napa_rec_real(r, 1) - q) < 1e-9)
            break;
    for (k = 0; r && k < 8 && k + 2 <= napa_rec_size(r); k++)
        tmp[k] = (float)napa_rec_real(r, k + 2);
}

NAPA_EXPORT void GSWrapper_GetGrainDataFromLoadingCondition(int32_t *ld, double *mass, double *mx, double *myi,
                                                            double *myr, double *mzi, double *mzr, double *mzic,
                                                            double *mzrc, int32_t c, int32_t *mrec, int32_t p11)
{
    U(ld); U(c); U(mrec); U(p11);
    *mass = *mx = *myi = *myr = *mzi = *mzr = *mzic = *mzrc = 0;
}

NAPA_EXPORT void GSWrapper_GetFloatingDataFromLoadingCondition(int32_t *ld, int32_t *work, int32_t *obj, int32_t *ang,
                                                               int32_t *trec, int32_t *trrec, int32_t *r2510,
                                                               double *gm, double *dgm, double *grm, double *mass,
                                                               double *rho, double *disp, double *zcg, double *kgcorr)
{
    int32_t lc = *ld;
    U(work);
    *obj = *ang = *trec = *trrec = *r2510 = 0;
    *gm = *dgm = *grm = *mass = *rho = *disp = *zcg = *kgcorr = 0;
    if (!napa_is_desc(lc)) {
        napa_raise(3, 5101, GS, "not a loading condition");
        return;
    }
    *obj = lc;
    *ang = napa_rec_get(lc, 3, 1);
    *r2510 = napa_rec_get(lc, 4, 1);
    *gm = napa_ld_qnt(lc, "GM", 0);
    *dgm = napa_ld_qnt(lc, "GMCORR", 0);
    *grm = napa_ld_qnt(lc, "GRM", 0);
    *mass = *disp = napa_ld_qnt(lc, "DISP", 0);
    *rho = napa_ld_qnt(lc, "RHO", 1.025);
    *zcg = napa_ld_qnt(lc, "ZCG", 0);
    *kgcorr = napa_ld_qnt(lc, "KGCORR", 0);
}

/* righting lever at angle t (degrees), linear between the stored points */
static double lever(int32_t ang, int32_t gz, double t)
{
    int32_t n = napa_rec_size(ang) < napa_rec_size(gz) ? napa_rec_size(ang) : napa_rec_size(gz);
    if (n < 1 || t <= napa_rec_real(ang, 1))
        return n < 1 ? 0 : napa_rec_real(gz, 1);
    for (int32_t i = 2; i <= n; i++) {
        double a0 = napa_rec_real(ang, i - 1), a1 = napa_rec_real(ang, i);
        if (t <= a1)
            return napa_rec_real(gz, i - 1) + (napa_rec_real(gz, i) - napa_rec_real(gz, i - 1)) * (t - a0) / (a1 - a0);
    }
    return napa_rec_real(gz, n);
}

NAPA_EXPORT void GSWrapper_CheckStabilityCriteria(int32_t *obj, int32_t *ang, double t, double disp, double trim,
                                                  double rho, double zcg, double dgm, double kgcorr, double grm,
                                                  int32_t p10, double *l0, double *fla, double *gheel, double *garea,
                                                  double *gmact, int32_t p16, double *maxl, double *amaxh, double *maxh,
                                                  double *frbimm, double *hmax, int32_t *wdnp, void *osw, double *lheel,
                                                  double *larea, int32_t *igmcri, int32_t *iareacri, int32_t *iheelcri)
{
    U(obj); U(ang); U(t); U(disp); U(trim); U(rho); U(zcg); U(dgm); U(kgcorr); U(grm); U(p10); U(fla); U(gheel);
    U(p16); U(wdnp);
    *l0 = *garea = *gmact = *maxl = *amaxh = *maxh = *frbimm = *hmax = *lheel = *larea = 0;
    *igmcri = *iareacri = *iheelcri = 0;
    napa_st_put(osw, "");
}

NAPA_EXPORT void GSWrapper_CheckStabilityCriteriaGZGiven(int32_t *obj, int32_t *ang, int32_t *trecl, int32_t *trrecl,
                                                         int32_t *gzrl, double disp, double rho, double zcg,
                                                         double kgcorr, double grm, int32_t p10, double *l0,
                                                         double *fla, double *gheel, double *garea, double *gmact,
                                                         double *maxl, double *amaxh, double *maxh, double *frbimm,
                                                         double *hmax, int32_t *wdnp, void *osw, double *lheel,
                                                         double *larea, int32_t *igmcri, int32_t *iareacri,
                                                         int32_t *iheelcri)
{
    const double step = 0.01, rad = 3.14159265358979323846 / 180;
    int32_t a = *ang, g = *gzrl, n = napa_rec_size(*ang);
    double last = n > 0 ? napa_rec_real(a, n) : 0, t, f, prev = 0, best = -1e30;
    U(obj); U(trecl); U(trrecl); U(rho); U(zcg); U(kgcorr); U(p10); U(gmact); U(wdnp);
    *l0 = disp > 0 ? grm / disp : 0;
    *gheel = last;
    *garea = *maxl = *amaxh = *maxh = *lheel = *larea = 0;
    for (t = 0; t <= last; t += step) {
        f = lever(a, g, t) - *l0 * (1 - 0.2 * t / 40);
        if (f >= 0 && (t == 0 || prev < 0) && *gheel == last)
            *gheel = t == 0 ? 0 : t - step * f / (f - prev);
        if (*gheel < last && t >= *gheel && f > best) {
            best = f;
            *amaxh = t;
        }
        if (lever(a, g, t) > *maxl) {
            *maxl = lever(a, g, t);
            *maxh = t;
        }
        prev = f;
    }
    for (t = *gheel; t + step <= (*amaxh < 40 ? *amaxh : 40) + 1e-9; t += step)
        *garea += step * rad * (lever(a, g, t) + lever(a, g, t + step)
                                - *l0 * (2 - 0.2 * (2 * t + step) / 40)) / 2;
    *lheel = *l0 * (1 - 0.2 * *gheel / 40);
    *fla = 99.9;
    *frbimm = -99999;
    *hmax = *l0;
    *igmcri = *iareacri = *iheelcri = 0;
    napa_st_put(osw, "-");
}
