/*
 * napaapi.c - a PLAIN STAND-IN of the native host program, NOT the host.
 *
 * The C# code of this project reaches its computing core through
 * DllImport("napaapi"). That host is not part of the project; this library lets
 * the project's code run: it keeps real state only where the C# side stores and
 * reads back (the error state, the registered callbacks, the open flag, event
 * registrations and an in-memory store of descriptions and records), runs the
 * service-function call through a table of service functions that answer from
 * that store, and the group files (dm.c, ad.c, ...) answer every other entry
 * point plainly from their inputs or the store. It computes no ship design and
 * makes no licence decision of any kind.
 *
 * This file: error state, subsystem names, open flag, event registrations,
 * callback registrations (with napaapi_stub_* hooks to call them), the store
 * and the service-function call.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "napaapi.h"

/* ===================== error state ===================== */

static int32_t err_cat, err_code, err_module;
static char err_msg[1024];

void napa_raise(int32_t cat, int32_t code, int32_t module, const char *msg)
{
    err_cat = cat;
    err_code = code;
    err_module = module;
    snprintf(err_msg, sizeof err_msg, "%s", msg ? msg : "");
}

void napa_reset_error(void)
{
    err_cat = err_code = err_module = 0;
    err_msg[0] = 0;
}

int32_t napa_error_category(void) { return err_cat; }
int32_t napa_error_code(void) { return err_code; }

/* ERWrapper group: the raw error-state calls */
NAPA_EXPORT void ERWrapper_ClearErrorState(void) { napa_reset_error(); }

NAPA_EXPORT int32_t ERWrapper_ResetErrorState(void)
{
    int32_t previous = err_cat;
    napa_reset_error();
    return previous;
}

NAPA_EXPORT int32_t ERWrapper_GetErrorState(void) { return err_cat; }

NAPA_EXPORT void ERWrapper_GetErrorStateDetail(int32_t *cat, int32_t *code, int32_t *module, int32_t mode)
{
    (void)mode;
    *cat = err_cat;
    *code = err_code;
    *module = err_module;
}

NAPA_EXPORT void ERWrapper_GetAdditionalErrorInfo(void *text) { napa_st_put(text, err_msg); }

NAPA_EXPORT void ERWrapper_GetErrorInfo(int32_t *errnum, int32_t xerror)
{
    (void)xerror;
    errnum[0] = err_cat;
    errnum[1] = err_code;
    errnum[2] = err_module;
}

NAPA_EXPORT void ERWrapper_GetSoldemexErrorText(int32_t code, void *text)
{
    /* the host's own message table is not part of this project */
    (void)code;
    napa_st_put(text, "no explanation");
}

NAPA_EXPORT void ERWrapper_RaiseError(int32_t cat, int32_t code, int32_t module)
{
    napa_raise(cat, code, module, "");
}

NAPA_EXPORT void ERWrapper_RaiseErrorWithMessage(int32_t cat, int32_t code, int32_t module, const char *info)
{
    napa_raise(cat, code, module, info);
}

/* ===================== arithmetic ===================== */

double napa_sqrt(double x)
{
    uint64_t bits;
    double y;
    if (!(x > 0))
        return 0;
    if (x > 1.7e308)
        return x;
    memcpy(&bits, &x, sizeof bits);
    bits = (bits >> 1) + (1023ULL << 51);   /* halves the exponent: a close first guess */
    memcpy(&y, &bits, sizeof y);
    for (int i = 0; i < 6; i++)
        y = 0.5 * (y + x / y);
    return y;
}

/* ===================== subsystems ===================== */

static const struct { const char *name; int32_t id; } subsystems[] = {
    {"ABS", 61}, {"AD", 20}, {"AI", 15}, {"AP", 16}, {"API", 41}, {"BUS", 75}, {"CH", 72}, {"CL", 22},
    {"CP", 3}, {"CR", 7}, {"DA", 6}, {"DB", 11}, {"DBC", 59}, {"DM", 12}, {"DR", 21}, {"DUM", 42},
    {"ER", 74}, {"EXT", 62}, {"FEM", 25}, {"FEMS", 68}, {"GB", 13}, {"GCS", 67}, {"GM", 1}, {"GME", 46},
    {"GMT", 60}, {"GR", 17}, {"GRE", 52}, {"GRP", 70}, {"GS", 23}, {"GSQ", 69}, {"HD", 2}, {"HELP", 76},
    {"IN", 14}, {"INC", 26}, {"IS", 34}, {"JN", 64}, {"LD", 5}, {"MA", 73}, {"MGR", 51}, {"MI", 8},
    {"MN", 10}, {"MTF", 50}, {"NET", 63}, {"NPN", 53}, {"OGL", 47}, {"OS", 29}, {"RE", 65}, {"REP", 66},
    {"RM", 44}, {"RR", 55}, {"SB", 57}, {"SH", 31}, {"SHA", 30}, {"SHE", 36}, {"SHF", 39}, {"SHG", 38},
    {"SHM", 33}, {"SHN", 40}, {"SHP", 32}, {"SHS", 35}, {"SHW", 37}, {"SM", 4}, {"SP", 45}, {"SQL", 58},
    {"ST", 24}, {"STP", 27}, {"SVG", 71}, {"TP", 19}, {"TPL", 54}, {"UI", 28}, {"WG", 9}, {"WID", 49},
    {"WIN", 48}, {"WPR", 43},
};
#define NSUBSYS ((int)(sizeof subsystems / sizeof subsystems[0]))

