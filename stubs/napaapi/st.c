/*
 * st.c - STWrapper group (steel model) of the plain stand-in of the native host
 * (see napaapi.c). The stand-in holds no steel model: loading and updating do
 * nothing, indexes and quantities answer 0 (quantity type 0, text ""), ids
 * answer "", selections find nothing and the caller's buffers stay as given.
 */
#include "napaapi.h"

#define U(x) (void)(x)

static void no_quantity(int32_t *ival, double *rval, void *sval, int32_t *type)
{
    *ival = 0;
    *rval = 0;
    napa_st_put(sval, "");
    *type = 0;
}

#define QUANTITY(name) \
    NAPA_EXPORT void STWrapper_##name(int32_t ia, int32_t ind, int32_t qnt, const char *qual, int32_t *ival, \
                                      double *rval, void *sval, int32_t *type) \
    { \
        U(ia); U(ind); U(qnt); U(qual); \
        no_quantity(ival, rval, sval, type); \
    }

QUANTITY(GetBracketQuantity)
QUANTITY(GetCutoutQuantity)
QUANTITY(GetHoleQuantity)
QUANTITY(GetOpeningQuantity)
QUANTITY(GetPlateQuantity)
QUANTITY(GetSeamQuantity)
QUANTITY(GetStiffenerQuantity)

NAPA_EXPORT void STWrapper_GetMainObjectQuantity(int32_t ia, int32_t qnt, const char *qual, int32_t *ival, double *rval,
                                                 void *sval, int32_t *type)
{
    U(ia); U(qnt); U(qual);
    no_quantity(ival, rval, sval, type);
}

NAPA_EXPORT void STWrapper_CurveLimitation(int32_t ia, int32_t *curve, const char *name) { U(ia); U(curve); U(name); }

NAPA_EXPORT double STWrapper_GetAngle(int32_t ia, int32_t ist, double k) { U(ia); U(ist); U(k); return 0; }

NAPA_EXPORT int32_t STWrapper_GetCSProperties(const char *str, double tc, double tca, int32_t ia, int32_t ist,
                                              int32_t axis, double q, float *result, const char *opt)
{
    U(str); U(tc); U(tca); U(ia); U(ist); U(axis); U(q); U(result); U(opt);
    return 0;
}

NAPA_EXPORT void STWrapper_GetGeometryOfObject(const char *id, int32_t *list, int32_t *result, int32_t axis, double q,
                                               const char *type, const char *opt)
{
    U(id); U(list); U(result); U(axis); U(q); U(type); U(opt);
}

NAPA_EXPORT void STWrapper_GetMinRectangle(int32_t *cur, int32_t da, float *arr) { U(cur); U(da); U(arr); }

NAPA_EXPORT int32_t STWrapper_GetStiffenerByPoint(int32_t ia, float *p, double tol, int32_t *irec, int32_t *krec,
                                                  const char *opt)
{
    U(ia); U(p); U(tol); U(irec); U(krec); U(opt);
    return 0;
}

NAPA_EXPORT void STWrapper_IndexFromStid(const char *id, void *name, int32_t *ia, void *type, int32_t *ind, int32_t c)
{
    U(id); U(c);
    napa_st_put(name, "");
    napa_st_put(type, "");
    *ia = *ind = 0;
}

NAPA_EXPORT void STWrapper_IndexFromStidSimple(const char *id, int32_t *ia, int32_t *ind) { U(id); *ia = *ind = 0; }

NAPA_EXPORT void STWrapper_InitSteel(void) {}

NAPA_EXPORT void STWrapper_Initialize(int32_t opt) { U(opt); }

NAPA_EXPORT int32_t STWrapper_IsTableUsedByST(int32_t *descr, int32_t type) { U(descr); U(type); return 0; }

NAPA_EXPORT void STWrapper_LoadSteelModel(const char *name, const char *opt) { U(name); U(opt); }

NAPA_EXPORT int32_t STWrapper_MainobjectIndex(const char *name) { U(name); return 0; }

NAPA_EXPORT int32_t STWrapper_RecordLimitation(int32_t ia, int32_t p1) { U(ia); U(p1); return 0; }

NAPA_EXPORT void STWrapper_SelectSteelObjects(const char *source, const char *mcrit, int32_t *mseld, const char *scrit,
                                              int32_t *sseld, const char *type, float *lim, int32_t saxis, double sq,
                                              int32_t *list, const char *opt)
{
    U(source); U(mcrit); U(mseld); U(scrit); U(sseld); U(type); U(lim); U(saxis); U(sq); U(list); U(opt);
}

NAPA_EXPORT void STWrapper_StidFromIndex(int32_t ia, const char *type, int32_t ind, void *id, int32_t c)
{
    U(ia); U(type); U(ind); U(c);
    napa_st_put(id, "");
}

NAPA_EXPORT void STWrapper_StiffenerDirection(int32_t ia, int32_t ist, double k, float *v, float *vf)
{
    U(ia); U(ist); U(k); U(v); U(vf);
}

NAPA_EXPORT void STWrapper_Tidy(int32_t c) { U(c); }

NAPA_EXPORT void STWrapper_UpdateIndeces(void) {}

NAPA_EXPORT void STWrapper_UpdateModel(int32_t *nlist, const char *opt) { U(nlist); U(opt); }

NAPA_EXPORT void STWrapper_VarFromCommonArea(const char *id, int32_t *ival, double *r, void *str, int32_t *type)
{
    U(id);
    *ival = 0;
    *r = 0;
    napa_st_put(str, "");
    *type = 0;
}
