/*
 * dm.c - DMWrapper group of the plain stand-in of the native host (see
 * napaapi.c): descriptions and records, answered from the in-memory store.
 * Handles arrive by address (int32_t *) except where the C# side passes them by
 * value; real arrays arrive narrowed to float.
 */
#include <stdio.h>
#include <string.h>
#include "napaapi.h"

static void bad_handle(void) { napa_raise(3, NAPA_E_HANDLE, NAPA_DM, "invalid reference number"); }

NAPA_EXPORT int32_t DMWrapper_CheckReferenceNumber(int32_t *h)
{
    return napa_is_desc(*h) || napa_is_rec(*h);
}

/* type: 0 any object, 1-3 a record of that type, 10 a description */
NAPA_EXPORT int32_t DMWrapper_CheckReferenceNumberType(int32_t *h, int32_t type)
{
    if (napa_is_desc(*h))
        return type == 0 || type == 10;
    if (napa_is_rec(*h))
        return type == 0 || napa_rec_type(*h) == type;
    return 0;
}

/* copies the type and elements of record 1 into record 2 (a new last record when 2 is a description) */
NAPA_EXPORT void DMWrapper_CopyRecord(int32_t *r1, int32_t *r2)
{
    int32_t from = *r1, to = *r2, type = napa_rec_type(from), size = napa_rec_size(from);
    if (napa_error_category() >= 3)
        return;
    if (napa_is_desc(to))
        to = napa_rec_create(to, napa_rec_number(from), type, size, -1);
    else if (napa_rec_type(to) != type) {
        int32_t d = napa_owner(to), nr = napa_rec_number(to), prev = napa_rec_prev(to);
        if (napa_error_category() >= 3)
            return;
        napa_rec_delete(to);
        to = napa_rec_create(prev ? prev : d, nr, type, size, 0);
    }
    if (!to || napa_rec_resize(to, size))
        return;
    for (int32_t i = 1; i <= size; i++) {
        if (type == NAPA_INT) napa_rec_set_int(to, i, napa_rec_int(from, i));
        else if (type == NAPA_REAL) napa_rec_set_real(to, i, napa_rec_real(from, i));
        else napa_rec_set_str(to, i, napa_rec_str(from, i));
    }
}

NAPA_EXPORT int32_t DMWrapper_CreateDescription(const char *name, int32_t type)
{
    return napa_desc_create(name, type);
}

/* loc -r (r a record of owner): right before record r */
NAPA_EXPORT int32_t DMWrapper_CreateRecord(int32_t *owner, int32_t recnr, int32_t rtype, int32_t rsize, int32_t *loc)
{
    int32_t before = -*loc, prev;
    if (before > 1 && napa_is_rec(before) && napa_owner(before) == *owner) {
        prev = napa_rec_prev(before);
        return napa_rec_create(prev ? prev : *owner, recnr, rtype, rsize, 0);
    }
    return napa_rec_create(*owner, recnr, rtype, rsize, *loc);
}

NAPA_EXPORT void DMWrapper_DeleteDescription(int32_t *d) { napa_desc_delete(*d); }
NAPA_EXPORT void DMWrapper_DeleteRecord(int32_t *r) { napa_rec_delete(*r); }

/* opt 0: only rec; 1: from the owner's first record (or the start record) through rec;
 * 2: the same range without rec */
NAPA_EXPORT void DMWrapper_DeleteRecords(int32_t *owner, int32_t *rec, int32_t opt)
{
    int32_t last = *rec, cur;
    if (!napa_is_rec(last)) {
        bad_handle();
        return;
    }
    if (opt == 0) {
        napa_rec_delete(last);
        return;
    }
    cur = napa_is_desc(*owner) ? napa_rec_first(*owner) : *owner;
    if (!napa_is_rec(cur) || napa_owner(cur) != napa_owner(last)) {
        bad_handle();
        return;
    }
    while (cur && cur != last) {
        int32_t next = napa_rec_next(cur);
        napa_rec_delete(cur);
        cur = next;
    }
    if (opt == 1 && cur)
        napa_rec_delete(cur);
}

/* given a record: empties its description after that record */
NAPA_EXPORT void DMWrapper_EmptyDescription(int32_t *d)
{
    int32_t r;
    if (!napa_is_rec(*d))
        napa_desc_empty(*d);
    else
        while ((r = napa_rec_next(*d)) != 0)
            napa_rec_delete(r);
}