int32_t napa_subsys_id(const char *name)
{
    for (int i = 0; name && i < NSUBSYS; i++)
        if (strcmp(subsystems[i].name, name) == 0)
            return subsystems[i].id;
    return 0;
}

const char *napa_subsys_name(int32_t id)
{
    for (int i = 0; i < NSUBSYS; i++)
        if (subsystems[i].id == id)
            return subsystems[i].name;
    return "";
}

/* ===================== out text ===================== */

void napa_st_put(void *transporter, const char *text)
{
    napa_st *st = transporter;
    size_t n = text ? strlen(text) : 0;
    if (n > sizeof st->data)
        n = sizeof st->data;
    memset(st->data, 0, sizeof st->data);
    if (n)
        memcpy(st->data, text, n);
    st->nchars = (int32_t)n;
}

/* ===================== open flag, events ===================== */

static int host_open;
int napa_is_open(void) { return host_open; }
void napa_set_open(int open) { host_open = open; }

#define NEVENTS 256
static struct { int32_t ev, count; } events[NEVENTS];
static int nevents;

void napa_event_register(int32_t ev, int32_t delta)
{
    int i;
    for (i = 0; i < nevents && events[i].ev != ev; i++)
        ;
    if (i == nevents) {
        if (nevents == NEVENTS)
            return;
        events[nevents].ev = ev;
        events[nevents++].count = 0;
    }
    events[i].count += delta;
    if (events[i].count < 0)
        events[i].count = 0;
}

/* hook: how many registrations an event holds */
NAPA_EXPORT int32_t napaapi_stub_EventRefCount(int32_t ev)
{
    for (int i = 0; i < nevents; i++)
        if (events[i].ev == ev)
            return events[i].count;
    return 0;
}

/* ===================== callbacks (the 39 registrations) ===================== */

typedef void (*cb_event)(int32_t, int32_t);
typedef void (*cb_console)(const char *, int32_t);
typedef void (*cb_error)(int32_t, int32_t, const char *, const char *);
static cb_event cb_main_event;
static cb_console cb_console_writer;
static cb_error cb_error_listener;

NAPA_EXPORT void dotnet_RegisterMainEventHandlerDelegate(cb_event cb) { cb_main_event = cb; }
NAPA_EXPORT void SoldemexRegisterConsoleWriterCallback(cb_console cb) { cb_console_writer = cb; }
NAPA_EXPORT void SoldemexRegisterErrorListenerCallback(cb_error cb) { cb_error_listener = cb; }

