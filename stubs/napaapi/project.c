/*
 * project.c - the projects of the plain stand-in of the native host (see
 * napaapi.c): what a test stored through the hook below, each a name, the path
 * of its project file and its versions (the first one the default). OpenProject
 * (api.c) opens a stored one by name or path; each open changes the project
 * flag (PRFLAG). MN PROGID answers the program id a test stored. AD SELECT
 * lists the stored descriptions of the database.
 */
#include <fnmatch.h>
#include <stdio.h>
#include <string.h>
#include "napaapi.h"

#define NPROJ 16
static struct { char name[81], path[1024], versions[512]; } projs[NPROJ];
static int nprojs, opens;
static char progid[256];

/* hook: stores project name, the path of its file and its versions "A,B" (upper case) */
NAPA_EXPORT void napaapi_stub_AddProject(const char *name, const char *path, const char *versions)
{
    int i = napa_project_find(name);
    if (i < 0 && nprojs == NPROJ)
        return;
    if (i < 0)
        i = nprojs++;
    snprintf(projs[i].name, sizeof projs[i].name, "%s", name);
    snprintf(projs[i].path, sizeof projs[i].path, "%s", path);
    snprintf(projs[i].versions, sizeof projs[i].versions, "%s", versions);
}

/* hook: the program id PROGID answers */
NAPA_EXPORT void napaapi_stub_SetProgramId(const char *id) { snprintf(progid, sizeof progid, "%s", id); }

int napa_project_find(const char *name_or_path)
{
    for (int i = 0; i < nprojs; i++)
        if (strcmp(projs[i].name, name_or_path) == 0 || strcmp(projs[i].path, name_or_path) == 0)
            return i;
    return -1;
}

const char *napa_project_name(int i) { return i >= 0 && i < nprojs ? projs[i].name : ""; }
const char *napa_project_path(int i) { return i >= 0 && i < nprojs ? projs[i].path : ""; }

/* the k-th (1-based) version, "" past the last */
const char *napa_project_version(int i, int k)
{
    static char buf[512];
    buf[0] = 0;
    if (i < 0 || i >= nprojs)
        return buf;
    const char *s = projs[i].versions;
    for (int n = 1; *s; n++) {
        const char *e = strchr(s, ',');
        size_t len = e ? (size_t)(e - s) : strlen(s);
        if (n == k) {
            snprintf(buf, sizeof buf, "%.*s", (int)len, s);
            return buf;
        }
        s += len + (e != NULL);
    }
    return buf;
}

int32_t napa_project_opened(void) { return ++opens; }
int32_t napa_project_flag(void) { return napa_project()[0] ? opens : 0; }

static void sf_progid(napa_sf *a) { napa_sf_ret_str(a, progid); }

/* SELECT(source, prefix, strrec, filter, options, criteria): the stored names that begin with
 * prefix and whose rest matches filter (* and ?, "" = all), written to strrec */
static void sf_select(napa_sf *a)
{
    const char *prefix = napa_sf_str(a, 2), *filter = napa_sf_str(a, 4);
    int32_t rec = napa_sf_handle(a, 3), n = 0;
    size_t len = strlen(prefix);
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d)) {
        const char *name = napa_desc_name(d);
        if (name[0] && strncmp(name, prefix, len) == 0 && fnmatch(filter[0] ? filter : "*", name + len, 0) == 0 &&
            napa_is_rec(rec))
            napa_rec_set_str(rec, ++n, name);
    }
    napa_sf_ret_num(a, n);
}

__attribute__((constructor)) static void register_project_sfs(void)
{
    napa_sf_register("MN", "PROGID", sf_progid);
    napa_sf_register("AD", "SELECT", sf_select);
}