NAPA_EXPORT int32_t DMWrapper_FindDescription(const char *name) { return napa_desc_find(name); }

/* index: the number of leading elements to skip (the C# callers pass their 0-based start); answers 1-based, 0 if absent */
NAPA_EXPORT int32_t DMWrapper_FindIntegerInRecordStartAtIndex(int32_t *r, int32_t v, int32_t index)
{
    int32_t size = napa_rec_size(*r);
    for (int32_t i = index < 0 ? 1 : index + 1; i <= size; i++)
        if (napa_rec_int(*r, i) == v)
            return i;
    return 0;
}

NAPA_EXPORT int32_t DMWrapper_FindIntegerInRecord(int32_t *r, int32_t v)
{
    return DMWrapper_FindIntegerInRecordStartAtIndex(r, v, 0);
}

NAPA_EXPORT int32_t DMWrapper_FindRealInRecordStartAtIndex(int32_t *r, double v, double tol, int32_t index)
{
    int32_t size = napa_rec_size(*r);
    for (int32_t i = index < 0 ? 1 : index + 1; i <= size; i++)
        if (napa_fabs(napa_rec_real(*r, i) - v) <= tol)
            return i;
    return 0;
}

NAPA_EXPORT int32_t DMWrapper_FindRealInRecord(int32_t *r, double v, double tol)
{
    return DMWrapper_FindRealInRecordStartAtIndex(r, v, tol, 0);
}

NAPA_EXPORT int32_t DMWrapper_FindStringInRecordStartAtIndex(int32_t *r, const char *s, int32_t index)
{
    int32_t size = napa_rec_type(*r) == NAPA_STRING ? napa_rec_size(*r) : 0;
    for (int32_t i = index < 0 ? 1 : index + 1; i <= size; i++)
        if (strcmp(napa_rec_str(*r, i), s) == 0)
            return i;
    return 0;
}

NAPA_EXPORT int32_t DMWrapper_FindStringInRecord(int32_t *r, const char *s)
{
    return DMWrapper_FindStringInRecordStartAtIndex(r, s, 0);
}

NAPA_EXPORT int32_t DMWrapper_GetDescriptionDate(int32_t *d) { return napa_desc_date(*d); }

NAPA_EXPORT void DMWrapper_GetDescriptionName(int32_t *d, void *text)
{
    const char *name = napa_desc_name(*d);
    napa_st_put(text, name ? name : "");
}

NAPA_EXPORT int32_t DMWrapper_GetDescriptionType(int32_t *d) { return napa_desc_type(*d); }

NAPA_EXPORT int32_t DMWrapper_GetFirstLastRecord(int32_t *d, int32_t *recnr)
{
    int32_t first = napa_rec_first(*d);
    *recnr = first ? napa_rec_number(first) : 0;
    return first;
}

NAPA_EXPORT void DMWrapper_GetIntRecContentsAsLongs(int32_t r, int32_t start, int32_t count, int64_t *buf)
{
    for (int32_t k = 0; k < count; k++)
        buf[k] = napa_rec_int(r, start + k);
}

NAPA_EXPORT int32_t DMWrapper_GetInteger(int32_t *r, int32_t index) { return (int32_t)napa_rec_int(*r, index); }

NAPA_EXPORT void DMWrapper_GetIntegers(int32_t *r, int32_t i, int32_t n, int32_t *array)
{
    for (int32_t k = 0; k < n; k++)
        array[k] = (int32_t)napa_rec_int(*r, i + k);
}

NAPA_EXPORT int64_t DMWrapper_GetLong(int32_t r, int32_t index) { return napa_rec_int(r, index); }

NAPA_EXPORT double DMWrapper_GetReal(int32_t *r, int32_t index) { return napa_rec_real(*r, index); }

NAPA_EXPORT void DMWrapper_GetReals(int32_t *r, int32_t i, int32_t n, float *buf)
{
    for (int32_t k = 0; k < n; k++)
        buf[k] = (float)napa_rec_real(*r, i + k);
}

/* first record with that number (0 = any) of the description (or of a record's description) */
NAPA_EXPORT int32_t DMWrapper_GetRecord(int32_t *d, int32_t recnr)
{
    int32_t owner = napa_owner(*d);
    return owner ? napa_rec_get(owner, recnr, 1) : 0;
}

/* on a description the n-th record with that number; on a record the n-th following one */
NAPA_EXPORT int32_t DMWrapper_GetRecordAt(int32_t *h, int32_t recnr, int32_t n)
{
    return napa_rec_get(*h, recnr, n);
}