/* the other registrations only hand over a function pointer that is kept */
#define CALLBACK(sym) \
    static void *sym##_fn; \
    NAPA_EXPORT void sym(void *cb) { sym##_fn = cb; }

CALLBACK(RegisterHelpers_Free)
CALLBACK(RegisterHelpers_HandleToString)
CALLBACK(RegisterHelpers_StringToHandle)
CALLBACK(RegisterWrappedSample_TrivialMethod)
CALLBACK(RegisterWrappedSample_SimpleMethod)
CALLBACK(RegisterWrappedSample_MyPointerMethod)
CALLBACK(RegisterWrappedSample_GetInstance)
CALLBACK(RegisterWrappedSample_MyInstanceMethod)
CALLBACK(RegisterWrappedSample_MyLogicalMethod)
CALLBACK(RegisterWrappedSample_MethodThatRaisesAnException)
CALLBACK(RegisterWrappedSample_MethodWithOutStringParam)
CALLBACK(RegisterWrappedSample_MethodWithRefStringParam)
CALLBACK(RegisterWrappedSample_CreateFromString)
CALLBACK(RegisterFortranGartaVia_ScriptingInitialized)
CALLBACK(RegisterFortranGartaVia_Exception)
CALLBACK(RegisterFortranGartaVia_UnitTestRunning)
CALLBACK(RegisterFortranGartaVia_RunRuby)
CALLBACK(RegisterDMWatcherAPI_Add)
CALLBACK(RegisterDMWatcherAPI_Remove)
CALLBACK(RegisterDMWatcherAPI_CheckAccessRight)
CALLBACK(RegisterDMWatcherAPI_AddAccessRight)
CALLBACK(RegisterDMWatcherAPI_RemoveAccessRight)
CALLBACK(RegisterDMWatcherAPI_SetAccessRight)
CALLBACK(RegisterDMWatcherAPI_ClearAccessRights)
CALLBACK(RegisterDMWatcherAPI_IsWatched)
CALLBACK(RegisterDMWatcherAPI_Reset)
CALLBACK(RegisterCrashDumpLog_AddItem)
CALLBACK(RegisterCrashDumpLog_WriteCrashDump)
CALLBACK(RegisterDebugLog_LogSetDetailLevel)
CALLBACK(RegisterDebugLog_LogPrint)
CALLBACK(RegisterDebugLog_LogPrintTitled)
CALLBACK(RegisterDebugLog_LogPrintXmlElement)
CALLBACK(RegisterDebugLog_LogStartSection)
CALLBACK(RegisterDebugLog_LogWriteAttribute)
CALLBACK(RegisterDebugLog_LogEndSection)
CALLBACK(RegisterDotSoldemexInitializer_OnReset)

/* ---- hooks: let a test (on the thread that opened the engine) drive native -> C# ---- */

/* number of the 39 registrations that hold a callback */
NAPA_EXPORT int32_t napaapi_stub_RegisteredCallbackCount(void)
{
    void *all[] = {
        (void *)cb_main_event, (void *)cb_console_writer, (void *)cb_error_listener,
        RegisterHelpers_Free_fn, RegisterHelpers_HandleToString_fn, RegisterHelpers_StringToHandle_fn,
        RegisterWrappedSample_TrivialMethod_fn, RegisterWrappedSample_SimpleMethod_fn,
        RegisterWrappedSample_MyPointerMethod_fn, RegisterWrappedSample_GetInstance_fn,
        RegisterWrappedSample_MyInstanceMethod_fn, RegisterWrappedSample_MyLogicalMethod_fn,
        RegisterWrappedSample_MethodThatRaisesAnException_fn, RegisterWrappedSample_MethodWithOutStringParam_fn,
        RegisterWrappedSample_MethodWithRefStringParam_fn, RegisterWrappedSample_CreateFromString_fn,
        RegisterFortranGartaVia_ScriptingInitialized_fn, RegisterFortranGartaVia_Exception_fn,
        RegisterFortranGartaVia_UnitTestRunning_fn, RegisterFortranGartaVia_RunRuby_fn,
        RegisterDMWatcherAPI_Add_fn, RegisterDMWatcherAPI_Remove_fn, RegisterDMWatcherAPI_CheckAccessRight_fn,
        RegisterDMWatcherAPI_AddAccessRight_fn, RegisterDMWatcherAPI_RemoveAccessRight_fn,
        RegisterDMWatcherAPI_SetAccessRight_fn, RegisterDMWatcherAPI_ClearAccessRights_fn,
        RegisterDMWatcherAPI_IsWatched_fn, RegisterDMWatcherAPI_Reset_fn,
        RegisterCrashDumpLog_AddItem_fn, RegisterCrashDumpLog_WriteCrashDump_fn,
        RegisterDebugLog_LogSetDetailLevel_fn, RegisterDebugLog_LogPrint_fn, RegisterDebugLog_LogPrintTitled_fn,
        RegisterDebugLog_LogPrintXmlElement_fn, RegisterDebugLog_LogStartSection_fn,
        RegisterDebugLog_LogWriteAttribute_fn, RegisterDebugLog_LogEndSection_fn,
        RegisterDotSoldemexInitializer_OnReset_fn,
    };
    int32_t n = 0;
    for (size_t i = 0; i < sizeof all / sizeof all[0]; i++)
        n += all[i] != NULL;
    return n;
}

/* fire a host event: only to a registered event (refcount > 0); returns 1 if delivered */
NAPA_EXPORT int32_t napaapi_stub_FireEvent(int32_t ev, int32_t pardes)
{
    if (!cb_main_event || napaapi_stub_EventRefCount(ev) <= 0)
        return 0;
    cb_main_event(ev, pardes);
    return 1;
}

NAPA_EXPORT int32_t napaapi_stub_WriteToConsole(const char *text, int32_t listclass)
{
    if (!cb_console_writer)
        return 0;
    cb_console_writer(text, listclass);
    return 1;
}

NAPA_EXPORT int32_t napaapi_stub_Reset(void)
{
    if (!RegisterDotSoldemexInitializer_OnReset_fn)
        return 0;
    ((void (*)(void))RegisterDotSoldemexInitializer_OnReset_fn)();
    return 1;
}

NAPA_EXPORT void napaapi_stub_DebugLogSetDetailLevel(int32_t level)
{
    if (RegisterDebugLog_LogSetDetailLevel_fn)
        ((void (*)(int32_t))RegisterDebugLog_LogSetDetailLevel_fn)(level);
}

NAPA_EXPORT void napaapi_stub_DebugLogStartSection(const char *name, int32_t level)
{
    if (RegisterDebugLog_LogStartSection_fn)
        ((void (*)(const char *, int32_t, int32_t))RegisterDebugLog_LogStartSection_fn)(name, (int32_t)strlen(name), level);
}

NAPA_EXPORT void napaapi_stub_DebugLogWriteAttribute(const char *name, const char *value, int32_t level)
{
    if (RegisterDebugLog_LogWriteAttribute_fn)
        ((void (*)(const char *, int32_t, const char *, int32_t, int32_t))RegisterDebugLog_LogWriteAttribute_fn)(
            name, (int32_t)strlen(name), value, (int32_t)strlen(value), level);
}

NAPA_EXPORT void napaapi_stub_DebugLogEndSection(const char *name, int32_t level)
{
    if (RegisterDebugLog_LogEndSection_fn)
        ((void (*)(const char *, int32_t, int32_t))RegisterDebugLog_LogEndSection_fn)(name, (int32_t)strlen(name), level);
}

/* the DM watcher, as the host's data management calls it: op is the member name
 * (Add, Remove, CheckAccessRight, AddAccessRight, RemoveAccessRight,
 * SetAccessRight, ClearAccessRights, IsWatched, Reset); answers the bool of
 * CheckAccessRight / IsWatched, 0 for the others, -1 if op is not registered */
NAPA_EXPORT int32_t napaapi_stub_DMWatcher(const char *op, int32_t ref, int32_t access)
{
    typedef void (*ref_access)(int32_t, int32_t);
    typedef void (*ref_only)(int32_t);
    static const struct { const char *op; void **fn; int kind; } ops[] = {
        {"Add", &RegisterDMWatcherAPI_Add_fn, 2}, {"Remove", &RegisterDMWatcherAPI_Remove_fn, 1},
        {"CheckAccessRight", &RegisterDMWatcherAPI_CheckAccessRight_fn, 4},
        {"AddAccessRight", &RegisterDMWatcherAPI_AddAccessRight_fn, 2},
        {"RemoveAccessRight", &RegisterDMWatcherAPI_RemoveAccessRight_fn, 2},
        {"SetAccessRight", &RegisterDMWatcherAPI_SetAccessRight_fn, 2},
        {"ClearAccessRights", &RegisterDMWatcherAPI_ClearAccessRights_fn, 1},
        {"IsWatched", &RegisterDMWatcherAPI_IsWatched_fn, 3}, {"Reset", &RegisterDMWatcherAPI_Reset_fn, 0},
    };
    for (size_t i = 0; i < sizeof ops / sizeof ops[0]; i++) {
        void *fn = *ops[i].fn;
        if (strcmp(ops[i].op, op) != 0 || !fn)
            continue;
        switch (ops[i].kind) {
        case 0: ((void (*)(void))fn)(); return 0;
        case 1: ((ref_only)fn)(ref); return 0;
        case 2: ((ref_access)fn)(ref, access); return 0;
        case 3: return ((int32_t (*)(int32_t))fn)(ref) != 0;
        default: return ((int32_t (*)(int32_t, int32_t))fn)(ref, access) != 0;
        }
    }
    return -1;
}

/* ===================== the store ===================== */

typedef struct {
    int kind;                   /* 0 deleted, 1 description, 2 record */
    /* description */
    char *name;
    int32_t dtype, date, protect;
    int32_t first, last;
    /* record */
    int32_t owner, prev, next, recnr, rtype, size, cap;
    int64_t *iv;
    double *rv;
    char **sv;
} obj;

#define H0 1000
static obj *objs;
static int32_t nobjs, capobjs;

static obj *get(int32_t h)
{
    if (h < H0 || h - H0 >= nobjs)
        return NULL;
    obj *o = &objs[h - H0];
    return o->kind ? o : NULL;
}

static obj *get_desc(int32_t h)
{
    obj *o = get(h);
    if (!o || o->kind != 1) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "not a description");
        return NULL;
    }
    return o;
}

