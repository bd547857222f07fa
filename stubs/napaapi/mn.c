/*
 * mn.c - MNWrapper group of the plain stand-in of the native host (see
 * napaapi.c): open flag, event registrations (counted per event), the current
 * project, and the MN service functions (subsystem 10). The projects and their
 * versions are the ones a test stored (project.c).
 */
#include <string.h>
#include "napaapi.h"

NAPA_EXPORT int32_t MNWrapper_isSoldemexInitialized(void) { return napa_is_open(); }

NAPA_EXPORT void MNWrapper_RegisterEvent(int32_t ev) { napa_event_register(ev, 1); }

NAPA_EXPORT void MNWrapper_UnRegisterEvent(int32_t ev) { napa_event_register(ev, -1); }

NAPA_EXPORT int32_t MNWrapper_GetPRFlag(void) { return napa_project_flag(); }

NAPA_EXPORT int32_t MNWrapper_IsDb5Active(void) { return 0; }

NAPA_EXPORT void MNWrapper_SetInterrupt(int32_t on) { (void)on; }

/* assigns a stored project (1); an unknown one fails (0) */
NAPA_EXPORT int32_t MNWrapper_AssignDataBase(const char *project, int32_t unit, int32_t projectUnit)
{
    (void)unit; (void)projectUnit;
    return napa_project_find(project) >= 0;
}

/* closing also leaves the version (event MN_EXITVERSION, 100015) */
NAPA_EXPORT void MNWrapper_CloseCurrentProject(int32_t whole)
{
    (void)whole;
    napa_close_project();
    napaapi_stub_FireEvent(100015, 0);
}

/* PROJECT(): the current name ("" without a project); PROJECT(aspect [, project by name or
 * path]): "PATH" its file, "ID" its name, "VER" its default version */
static void sf_project(napa_sf *a)
{
    const char *aspect = napa_sf_str(a, 1);
    int i = napa_project_find(a->n > 1 ? napa_sf_str(a, 2) : napa_project());
    if (a->n == 0)
        napa_sf_ret_str(a, napa_project());
    else if (strcmp(aspect, "PATH") == 0)
        napa_sf_ret_str(a, napa_project_path(i));
    else if (strcmp(aspect, "VER") == 0)
        napa_sf_ret_str(a, napa_project_version(i, 1));
    else
        napa_sf_ret_str(a, napa_project_name(i));
}

/* VERSION: the current version; DEFAULTVERSION: the default of the current project */
static void sf_version(napa_sf *a) { napa_sf_ret_str(a, napa_version()); }
static void sf_defaultversion(napa_sf *a) { napa_sf_ret_str(a, napa_project_version(napa_project_find(napa_project()), 1)); }

/* PROJECTEXISTS(project [, version]): a stored project (with that version) */
static void sf_projectexists(napa_sf *a)
{
    int i = napa_project_find(napa_sf_str(a, 1)), exists = i >= 0, k = 1;
    if (exists && a->n > 1) {
        while (napa_project_version(i, k)[0] && strcmp(napa_project_version(i, k), napa_sf_str(a, 2)) != 0)
            k++;
        exists = napa_project_version(i, k)[0] != 0;
    }
    napa_sf_ret_num(a, exists);
}

/* VERSIONS(sel, project by name or path, strrec): its versions, written to strrec */
static void sf_versions(napa_sf *a)
{
    int32_t rec = napa_sf_handle(a, 3), n = 0;
    int i = napa_project_find(napa_sf_str(a, 2));
    while (i >= 0 && napa_project_version(i, n + 1)[0]) {
        n++;
        if (napa_is_rec(rec))
            napa_rec_set_str(rec, n, napa_project_version(i, n));
    }
    napa_sf_ret_num(a, n);
}

/* GENEVENT(id, parameters...): fires the event with its parameters in a
 * description (75002 types, size npar+1; 75003 numbers; 75004 strings) */
static void sf_genevent(napa_sf *a)
{
    int32_t ev = (int32_t)napa_sf_num(a, 1), npar = a->n - 1, pardes = 0;
    if (npar > 0) {
        pardes = napa_desc_create("", 0);
        int32_t types = napa_rec_create(pardes, 75002, NAPA_INT, npar + 1, -1);
        int32_t nums = napa_rec_create(pardes, 75003, NAPA_REAL, npar + 1, -1);
        int32_t strs = napa_rec_create(pardes, 75004, NAPA_STRING, npar + 1, -1);
        for (int32_t i = 1; i <= npar; i++) {
            int64_t t = napa_sf_type(a, i + 1);
            napa_rec_set_int(types, i, t);
            if (t == 1)
                napa_rec_set_real(nums, i, napa_sf_num(a, i + 1));
            else if (t == 2)
                napa_rec_set_str(strs, i, napa_sf_str(a, i + 1));
        }
    }
    napaapi_stub_FireEvent(ev, pardes);
    if (pardes)
        napa_desc_delete(pardes);
    napa_sf_ret_num(a, 0);
}

__attribute__((constructor)) static void register_mn_sfs(void)
{
    napa_sf_register("MN", "PROJECT", sf_project);
    napa_sf_register("MN", "VERSION", sf_version);
    napa_sf_register("MN", "DEFAULTVERSION", sf_defaultversion);
    napa_sf_register("MN", "PROJECTEXISTS", sf_projectexists);
    napa_sf_register("MN", "VERSIONS", sf_versions);
    napa_sf_register("MN", "GENEVENT", sf_genevent);
}
