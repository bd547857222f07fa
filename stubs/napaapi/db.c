/*
 * db.c - DBWrapper group and DB service functions (subsystem 11) of the plain
 * stand-in of the native host (see napaapi.c). The stand-in has no database
 * files: a description counts as stored when the in-memory store holds it, and
 * a database unit is open when OPEN was given an existing file for it.
 */
#include <fnmatch.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include "napaapi.h"

#define DB 11
#define NUNITS 100
static char unit_path[NUNITS][1024];
static int db5mode;

static int unit_ok(int32_t unit) { return unit >= 0 && unit < NUNITS; }

NAPA_EXPORT int64_t DBWrapper_GetDbUnitLastUpdate(int32_t unit) { (void)unit; return 0; }

NAPA_EXPORT int32_t DBWrapper_IsDbUnitAssigned(int32_t unit) { return unit_ok(unit) && unit_path[unit][0]; }

/* the names of the stored descriptions matching the pattern (* and ?) go to the string record */
NAPA_EXPORT void DBWrapper_ListDbDescriptions(const char *pattern, int32_t unit, int32_t p2, int32_t rec)
{
    int32_t n = 0;
    (void)unit; (void)p2;
    if (!napa_is_rec(rec)) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid reference number");
        return;
    }
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
        const char *name = napa_desc_name(d);
        if (name[0] && fnmatch(pattern && pattern[0] ? pattern : "*", name, 0) == 0)
            napa_rec_set_str(rec, ++n, name);
    }
}

NAPA_EXPORT int32_t DBWrapper_LoadDescription(const char *name, int32_t unit)
{
    (void)unit;
    return napa_desc_find(name);
}

NAPA_EXPORT int32_t DBWrapper_LoadDescriptionMulti(const char *name, int32_t lower, int32_t upper, int32_t *unit,
                                                   const char *opt)
{
    (void)upper; (void)opt;
    int32_t d = napa_desc_find(name);
    *unit = d ? lower : 0;
    return d;
}

NAPA_EXPORT int32_t DBWrapper_LoadDescriptionVersion(const char *name, const char *version, int32_t len, int32_t unit)
{
    (void)version; (void)len; (void)unit;
    return napa_desc_find(name);
}

NAPA_EXPORT void DBWrapper_ReleaseDbFile(int32_t unit)
{
    if (unit_ok(unit))
        unit_path[unit][0] = 0;
}

/* EXISTS(name [, version, unit]): 1 when a description of that name is stored */
static void sf_exists(napa_sf *a) { napa_sf_ret_num(a, napa_desc_find(napa_sf_str(a, 1)) != 0); }

/* READ(name, version, unit, project, opt): the stored description, or 0 as a number */
static void sf_read(napa_sf *a)
{
    int32_t d = napa_desc_find(napa_sf_str(a, 1));
    if (d)
        napa_sf_ret_obj(a, d);
    else
        napa_sf_ret_num(a, 0);
}

/* WRITE(object ...) and UNSAVE(name): the store is the database */
static void sf_write(napa_sf *a)
{
    int32_t h = napa_sf_handle(a, 1);
    if (!napa_is_desc(h) && !napa_is_rec(h)) {
        napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid reference number");
        return;
    }
    napa_sf_ret_num(a, 0);
}

static void sf_unsave(napa_sf *a) { napa_sf_ret_num(a, 0); }

/* OPEN(path, unit): 1 when the file exists, else an error */
static void sf_open(napa_sf *a)
{
    const char *path = napa_sf_str(a, 1);
    int32_t unit = (int32_t)napa_sf_num(a, 2);
    if (!unit_ok(unit) || access(path, F_OK) != 0) {
        napa_raise(3, NAPA_E_NOT_IMPLEMENTED, DB, "database file not found");
        return;
    }
    snprintf(unit_path[unit], sizeof unit_path[unit], "%s", path);
    napa_sf_ret_num(a, 1);
}

static void sf_opened(napa_sf *a) { napa_sf_ret_num(a, DBWrapper_IsDbUnitAssigned((int32_t)napa_sf_num(a, 1))); }

/* unit 1 (the project file) of an open project is its stored path */
static void sf_filename(napa_sf *a)
{
    int32_t unit = (int32_t)napa_sf_num(a, 1);
    if (unit == 1 && napa_project()[0]) {
        napa_sf_ret_str(a, napa_project_path(napa_project_find(napa_project())));
        return;
    }
    napa_sf_ret_str(a, unit_ok(unit) ? unit_path[unit] : "");
}

/* DB5MODE(mode): sets the mode, answers the previous one */
static void sf_db5mode(napa_sf *a)
{
    int previous = db5mode;
    db5mode = (int)napa_sf_num(a, 1);
    napa_sf_ret_num(a, previous);
}

__attribute__((constructor)) static void register_db_sfs(void)
{
    napa_sf_register("DB", "EXISTS", sf_exists);
    napa_sf_register("DB", "READ", sf_read);
    napa_sf_register("DB", "WRITE", sf_write);
    napa_sf_register("DB", "UNSAVE", sf_unsave);
    napa_sf_register("DB", "OPEN", sf_open);
    napa_sf_register("DB", "OPENED", sf_opened);
    napa_sf_register("DB", "FILENAME", sf_filename);
    napa_sf_register("DB", "DB5MODE", sf_db5mode);
}