static obj *get_rec(int32_t h)
{
    obj *o = get(h);
    if (!o || o->kind != 2) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "not a record");
        return NULL;
    }
    return o;
}

static int32_t new_obj(int kind)
{
    if (nobjs == capobjs) {
        capobjs = capobjs ? capobjs * 2 : 1024;
        objs = realloc(objs, (size_t)capobjs * sizeof *objs);
    }
    memset(&objs[nobjs], 0, sizeof *objs);
    objs[nobjs].kind = kind;
    return H0 + nobjs++;
}

static int32_t now_soldemex(void)
{
    /* host time: seconds from 1964-01-01 (1970-01-01 is 189388800) */
    return (int32_t)(time(NULL) + 189388800L);
}

int napa_is_desc(int32_t h) { obj *o = get(h); return o && o->kind == 1; }
int napa_is_rec(int32_t h) { obj *o = get(h); return o && o->kind == 2; }

int32_t napa_desc_create(const char *name, int32_t dtype)
{
    int32_t h = new_obj(1);
    obj *d = get(h);
    d->name = strdup(name ? name : "");
    d->dtype = dtype;
    d->date = now_soldemex();
    return h;
}

int32_t napa_desc_find(const char *name)
{
    if (!name || !*name)
        return 0;
    for (int32_t i = 0; i < nobjs; i++)
        if (objs[i].kind == 1 && strcmp(objs[i].name, name) == 0)
            return H0 + i;
    return 0;
}