NAPA_EXPORT int32_t DMWrapper_GetRecordNumber(int32_t *r) { return napa_rec_number(*r); }

NAPA_EXPORT int32_t DMWrapper_GetRecordOwner(int32_t *h) { return napa_owner(*h); }

/* a record's element count; a description's record count */
NAPA_EXPORT int32_t DMWrapper_GetRecordSize(int32_t *h)
{
    if (napa_is_desc(*h))
        return napa_desc_record_count(*h, 0);
    return napa_rec_size(*h);
}

NAPA_EXPORT int32_t DMWrapper_GetRecordType(int32_t *h)
{
    if (napa_is_desc(*h))
        return 10;
    return napa_rec_type(*h);
}

NAPA_EXPORT int32_t DMWrapper_GetSoldemexPointer(int32_t r, int32_t index) { return (int32_t)napa_rec_int(r, index); }

NAPA_EXPORT void DMWrapper_GetStringRecElem(int32_t *r, int32_t index, void *text)
{
    const char *s = napa_rec_str(*r, index);
    napa_st_put(text, s ? s : "");
}

NAPA_EXPORT void DMWrapper_GetUniqueName(const char *prefix, void *text)
{
    static int counter;
    char name[300];
    do
        snprintf(name, sizeof name, "%s%d", prefix ? prefix : "", ++counter);
    while (napa_desc_find(name));
    napa_st_put(text, name);
}

NAPA_EXPORT void DMWrapper_InsertOrRemoveElements(int32_t *r, int32_t index, int32_t n)
{
    napa_rec_insert(*r, index, n);
}

/* moves record 1 to the description of 2: after record 2, or at the position
 * (arrives negated: 0 first, 1 last, a negated record handle = after it) */
NAPA_EXPORT void DMWrapper_MoveRecords(int32_t *r1, int32_t *r2, int32_t *pos)
{
    int32_t d = napa_owner(*r2), p = -*pos, after;
    if (!d || !napa_is_rec(*r1)) {
        bad_handle();
        return;
    }
    if (napa_is_rec(*r2))
        after = *r2;
    else if (p == 0)
        after = 0;
    else if (napa_is_rec(p) || napa_is_rec(*pos))
        after = napa_is_rec(p) ? p : *pos;
    else
        after = -1;
    if (after == -1) {
        int32_t last = napa_rec_first(d);
        for (int32_t r = last; r; r = napa_rec_next(r))
            last = r;
        after = last == *r1 ? napa_rec_prev(last) : last;
    }
    napa_rec_move_after(*r1, after, d);
}

NAPA_EXPORT int32_t DMWrapper_NextRecord(int32_t *r, int32_t recnr, int32_t *res)
{
    int32_t next = napa_rec_get(*r, recnr, 1);
    *res = next ? napa_rec_number(next) : 0;
    return next;
}

NAPA_EXPORT void DMWrapper_PrintFreeStorageStatistics(int32_t lc) { (void)lc; }

NAPA_EXPORT void DMWrapper_ProtectDescription(int32_t *d)
{
    if (!napa_is_desc(*d))
        bad_handle();
}

NAPA_EXPORT void DMWrapper_PutIntArray(int32_t *r, int32_t i, int32_t n, int32_t *array)
{
    for (int32_t k = 0; k < n && napa_rec_set_int(*r, i + k, array[k]) == 0; k++)
        ;
}

NAPA_EXPORT void DMWrapper_PutRealArray(int32_t *r, int32_t i, int32_t n, float *buf)
{
    for (int32_t k = 0; k < n && napa_rec_set_real(*r, i + k, buf[k]) == 0; k++)
        ;
}

NAPA_EXPORT int32_t DMWrapper_RecordCount(int32_t *d, int32_t recnr) { return napa_desc_record_count(*d, recnr); }

NAPA_EXPORT void DMWrapper_SetIntRecElement(int32_t *r, int32_t index, int32_t v) { napa_rec_set_int(*r, index, v); }

NAPA_EXPORT void DMWrapper_SetRealRecElement(int32_t *r, int32_t index, double v) { napa_rec_set_real(*r, index, v); }

NAPA_EXPORT void DMWrapper_SetRecordNumber(int32_t *r, int32_t recnr) { napa_rec_set_number(*r, recnr); }

