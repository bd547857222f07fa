/*
 * napaapi.h - shared declarations of the plain stand-in of the native host
 * (see napaapi.c). Each group file (dm.c, ad.c, ...) includes this header and
 * uses only what is declared here, so each group stays self-contained.
 */
#ifndef NAPAAPI_H
#define NAPAAPI_H

#include <stdint.h>

#define NAPA_EXPORT __attribute__((visibility("default")))

/* ---- error state (category, code, module, message) ---- */
#define NAPA_E_INDEX 12002           /* element index out of range (DM) */
#define NAPA_E_HANDLE 12000          /* not a live handle (DM) */
#define NAPA_E_NO_SF 19150           /* unknown service function */
#define NAPA_E_INVALID_REF 19209     /* invalid reference number (DM INFO) */
#define NAPA_E_NOT_IMPLEMENTED 29110 /* not answered by the stand-in */

void napa_raise(int32_t cat, int32_t code, int32_t module, const char *msg);
void napa_reset_error(void);
int32_t napa_error_category(void);
int32_t napa_error_code(void);

/* ---- arithmetic without libm (the build links no libraries) ---- */
double napa_sqrt(double x);
static inline double napa_fabs(double x) { return x < 0 ? -x : x; }

/* ---- subsystems (numbers as in SubsystemID.cs) ---- */
int32_t napa_subsys_id(const char *name);   /* 0 if unknown */
const char *napa_subsys_name(int32_t id);   /* "" if unknown */

/* ---- host state ---- */
int napa_is_open(void);
void napa_set_open(int open);
void napa_event_register(int32_t ev, int32_t delta); /* refcount, never below 0 */
int32_t napaapi_stub_EventRefCount(int32_t ev);
int32_t napaapi_stub_FireEvent(int32_t ev, int32_t pardes); /* 1 if delivered */
const char *napa_user(void);      /* user id of the last open (api.c) */
const char *napa_project(void);   /* current project, "" if none (api.c) */
const char *napa_version(void);
void napa_close_project(void);

/* ---- projects a test stored (project.c) ---- */
int napa_project_find(const char *name_or_path);  /* index, -1 if not stored */
const char *napa_project_name(int i);
const char *napa_project_path(int i);
const char *napa_project_version(int i, int k);   /* k-th version (1 = default), "" past the last */
int32_t napa_project_opened(void);                /* counts an open, answers the new flag */
int32_t napa_project_flag(void);                  /* PRFLAG: 0 without a project, else changes on each open */

/* ---- out text: the C# StringTransporter struct ---- */
typedef struct { int32_t nchars; char data[1025]; } napa_st;
void napa_st_put(void *transporter, const char *text);

/* ---- in-memory store of descriptions and records ----
 * Handles are int32 from 1000 up, never reused; 0 means none. A description
 * owns itself; a record is owned by its description. Records hold INT (int64),
 * REAL (double) or STRING (UTF-8) elements, 1-based. Every call that gets a bad
 * handle or index raises (3, 12000/12002, 12) and returns 0/NULL/-1. */
#define NAPA_INT 1
#define NAPA_REAL 2
#define NAPA_STRING 3
#define NAPA_DM 12

int napa_is_desc(int32_t h);
int napa_is_rec(int32_t h);
int32_t napa_desc_create(const char *name, int32_t dtype);
int32_t napa_desc_find(const char *name);          /* 0 if absent; "" never found */
int32_t napa_desc_next(int32_t after);             /* walk: napa_desc_next(0) first, 0 at the end */
void napa_desc_delete(int32_t d);
void napa_desc_empty(int32_t d);
const char *napa_desc_name(int32_t d);
int32_t napa_desc_type(int32_t d);
int32_t napa_desc_date(int32_t d);
int32_t napa_desc_record_count(int32_t d, int32_t recnr); /* recnr 0 = all */
/* loc: 0 first, -1 last, 1 last (or overwrite a record with that number),
 * a record handle = right after it; owner may be a record (= right after it) */
int32_t napa_rec_create(int32_t owner, int32_t recnr, int32_t rtype, int32_t size, int32_t loc);
void napa_rec_delete(int32_t r);
int32_t napa_owner(int32_t h);                       /* description of h */
int32_t napa_rec_get(int32_t d, int32_t recnr, int32_t n); /* n-th (1-based) with recnr, 0 = any */
int32_t napa_rec_first(int32_t d);
int32_t napa_rec_next(int32_t r);                    /* 0 at the end */
int32_t napa_rec_prev(int32_t r);
int32_t napa_rec_type(int32_t r);
int32_t napa_rec_size(int32_t r);
int32_t napa_rec_number(int32_t r);
void napa_rec_set_number(int32_t r, int32_t recnr);
int napa_rec_resize(int32_t r, int32_t size);
int napa_rec_insert(int32_t r, int32_t index, int32_t n); /* n<0 removes */
int napa_rec_set_int(int32_t r, int32_t i, int64_t v);   /* grows the record */
int napa_rec_set_real(int32_t r, int32_t i, double v);
int napa_rec_set_str(int32_t r, int32_t i, const char *s);
int64_t napa_rec_int(int32_t r, int32_t i);
double napa_rec_real(int32_t r, int32_t i);
const char *napa_rec_str(int32_t r, int32_t i);         /* NULL on error */
int32_t DMWrapper_FindStringInRecord(int32_t *r, const char *s); /* dm.c: 1-based index of s, 0 if absent */
int napa_rec_move_after(int32_t r, int32_t after, int32_t owner); /* after 0 = first */

