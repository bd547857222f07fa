/*
 * api.c - APIWrapper group of the plain stand-in of the native host (see
 * napaapi.c): open and close the host, open a project. Open sets the open flag
 * and answers a run id; it checks no user, password or licence (the stand-in
 * makes no licence decision). A test may set the ecode of the next open.
 * OpenProject opens a project a test stored (project.c) by name or path.
 */
#include <stdio.h>
#include <string.h>
#include "napaapi.h"

static int32_t next_open_ecode;
static char user[256];
static char project[256], version[256];
static int runs;

const char *napa_user(void) { return user; }
const char *napa_project(void) { return project; }
const char *napa_version(void) { return version; }

void napa_close_project(void) { project[0] = version[0] = 0; }

/* hook: the ecode the next OpenSoldemex answers (once) */
NAPA_EXPORT void napaapi_stub_SetNextOpenError(int32_t ecode) { next_open_ecode = ecode; }

/* hook: the user id the last OpenSoldemex got, NUL-terminated into buf; answers its length */
NAPA_EXPORT int32_t napaapi_stub_UserId(char *buf, int32_t size)
{
    if (size > 0)
        snprintf(buf, (size_t)size, "%s", user);
    return (int32_t)strlen(user);
}

NAPA_EXPORT void APIWrapper_OpenSoldemex(const char *runby, const char *userid, const char *napadir,
                                         const char *licensefile, const char *sysdb, const char *napadb,
                                         const char *iof, void *path, int32_t *ecode)
{
    char runid[300];
    (void)runby; (void)napadir; (void)licensefile; (void)sysdb; (void)napadb; (void)iof;
    *ecode = next_open_ecode;
    next_open_ecode = 0;
    if (*ecode != 0) {
        napa_st_put(path, "");
        return;
    }
    snprintf(user, sizeof user, "%s", userid ? userid : "");
    snprintf(runid, sizeof runid, "%s-run-%d", user, ++runs);
    napa_st_put(path, runid);
    napa_set_open(1);
}

NAPA_EXPORT void APIWrapper_CloseSoldemex(const char *p0, int32_t *ecode)
{
    (void)p0;
    napa_close_project();
    napa_set_open(0);
    *ecode = 0;
}

/* ecode 1 when no stored project has that name or path, or no such version */
NAPA_EXPORT void APIWrapper_OpenProject(const char *name, const char *ver, const char *options, int32_t *ecode)
{
    int i = napa_project_find(name ? name : ""), k = 1;
    (void)options;
    while (i >= 0 && napa_project_version(i, k)[0] && strcmp(napa_project_version(i, k), ver ? ver : "") != 0)
        k++;
    if (i < 0 || !napa_project_version(i, k)[0]) {
        *ecode = 1;
        return;
    }
    snprintf(project, sizeof project, "%s", napa_project_name(i));
    snprintf(version, sizeof version, "%s", ver);
    napa_project_opened();
    *ecode = 0;
}