/* a record: its element count; a description: its record count (shrinks from the end) */
NAPA_EXPORT void DMWrapper_SetRecordSize(int32_t *h, int32_t size)
{
    if (napa_is_desc(*h)) {
        int32_t count = napa_desc_record_count(*h, 0);
        while (count-- > size) {
            int32_t last = napa_rec_first(*h);
            while (napa_rec_next(last))
                last = napa_rec_next(last);
            napa_rec_delete(last);
        }
        return;
    }
    napa_rec_resize(*h, size);
}

NAPA_EXPORT void DMWrapper_SetSoldemexPointerInIntRec(int32_t r, int32_t index, int32_t v) { napa_rec_set_int(r, index, v); }

NAPA_EXPORT void DMWrapper_SetStringRecElement(int32_t *r, int32_t index, const char *s) { napa_rec_set_str(*r, index, s); }

NAPA_EXPORT int32_t DMWrapper_getDescriptionRecordCount(int32_t d) { return napa_desc_record_count(d, 0); }

/* ---- DM service functions (subsystem 12) ---- */

/* INFO(object, key): "type" (1-3 record, 10 description), "size", "name", "owner", "dtype", "date" */
static void sf_info(napa_sf *a)
{
    int32_t h = napa_sf_handle(a, 1);
    const char *key = napa_sf_str(a, 2);
    if (!napa_is_desc(h) && !napa_is_rec(h)) {
        napa_raise(3, NAPA_E_INVALID_REF, NAPA_DM, "invalid reference number");
        return;
    }
    int desc = napa_is_desc(h);
    int32_t d = napa_owner(h);
    if (strcasecmp(key, "type") == 0)
        napa_sf_ret_num(a, desc ? 10 : napa_rec_type(h));
    else if (strcasecmp(key, "size") == 0)
        napa_sf_ret_num(a, desc ? napa_desc_record_count(h, 0) : napa_rec_size(h));
    else if (strcasecmp(key, "name") == 0)
        napa_sf_ret_str(a, napa_desc_name(d));
    else if (strcasecmp(key, "owner") == 0)
        napa_sf_ret_obj(a, d);
    else if (strcasecmp(key, "dtype") == 0)
        napa_sf_ret_num(a, napa_desc_type(d));
    else if (strcasecmp(key, "date") == 0)
        napa_sf_ret_num(a, napa_desc_date(d));
    else if (strcasecmp(key, "number") == 0 && !desc)
        napa_sf_ret_num(a, napa_rec_number(h));
    else
        napa_raise(3, NAPA_E_INDEX, NAPA_DM, "unknown INFO key");
}

/* CREATE(name, type, opts) -> the new description */
static void sf_create(napa_sf *a)
{
    napa_sf_ret_obj(a, napa_desc_create(napa_sf_str(a, 1), (int32_t)napa_sf_num(a, 2)));
}

/* DELETE(name): deletes the description of that name from memory */
static void sf_delete(napa_sf *a)
{
    int32_t d = napa_desc_find(napa_sf_str(a, 1));
    if (d)
        napa_desc_delete(d);
    napa_sf_ret_num(a, d != 0);
}

/* LIST(record): a string record receives the names of the named live descriptions
 * (MemoryMonitor). Answers the number of lines. */
static void sf_list(napa_sf *a)
{
    int32_t h = napa_sf_handle(a, 1), lines = 0;
    if (!napa_is_rec(h) || napa_rec_type(h) != NAPA_STRING) {
        bad_handle();
        return;
    }
    napa_rec_resize(h, 0);
    for (int32_t d = napa_desc_next(0); d; d = napa_desc_next(d))
        if (*napa_desc_name(d))
            napa_rec_set_str(h, ++lines, napa_desc_name(d));
    napa_sf_ret_num(a, lines);
}

/* NEWREC(owner, number, type, options) -> a new empty record, last in its description */
static void sf_newrec(napa_sf *a)
{
    int32_t owner = napa_sf_handle(a, 1);
    int32_t r = napa_rec_create(owner, (int32_t)napa_sf_num(a, 2), (int32_t)napa_sf_num(a, 3), 0, -1);
    if (r)
        napa_sf_ret_obj(a, r);
}

__attribute__((constructor)) static void register_dm_sfs(void)
{
    napa_sf_register("DM", "INFO", sf_info);
    napa_sf_register("DM", "CREATE", sf_create);
    napa_sf_register("DM", "DELETE", sf_delete);
    napa_sf_register("DM", "LIST", sf_list);
    napa_sf_register("DM", "NEWREC", sf_newrec);
}
