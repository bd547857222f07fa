/*
 * ad.c - ADWrapper group of the plain stand-in of the native host (see
 * napaapi.c): subsystem names, dates and times (host time = seconds from
 * 1964-01-01 UTC), interpolation, and plain answers where the host would
 * consult its own data (no criteria, no dynamic texts but USER); frame systems are
 * what a test stored.
 * Calculator functions run through the service-function table under the
 * subsystem name "CALC" (none registered yet: an unknown name raises 19150).
 */
#include <stdio.h>
#include <string.h>
#include <time.h>
#include "napaapi.h"

#define AD 20
#define EPOCH_1970 189388800L

static int64_t days_from_civil(int64_t y, int64_t m, int64_t d)
{
    y -= m <= 2;
    int64_t era = (y >= 0 ? y : y - 399) / 400;
    int64_t yoe = y - era * 400;
    int64_t doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
    int64_t doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
    return era * 146097 + doe - 719468;
}

/* yyyymmdd, hhmmss -> host time */
static int32_t to_internal(int32_t date, int32_t tm)
{
    int64_t days = days_from_civil(date / 10000, date / 100 % 100, date % 100);
    return (int32_t)(days * 86400 + tm / 10000 * 3600 + tm / 100 % 100 * 60 + tm % 100 + EPOCH_1970);
}

static void from_internal(int32_t t, struct tm *out)
{
    time_t unix_time = (time_t)t - EPOCH_1970;
    gmtime_r(&unix_time, out);
}

NAPA_EXPORT void ADWrapper_GetSubsysName(int32_t ss, char *name)
{
    snprintf(name, 1024, "%s", napa_subsys_name(ss));
}

NAPA_EXPORT int32_t ADWrapper_GetSubsysID(const char *name) { return napa_subsys_id(name); }

NAPA_EXPORT void ADWrapper_GetDescriptionPrefixExplanation(const char *prefix, void *text)
{
    (void)prefix;
    napa_st_put(text, "");
}

NAPA_EXPORT int32_t ADWrapper_GetNotesRecNr4DescNamePrefix(const char *prefix) { (void)prefix; return 0; }

/* the frame systems (1 frames, 2 webs, 3 longitudinals, 4 verticals) are what a test
 * stored through the hook: one spacing each; without one, frame numbers are coordinates */
static double spacing[5];

/* hook: frame system s gets an even spacing (0 = undefined again) */
NAPA_EXPORT void napaapi_stub_SetFrameSpacing(int32_t s, double sp)
{
    if (s >= 1 && s <= 4)
        spacing[s] = sp;
}

static double spacing_of(int32_t s) { return s >= 1 && s <= 4 && spacing[s] > 0 ? spacing[s] : 1; }

NAPA_EXPORT int32_t ADWrapper_FrameSystemDefined(int32_t s) { return s >= 1 && s <= 4 && spacing[s] > 0; }
NAPA_EXPORT double ADWrapper_GetCoordinateOfFrame(double frame, int32_t s) { return frame * spacing_of(s); }
NAPA_EXPORT double ADWrapper_GetFrameNumberFromCoord(double x, int32_t s) { return x / spacing_of(s); }

NAPA_EXPORT void ADWrapper_GetFrameAsString(double x, int32_t s, void *text)
{
    char buf[64];
    snprintf(buf, sizeof buf, "%g", x / spacing_of(s));
    napa_st_put(text, buf);
}

NAPA_EXPORT void ADWrapper_GetFrameSpacingChanges(int32_t s, int32_t *fnr, float *sp, int32_t *nr, int32_t nmax)
{
    *nr = 0;
    if (ADWrapper_FrameSystemDefined(s) && nmax > 0) {
        fnr[0] = 0;
        sp[0] = (float)spacing[s];
        *nr = 1;
    }
}

NAPA_EXPORT int32_t ADWrapper_GetSoldemexTimeUTC(void) { return (int32_t)(time(NULL) + EPOCH_1970); }
NAPA_EXPORT int32_t ADWrapper_GetCurrentSoldemexTime(void) { return ADWrapper_GetSoldemexTimeUTC(); }
/* the stand-in keeps UTC: no time-zone correction */
NAPA_EXPORT int32_t ADWrapper_SoldemexCurrentTimeCorrection(void) { return 0; }
NAPA_EXPORT int32_t ADWrapper_SoldemexTimeToInternalForm(int32_t date, int32_t tm) { return to_internal(date, tm); }
NAPA_EXPORT int32_t ADWrapper_SoldemexUTCTimeToInternalForm(int32_t date, int32_t tm) { return to_internal(date, tm); }