int32_t napa_desc_next(int32_t after)
{
    for (int32_t i = after < H0 ? 0 : after - H0 + 1; i < nobjs; i++)
        if (objs[i].kind == 1)
            return H0 + i;
    return 0;
}

static void free_elements(obj *r)
{
    if (r->sv)
        for (int32_t i = 0; i < r->cap; i++)
            free(r->sv[i]);
    free(r->iv);
    free(r->rv);
    free(r->sv);
    r->iv = NULL;
    r->rv = NULL;
    r->sv = NULL;
    r->size = r->cap = 0;
}

static void unlink_rec(int32_t h)
{
    obj *r = get(h), *d = get(r->owner);
    if (r->prev) get(r->prev)->next = r->next; else d->first = r->next;
    if (r->next) get(r->next)->prev = r->prev; else d->last = r->prev;
    r->prev = r->next = 0;
}

/* puts record h into description dh after record `after` (0 = first) */
static void link_rec(int32_t h, int32_t dh, int32_t after)
{
    obj *r = get(h), *d = get(dh);
    r->owner = dh;
    r->prev = after;
    r->next = after ? get(after)->next : d->first;
    if (r->prev) get(r->prev)->next = h; else d->first = h;
    if (r->next) get(r->next)->prev = h; else d->last = h;
}

void napa_rec_delete(int32_t h)
{
    obj *r = get_rec(h);
    if (!r)
        return;
    unlink_rec(h);
    free_elements(r);
    r->kind = 0;
}

void napa_desc_empty(int32_t dh)
{
    obj *d = get_desc(dh);
    if (!d)
        return;
    while (d->first) {
        napa_rec_delete(d->first);
        d = get(dh);
    }
}

void napa_desc_delete(int32_t dh)
{
    if (!get_desc(dh))
        return;
    napa_desc_empty(dh);
    obj *d = get(dh);
    free(d->name);
    d->name = NULL;
    d->kind = 0;
}

const char *napa_desc_name(int32_t dh) { obj *d = get_desc(dh); return d ? d->name : NULL; }
int32_t napa_desc_type(int32_t dh) { obj *d = get_desc(dh); return d ? d->dtype : 0; }
int32_t napa_desc_date(int32_t dh) { obj *d = get_desc(dh); return d ? d->date : 0; }

int32_t napa_desc_record_count(int32_t dh, int32_t recnr)
{
    obj *d = get_desc(dh);
    int32_t n = 0;
    if (!d)
        return 0;
    for (int32_t h = d->first; h; h = get(h)->next)
        if (recnr == 0 || get(h)->recnr == recnr)
            n++;
    return n;
}

int32_t napa_owner(int32_t h)
{
    obj *o = get(h);
    if (!o) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid reference number");
        return 0;
    }
    return o->kind == 1 ? h : o->owner;
}

