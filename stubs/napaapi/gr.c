/*
 * gr.c - GRUWrapper and GRWrapper groups of the plain stand-in of the native
 * host (see napaapi.c): a drawing is a stored description of that name; the
 * stand-in draws nothing, so converting a drawing raises "not implemented".
 */
#include "napaapi.h"

#define GR 17

NAPA_EXPORT int32_t GRUWrapper_LoadDrawing(const char *name, const char *where)
{
    (void)where;
    return napa_desc_find(name);
}

NAPA_EXPORT void GRWrapper_DrawingToFile(int32_t drawing, const char *format, const char *outName, double lup, double lvp,
                                         const char *outType)
{
    (void)drawing; (void)format; (void)outName; (void)lup; (void)lvp; (void)outType;
    napa_raise(3, NAPA_E_NOT_IMPLEMENTED, GR, "the stand-in host does not draw");
}