/* ---- curves and point sets (curve.c): a description with INT record 1000 and
 * per branch REAL records 1001, 1002, 1003 (x, y, z); handle h > 0 = branch 1
 * of description h, h < 0 = the branch whose x record is -h ---- */
int32_t napa_curve_points(int32_t h, double **xyz); /* n points, xyz malloc'd (3n) or NULL */
int32_t napa_curve_branch(int32_t h, int32_t k);    /* handle (-x record) of branch k, 0 if none */
int32_t napa_curve_write(int32_t d, const double *xyz, int32_t n); /* appends a branch to d */
int napa_curve_at(const double *xyz, int32_t n, double k, double *p); /* k 1-based, -1 last; 0 out of range */
double napa_curve_length_to(const double *xyz, int32_t n, double k);
double napa_curve_parameter_at(const double *xyz, int32_t n, double len);
double napa_newell(const double *xyz, int32_t n, double *nv, double *cg); /* normal (length 2 x area) and area centroid of a closed polygon; returns the area */
void napa_curve_owner(int32_t c, int32_t surface, int32_t axis, double q); /* c keeps the surface it was taken from (gm.c) */
void napa_curve_box(int32_t h, double *q);          /* xmin,xmax,ymin,ymax,zmin,zmax of every branch */
/* nearest points (gb.c) */
double napa_curve_nearest(const double *xyz, int32_t n, const double *p, double *k, double *q); /* distance of p, its parameter k and point q */
double napa_segments_nearest(const double *a, const double *b, const double *c, const double *d, double *s, double *t); /* squared, at s on a-b and t on c-d */

/* ---- quantities (quantity.c) ---- */
int32_t napa_qnt_nr(const char *sym);  /* record number of a quantity symbol ("Q/x" too), given at first use */
int32_t napa_qnt_known(const char *sym); /* the same, -1 for a symbol not given one */
const char *napa_qnt_sym(int32_t nr);  /* its symbol, "" if none */

/* the stored curve c as the feature name of topology td (tpl.c) */
void napa_tpl_feature(int32_t td, const char *name, int32_t c);

/* the plate record 1668 of the elements of a steel main object's topology (st.c) */
void napa_st_element_plates(int32_t td, int32_t ed, int32_t nelem);
/* area and centre of element element_nr of ed (tpl.c) */
void TPLWrapper_Tpl_area2(int32_t *ed, int32_t *td, int32_t element_nr, double *area, float *ca, double ptol,
                          double dtol, double atol, double rtol, const char *opt);

/* ---- service functions ----
 * Arguments are elements 1..n of three records (types INT, numbers REAL,
 * strings STRING); a type 1 = number, 2 = string, else a handle. The result
 * goes to element n+1 with napa_sf_ret_*; an unregistered name raises
 * (3, 19150, ss). Each area registers its own from a constructor function:
 *   static void sf_exists(napa_sf *a) { ... napa_sf_ret_num(a, 1); }
 *   __attribute__((constructor)) static void reg(void) { napa_sf_register("DB", "EXISTS", sf_exists); }
 */
typedef struct {
    const char *name;
    int32_t ss;
    int32_t n;        /* number of arguments */
    int32_t types, nums, strs;
} napa_sf;
typedef void (*napa_sf_fn)(napa_sf *a);
void napa_sf_register(const char *subsys, const char *name, napa_sf_fn fn); /* "CALC": calculator functions */
int napa_sf_run(const char *subsys, napa_sf *a);   /* 0 (and raises 19150) if not registered */
int64_t napa_sf_type(napa_sf *a, int32_t i);       /* 1 number, 2 string, else a handle; 0 if i > n */
double napa_sf_num(napa_sf *a, int32_t i);
const char *napa_sf_str(napa_sf *a, int32_t i);     /* "" if not a string */
int32_t napa_sf_handle(napa_sf *a, int32_t i);      /* handle in the type slot or given as a number */
void napa_sf_ret_num(napa_sf *a, double v);
void napa_sf_ret_str(napa_sf *a, const char *s);
void napa_sf_ret_obj(napa_sf *a, int32_t h);
void napa_sf_set_num(napa_sf *a, int32_t i, double v);  /* out parameter */
void napa_sf_set_str(napa_sf *a, int32_t i, const char *s);
const char *napa_fem_model(void);   /* the current FEM model's name, "" if none (fem_steel.c) */

#endif