/* makes room for `size` elements, zero-filled */
static void ensure_cap(obj *r, int32_t size)
{
    if (size <= r->cap)
        return;
    int32_t cap = r->cap ? r->cap : 4;
    while (cap < size)
        cap *= 2;
    if (r->rtype == NAPA_INT) {
        r->iv = realloc(r->iv, (size_t)cap * sizeof *r->iv);
        memset(r->iv + r->cap, 0, (size_t)(cap - r->cap) * sizeof *r->iv);
    } else if (r->rtype == NAPA_REAL) {
        r->rv = realloc(r->rv, (size_t)cap * sizeof *r->rv);
        memset(r->rv + r->cap, 0, (size_t)(cap - r->cap) * sizeof *r->rv);
    } else {
        r->sv = realloc(r->sv, (size_t)cap * sizeof *r->sv);
        memset(r->sv + r->cap, 0, (size_t)(cap - r->cap) * sizeof *r->sv);
    }
    r->cap = cap;
}

/* clears elements from..size-1 (0-based) */
static void clear_from(obj *r, int32_t from)
{
    for (int32_t i = from; i < r->size; i++) {
        if (r->rtype == NAPA_INT) r->iv[i] = 0;
        else if (r->rtype == NAPA_REAL) r->rv[i] = 0;
        else { free(r->sv[i]); r->sv[i] = NULL; }
    }
}

static void set_size(obj *r, int32_t size)
{
    if (size < 0)
        size = 0;
    ensure_cap(r, size);
    if (size < r->size)
        clear_from(r, size);
    r->size = size;
}

int32_t napa_rec_create(int32_t ownerh, int32_t recnr, int32_t rtype, int32_t size, int32_t loc)
{
    obj *o = get(ownerh);
    int32_t dh, after;
    if (!o) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid owner");
        return 0;
    }
    if (rtype < NAPA_INT || rtype > NAPA_STRING) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid record type");
        return 0;
    }
    if (o->kind == 2) {
        dh = o->owner;
        after = ownerh;
    } else {
        dh = ownerh;
        if (loc == 0) {
            after = 0;
        } else if (napa_is_rec(loc) && get(loc)->owner == dh) {
            after = loc;
        } else {
            if (loc == 1) {
                int32_t old = napa_rec_get(dh, recnr, 1);
                if (old) {
                    /* overwrite the record of that number */
                    obj *r = get(old);
                    free_elements(r);
                    r->rtype = rtype;
                    set_size(r, size);
                    return old;
                }
            }
            after = get(dh)->last;
        }
    }
    int32_t h = new_obj(2);
    obj *r = get(h);
    r->recnr = recnr;
    r->rtype = rtype;
    set_size(r, size);
    link_rec(h, dh, after);
    return h;
}

int32_t napa_rec_first(int32_t dh) { obj *d = get_desc(dh); return d ? d->first : 0; }
int32_t napa_rec_next(int32_t h) { obj *r = get_rec(h); return r ? r->next : 0; }
int32_t napa_rec_prev(int32_t h) { obj *r = get_rec(h); return r ? r->prev : 0; }
int32_t napa_rec_type(int32_t h) { obj *r = get_rec(h); return r ? r->rtype : 0; }
int32_t napa_rec_size(int32_t h) { obj *r = get_rec(h); return r ? r->size : 0; }
int32_t napa_rec_number(int32_t h) { obj *r = get_rec(h); return r ? r->recnr : 0; }
void napa_rec_set_number(int32_t h, int32_t recnr) { obj *r = get_rec(h); if (r) r->recnr = recnr; }

int32_t napa_rec_get(int32_t h, int32_t recnr, int32_t n)
{
    obj *o = get(h);
    int32_t cur;
    if (!o) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid reference number");
        return 0;
    }
    if (n < 1)
        n = 1;
    cur = o->kind == 1 ? o->first : o->next;
    for (; cur; cur = get(cur)->next)
        if ((recnr == 0 || get(cur)->recnr == recnr) && --n == 0)
            return cur;
    return 0;
}

int napa_rec_resize(int32_t h, int32_t size)
{
    obj *r = get_rec(h);
    if (!r)
        return -1;
    set_size(r, size);
    return 0;
}