NAPA_EXPORT void ADWrapper_DecodeSoldemexDate(int32_t t, int32_t *date, int32_t *tm)
{
    struct tm d;
    from_internal(t, &d);
    *date = (d.tm_year + 1900) * 10000 + (d.tm_mon + 1) * 100 + d.tm_mday;
    *tm = d.tm_hour * 10000 + d.tm_min * 100 + d.tm_sec;
}

NAPA_EXPORT void ADWrapper_ConvertDateToString(int32_t t, void *text, int32_t rep)
{
    struct tm d;
    char buf[32];
    (void)rep;
    from_internal(t, &d);
    strftime(buf, sizeof buf, "%Y-%m-%d", &d);
    napa_st_put(text, buf);
}

NAPA_EXPORT void ADWrapper_ConvertTimeToString(int32_t t, void *text, int32_t rep)
{
    struct tm d;
    char buf[32];
    (void)rep;
    from_internal(t, &d);
    strftime(buf, sizeof buf, "%H:%M:%S", &d);
    napa_st_put(text, buf);
}

/* "yyyy-mm-dd[ hh:mm[:ss]]" or "dd.mm.yyyy" */
NAPA_EXPORT int32_t ADWrapper_ParseDate(const char *date, int32_t rep)
{
    int y, m, d, hh = 0, mm = 0, ss = 0;
    (void)rep;
    if (sscanf(date, "%d-%d-%d %d:%d:%d", &y, &m, &d, &hh, &mm, &ss) >= 3 ||
        sscanf(date, "%d.%d.%d", &d, &m, &y) == 3)
        return to_internal(y * 10000 + m * 100 + d, hh * 10000 + mm * 100 + ss);
    napa_raise(3, NAPA_E_NOT_IMPLEMENTED, AD, "date not understood");
    return 0;
}

NAPA_EXPORT int32_t ADWrapper_GetRecordNumberOfQuantity(const char *q) { return napa_qnt_known(q); }

/* a criterion restricts values when it has any text; no value is refused */
NAPA_EXPORT int32_t ADWrapper_CheckCriterion(const char *crit)
{
    return crit && crit[strspn(crit, " ")] != 0;
}

NAPA_EXPORT void ADWrapper_CheckValueByCriterion(const char *crit, const char *value, int32_t *errnr)
{
    (void)crit; (void)value;
    *errnr = 0;
}

NAPA_EXPORT void ADWrapper_GetCriterionValues(const char *crit, int32_t *array, int32_t *c)
{
    (void)crit; (void)array;
    *c = 0;
}

/* USER: the user id the host was opened with; "" for other ids */
NAPA_EXPORT void ADWrapper_SoldemexDynamicTextValue(const char *id, void *text)
{
    napa_st_put(text, strcmp(id, "USER") == 0 ? napa_user() : "");
}

/* w(u): linear interpolation of y(x), x ascending, ends held */
NAPA_EXPORT void ADWrapper_GetValuesAtArgument(float *x, float *y, int32_t m, float *u, float *w, int32_t n)
{
    for (int32_t k = 0; k < n; k++) {
        if (m <= 0) { w[k] = 0; continue; }
        if (m == 1 || u[k] <= x[0]) { w[k] = y[0]; continue; }
        if (u[k] >= x[m - 1]) { w[k] = y[m - 1]; continue; }
        int32_t i = 1;
        while (x[i] < u[k])
            i++;
        float dx = x[i] - x[i - 1];
        w[k] = dx == 0 ? y[i] : y[i - 1] + (y[i] - y[i - 1]) * (u[k] - x[i - 1]) / dx;
    }
}

/* result codes as EXPEVAL: 1 number, 2 string, 3 record */
NAPA_EXPORT int32_t ADWrapper_EvaluateSoldemexCalculatorExpression(const char *funct, int32_t npar, int32_t *pardes,
                                                                   double *rval, void *sval, int32_t *ival)
{
    napa_sf a = { funct, -1, npar, 0, 0, 0 };
    *rval = 0;
    *ival = 0;
    napa_st_put(sval, "");
    a.types = napa_rec_get(*pardes, 75002, 1);
    a.nums = napa_rec_get(*pardes, 75003, 1);
    a.strs = napa_rec_get(*pardes, 75004, 1);
    if (!napa_sf_run("CALC", &a))
        return 0;
    if (napa_error_category() >= 3)
        return 0;
    int64_t t = napa_sf_type(&a, npar + 1);
    if (t == 1) {
        *rval = napa_rec_real(a.nums, npar + 1);
        return 1;
    }
    if (t == 2) {
        napa_st_put(sval, napa_rec_str(a.strs, npar + 1));
        return 2;
    }
    *ival = (int32_t)t;
    return 3;
}
