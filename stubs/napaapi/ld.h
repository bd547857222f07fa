/*
 * ld.h - the loading conditions of the plain stand-in (ld.c), also read by the
 * grain (gs.c) and criteria (cr.c) groups.
 */
#ifndef LD_H
#define LD_H

#include <stdint.h>

int32_t napa_ld_find(const char *prefix, const char *name); /* description prefix+name, case ignored; 0 if absent */
int32_t napa_ld_current(void);                               /* current loading condition, 0 = none */
double napa_ld_qnt(int32_t lc, const char *sym, double fallback); /* stored quantity, else fallback */

#endif