int napa_rec_insert(int32_t h, int32_t index, int32_t n)
{
    obj *r = get_rec(h);
    if (!r)
        return -1;
    int32_t i0 = index - 1, size = r->size;
    if (i0 < 0 || i0 > size) {
        napa_raise(3, NAPA_E_INDEX, NAPA_DM, "incorrect index");
        return -1;
    }
    if (n > 0) {
        ensure_cap(r, size + n);
        if (r->rtype == NAPA_INT) {
            memmove(r->iv + i0 + n, r->iv + i0, (size_t)(size - i0) * sizeof *r->iv);
            memset(r->iv + i0, 0, (size_t)n * sizeof *r->iv);
        } else if (r->rtype == NAPA_REAL) {
            memmove(r->rv + i0 + n, r->rv + i0, (size_t)(size - i0) * sizeof *r->rv);
            memset(r->rv + i0, 0, (size_t)n * sizeof *r->rv);
        } else {
            memmove(r->sv + i0 + n, r->sv + i0, (size_t)(size - i0) * sizeof *r->sv);
            memset(r->sv + i0, 0, (size_t)n * sizeof *r->sv);
        }
        r->size = size + n;
    } else if (n < 0) {
        n = -n;
        if (i0 + n > size)
            n = size - i0;
        if (r->rtype == NAPA_INT) {
            memmove(r->iv + i0, r->iv + i0 + n, (size_t)(size - i0 - n) * sizeof *r->iv);
        } else if (r->rtype == NAPA_REAL) {
            memmove(r->rv + i0, r->rv + i0 + n, (size_t)(size - i0 - n) * sizeof *r->rv);
        } else {
            for (int32_t i = i0; i < i0 + n; i++)
                free(r->sv[i]);
            memmove(r->sv + i0, r->sv + i0 + n, (size_t)(size - i0 - n) * sizeof *r->sv);
            memset(r->sv + size - n, 0, (size_t)n * sizeof *r->sv);
        }
        r->size = size - n;
        if (r->rtype != NAPA_STRING) {
            int32_t keep = r->size;
            r->size = size;
            clear_from(r, keep);
            r->size = keep;
        }
    }
    return 0;
}

/* a record of the type for a write at index i (growing it); NULL on error */
static obj *for_write(int32_t h, int32_t i, int32_t type)
{
    obj *r = get_rec(h);
    if (!r)
        return NULL;
    if (i < 1 || (type && r->rtype != type)) {
        napa_raise(3, NAPA_E_INDEX, NAPA_DM, "incorrect index");
        return NULL;
    }
    if (i > r->size)
        set_size(r, i);
    return r;
}

static obj *for_read(int32_t h, int32_t i, int32_t type)
{
    obj *r = get_rec(h);
    if (!r)
        return NULL;
    if (i < 1 || i > r->size || (type && r->rtype != type)) {
        napa_raise(3, NAPA_E_INDEX, NAPA_DM, "incorrect index");
        return NULL;
    }
    return r;
}

int napa_rec_set_int(int32_t h, int32_t i, int64_t v)
{
    obj *r = for_write(h, i, 0);
    if (!r) return -1;
    if (r->rtype == NAPA_INT) r->iv[i - 1] = v;
    else if (r->rtype == NAPA_REAL) r->rv[i - 1] = (double)v;
    else { napa_raise(3, NAPA_E_INDEX, NAPA_DM, "not a numeric record"); return -1; }
    return 0;
}

int napa_rec_set_real(int32_t h, int32_t i, double v)
{
    obj *r = for_write(h, i, 0);
    if (!r) return -1;
    if (r->rtype == NAPA_REAL) r->rv[i - 1] = v;
    else if (r->rtype == NAPA_INT) r->iv[i - 1] = (int64_t)v;
    else { napa_raise(3, NAPA_E_INDEX, NAPA_DM, "not a numeric record"); return -1; }
    return 0;
}

int napa_rec_set_str(int32_t h, int32_t i, const char *s)
{
    obj *r = for_write(h, i, NAPA_STRING);
    if (!r) return -1;
    free(r->sv[i - 1]);
    r->sv[i - 1] = strdup(s ? s : "");
    return 0;
}

int64_t napa_rec_int(int32_t h, int32_t i)
{
    obj *r = for_read(h, i, 0);
    if (!r) return 0;
    if (r->rtype == NAPA_INT) return r->iv[i - 1];
    if (r->rtype == NAPA_REAL) return (int64_t)r->rv[i - 1];
    return r->sv[i - 1] ? atoll(r->sv[i - 1]) : 0;
}

double napa_rec_real(int32_t h, int32_t i)
{
    obj *r = for_read(h, i, 0);
    if (!r) return 0;
    if (r->rtype == NAPA_REAL) return r->rv[i - 1];
    if (r->rtype == NAPA_INT) return (double)r->iv[i - 1];
    return r->sv[i - 1] ? atof(r->sv[i - 1]) : 0;
}

