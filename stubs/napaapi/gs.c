/*
 * gs.c - GSWrapper group (grain and stability) of the plain stand-in of the
 * native host (see napaapi.c). The VCG policy per loading kind is kept as set;
 * a grain cargo space is a stored description of that name. The stand-in
 * computes no stability: criteria and calculation results answer 0 (criteria
 * flags 0) and leave the caller's buffers as given; in/out values keep theirs.
 */
#include <string.h>
#include "napaapi.h"

#define U(x) (void)(x)
#define GS 23
#define NLOAD 16
static struct { int32_t vcg; double factor, vert; } policy[NLOAD];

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
    *g = napa_desc_find(name);
    if (!*g)
        napa_raise(3, NAPA_E_HANDLE, GS, "grain cargo space not found");
}

NAPA_EXPORT void GSWrapper_GetGrainCargoSpace(const char *name, int32_t *g, int32_t p2) { U(p2); find_space(name, g); }

NAPA_EXPORT void GSWrapper_GetGrainCargoSpaceNoCalc(const char *name, int32_t *g) { find_space(name, g); }

NAPA_EXPORT void GSWrapper_SetDefaultCalculationHeights(int32_t *d, double zmin, double zmax) { U(d); U(zmin); U(zmax); }

NAPA_EXPORT void GSWrapper_ReplaceXLimitsWithPlanes(int32_t *d, double xmin, double xmax, int32_t *out, float *ec)
{
    U(d); U(xmin); U(xmax); U(out); U(ec);
}

NAPA_EXPORT void GSWrapper_GetCalculationResult(int32_t *g, int32_t arg, double q, float *tmp) { U(g); U(arg); U(q); U(tmp); }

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
    U(ld); U(work); U(obj); U(ang); U(trec); U(trrec); U(r2510);
    *gm = *dgm = *grm = *mass = *rho = *disp = *zcg = *kgcorr = 0;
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
    U(obj); U(ang); U(trecl); U(trrecl); U(gzrl); U(disp); U(rho); U(zcg); U(kgcorr); U(grm); U(p10); U(fla);
    U(gmact); U(wdnp);
    *l0 = *gheel = *garea = *maxl = *amaxh = *maxh = *frbimm = *hmax = *lheel = *larea = 0;
    *igmcri = *iareacri = *iheelcri = 0;
    napa_st_put(osw, "");
}
