/*
 * script.c - part of the PLAIN STAND-IN of the native host (see napaapi.c), NOT
 * the host: the entry through which the host's script calls a .NET service
 * function (subsystems JN, DBC, FEMS, GCS). At start the .NET side registers
 * its invoker (JSFInvoker.InvokeSFstatic). A script call SS.SF(...) hands it
 * the three argument records, elements 1..n: types (1 number, 2 string, else
 * a handle), numbers, strings. The result comes back in element n+1 of those
 * records, a failure in the error state.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "napaapi.h"

typedef void (*cb_jsf)(const char *, int32_t, const char *, int32_t, int64_t, int64_t, int64_t);
static cb_jsf jsf_fn;

NAPA_EXPORT void RegisterJSFInvoker_InvokeSFstatic(cb_jsf cb) { jsf_fn = cb; }

/* SS.SF with its arguments in the three records; returns the error code, 0 when done (a failure
 * stays in the error state) */
NAPA_EXPORT int32_t napaapi_stub_ScriptCallDotNet(const char *ss, const char *sf, int32_t types, int32_t nums,
                                                  int32_t strs)
{
    napa_reset_error();
    if (!jsf_fn) {
        napa_raise(3, NAPA_E_NO_SF, napa_subsys_id(ss), "no .NET service functions registered");
        return NAPA_E_NO_SF;
    }
    jsf_fn(ss, (int32_t)strlen(ss), sf, (int32_t)strlen(sf), types, nums, strs);
    return napa_error_category() ? napa_error_code() : 0;
}

/* the script line SS.SF(a1, ..., an): an argument that reads wholly as a number goes in as a
 * number, any other as a string. Writes the result to out as text (a number as %.15g, a string as
 * it is, an object as its handle), or the error message when the call failed, which clears the
 * error state (the script has reported it); returns the error code, 0 when done. */
NAPA_EXPORT int32_t napaapi_stub_ScriptCall(const char *ss, const char *sf, int32_t argc, const char **argv,
                                            char *out, int32_t size)
{
    int32_t d = napa_desc_create("", 0);
    int32_t types = napa_rec_create(d, 1, NAPA_INT, argc, -1);
    int32_t nums = napa_rec_create(d, 2, NAPA_REAL, argc, -1);
    int32_t strs = napa_rec_create(d, 3, NAPA_STRING, argc, -1);
    for (int32_t i = 1; i <= argc; i++) {
        char *end;
        double v = strtod(argv[i - 1], &end);
        if (*argv[i - 1] && !*end) {
            napa_rec_set_real(nums, i, v);
            napa_rec_set_int(types, i, 1);
        } else {
            napa_rec_set_str(strs, i, argv[i - 1]);
            napa_rec_set_int(types, i, 2);
        }
    }
    int32_t code = napaapi_stub_ScriptCallDotNet(ss, sf, types, nums, strs);
    if (code) {
        extern void ERWrapper_GetAdditionalErrorInfo(void *text);
        napa_st message;
        ERWrapper_GetAdditionalErrorInfo(&message);
        snprintf(out, (size_t)size, "%s", message.data);
        napa_reset_error();
    } else {
        int64_t type = napa_rec_size(types) > argc ? napa_rec_int(types, argc + 1) : 0;
        if (type == 1)
            snprintf(out, (size_t)size, "%.15g", napa_rec_real(nums, argc + 1));
        else if (type == 2)
            snprintf(out, (size_t)size, "%s", napa_rec_str(strs, argc + 1));
        else
            snprintf(out, (size_t)size, "%lld", (long long)type);
    }
    napa_desc_delete(d);
    return code;
}