const char *napa_rec_str(int32_t h, int32_t i)
{
    obj *r = for_read(h, i, NAPA_STRING);
    if (!r) return NULL;
    return r->sv[i - 1] ? r->sv[i - 1] : "";
}

int napa_rec_move_after(int32_t h, int32_t after, int32_t dh)
{
    if (!get_rec(h) || !get_desc(dh))
        return -1;
    if (after && (!napa_is_rec(after) || get(after)->owner != dh || after == h))
        after = get(dh)->last == h ? get(h)->prev : get(dh)->last;
    unlink_rec(h);
    link_rec(h, dh, after);
    return 0;
}

/* ===================== service functions ===================== */

#define NSF 512
static struct { int32_t ss; char name[32]; napa_sf_fn fn; } sfs[NSF];
static int nsfs;

static int32_t sf_subsys(const char *subsys)
{
    return strcmp(subsys, "CALC") == 0 ? -1 : napa_subsys_id(subsys);
}

void napa_sf_register(const char *subsys, const char *name, napa_sf_fn fn)
{
    if (nsfs == NSF)
        return;
    sfs[nsfs].ss = sf_subsys(subsys);
    snprintf(sfs[nsfs].name, sizeof sfs[nsfs].name, "%s", name);
    sfs[nsfs++].fn = fn;
}

int64_t napa_sf_type(napa_sf *a, int32_t i)
{
    if (i < 1 || i > a->n + 1 || i > napa_rec_size(a->types))
        return 0;
    return napa_rec_int(a->types, i);
}

double napa_sf_num(napa_sf *a, int32_t i)
{
    return napa_sf_type(a, i) == 1 ? napa_rec_real(a->nums, i) : 0;
}

const char *napa_sf_str(napa_sf *a, int32_t i)
{
    const char *s = napa_sf_type(a, i) == 2 ? napa_rec_str(a->strs, i) : NULL;
    return s ? s : "";
}

int32_t napa_sf_handle(napa_sf *a, int32_t i)
{
    int64_t t = napa_sf_type(a, i);
    if (t == 1)
        return (int32_t)napa_rec_real(a->nums, i);
    return t == 2 ? 0 : (int32_t)t;
}

void napa_sf_set_num(napa_sf *a, int32_t i, double v)
{
    napa_rec_set_real(a->nums, i, v);
    napa_rec_set_int(a->types, i, 1);
}

void napa_sf_set_str(napa_sf *a, int32_t i, const char *s)
{
    napa_rec_set_str(a->strs, i, s);
    napa_rec_set_int(a->types, i, 2);
}

/* the result always goes to element n+1; all three records grow to n+1 */
static void ret_grow(napa_sf *a)
{
    napa_rec_resize(a->nums, a->n + 1);
    napa_rec_resize(a->strs, a->n + 1);
}

void napa_sf_ret_num(napa_sf *a, double v) { ret_grow(a); napa_sf_set_num(a, a->n + 1, v); }
void napa_sf_ret_str(napa_sf *a, const char *s) { ret_grow(a); napa_sf_set_str(a, a->n + 1, s); }

void napa_sf_ret_obj(napa_sf *a, int32_t h)
{
    ret_grow(a);
    napa_rec_set_int(a->types, a->n + 1, h);
}

static int sf_run(int32_t ss, napa_sf *a);

NAPA_EXPORT void CALCULATORWrapper_SoldemexInvokeServiceFunction(const char *sfname, int32_t ss, int32_t types,
                                                                 int32_t nums, int32_t strs)
{
    napa_sf a = { sfname, ss, 0, types, nums, strs };
    if (!napa_is_rec(types) || !napa_is_rec(nums) || !napa_is_rec(strs)) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid argument records");
        return;
    }
    a.n = napa_rec_size(types);
    sf_run(ss, &a);
}

int napa_sf_run(const char *subsys, napa_sf *a)
{
    return sf_run(sf_subsys(subsys), a);
}

static int sf_run(int32_t ss, napa_sf *a)
{
    for (int i = 0; i < nsfs; i++)
        if (sfs[i].ss == ss && strcmp(sfs[i].name, a->name) == 0) {
            sfs[i].fn(a);
            return 1;
        }
    char msg[128];
    snprintf(msg, sizeof msg, "service function %s of subsystem %d is not known", a->name, ss);
    napa_raise(3, NAPA_E_NO_SF, ss < 0 ? 20 : ss, msg);
    return 0;
}
