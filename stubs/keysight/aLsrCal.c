/*
 * Stand-in for the Keysight (Agilent) laser-calibrator driver aLsrCalx64.dll (LMK++ library for
 * the USB box with a 10887 PCAL board and a compensation board), which cannot be had here.
 * KeysightLmk P/Invokes it; this C library exports the functions KeysightLmk calls, with the
 * same arguments, and simulates one USB box: PCAL board on port A, compensation board on port B.
 *
 * The laser reads the displacement of the retroreflector carriage on the calibration rail. The
 * rail stand-in (stubs/acr) writes the carriage position in millimetres to
 * $TMPDIR/albenex-calibration-rail.pos; the laser reading (doublePosition, in millimetres) is
 * the preset given at the last laser reset plus the carriage travel since then.
 *
 * Built on Linux by AlbeNex.LR.KeysightClient.Core (gcc -shared) as "aLsrCalx64.dll".
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum {
    ALSRCAL_NO_ERROR = 0,
    ALSRCAL_HANDLE_ERROR = 1,
    ALSRCAL_BOARDTYPE_ERROR = 3,
    ALSRCAL_OPENNED = 34,
    ALSRCAL_UNOPENNED = 39,
    ALSRCAL_RANGE_ERROR = 43,
};

enum { COMP_BOARD = 0, PCAL_BOARD = 1 };
enum { PORT_A = 0, PORT_B = 1 };

#define BOX_HANDLE ((intptr_t)0x10887)

/* Same layout as KeysightLmk.Pos. */
typedef struct {
    double doublePosition;
    int64_t longPosition;
    int32_t rawPos;
} Pos;

static int opened;
static int initialised;
static double dead_path;
static uint64_t timeout_us;
static double preset_mm;        /* reading at the last laser reset */
static double carriage_at_reset; /* carriage position at the last laser reset */

static double carriage_mm(void)
{
    const char *tmp = getenv("TMPDIR");
    char path[4096];
    snprintf(path, sizeof path, "%s/albenex-calibration-rail.pos", (tmp && *tmp) ? tmp : "/tmp");
    FILE *f = fopen(path, "r");
    double mm = 0.0;
    if (f) {
        if (fscanf(f, "%lf", &mm) != 1)
            mm = 0.0;
        fclose(f);
    }
    return mm;
}

static uint32_t check_pcal(intptr_t handle, uint16_t slot)
{
    if (handle != BOX_HANDLE)
        return ALSRCAL_HANDLE_ERROR;
    if (slot != PORT_A)
        return ALSRCAL_BOARDTYPE_ERROR;
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalFind(intptr_t *handles, uint16_t *portABoards, uint16_t *portBBoards, uint16_t *maxBoxes)
{
    if (!handles || !portABoards || !portBBoards || !maxBoxes)
        return ALSRCAL_RANGE_ERROR;
    handles[0] = BOX_HANDLE;
    portABoards[0] = PCAL_BOARD;
    portBBoards[0] = COMP_BOARD;
    *maxBoxes = 1;
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalCompSelfCal(intptr_t handle, uint16_t slot)
{
    if (handle != BOX_HANDLE)
        return ALSRCAL_HANDLE_ERROR;
    return slot == PORT_B ? ALSRCAL_NO_ERROR : ALSRCAL_BOARDTYPE_ERROR;
}

uint32_t aLsrCalPcalOpen(intptr_t handle, uint16_t slot)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (opened) return ALSRCAL_OPENNED;
    opened = 1;
    initialised = 0;
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalPcalClose(intptr_t handle, uint16_t slot)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (!opened) return ALSRCAL_UNOPENNED;
    opened = 0;
    initialised = 0;
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalPcalInit(intptr_t handle, uint16_t slot)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (!opened) return ALSRCAL_UNOPENNED;
    initialised = 1;
    preset_mm = 0.0;
    carriage_at_reset = carriage_mm();
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalPcalSetTimeout(intptr_t handle, uint16_t slot, uint64_t interval)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (!opened) return ALSRCAL_UNOPENNED;
    timeout_us = interval;
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalPcalSetDeadpath(intptr_t handle, uint16_t slot, double deadPath)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (!opened) return ALSRCAL_UNOPENNED;
    if (deadPath < 0.0) return ALSRCAL_RANGE_ERROR;
    dead_path = deadPath;
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalPcalSetTriggering(intptr_t handle, uint16_t slot, uint16_t trigModeStart, uint16_t trigModeStop,
                                  Pos posStartTrig, Pos posStopTrig)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    return opened ? ALSRCAL_NO_ERROR : ALSRCAL_UNOPENNED;
}

uint32_t aLsrCalPcalResetEncoder(intptr_t handle, uint16_t slot, Pos preset)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    return opened ? ALSRCAL_NO_ERROR : ALSRCAL_UNOPENNED;
}

/* The laser now reads preset at the carriage's present position. */
uint32_t aLsrCalPcalResetLaser(intptr_t handle, uint16_t slot, Pos preset)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (!opened) return ALSRCAL_UNOPENNED;
    preset_mm = preset.doublePosition;
    carriage_at_reset = carriage_mm();
    return ALSRCAL_NO_ERROR;
}

uint32_t aLsrCalPcalGetCurState(intptr_t handle, uint16_t slot, Pos *positionLaser, Pos positionLaserXRes,
                                Pos positionEncoder, float *beamStrength, uint32_t *pullSamples, uint16_t *trigStat)
{
    uint32_t r = check_pcal(handle, slot);
    if (r) return r;
    if (!opened || !initialised) return ALSRCAL_UNOPENNED;
    double mm = preset_mm + (carriage_mm() - carriage_at_reset);
    positionLaser->doublePosition = mm;
    positionLaser->longPosition = (int64_t)(mm * 1e6);   /* nanometres */
    positionLaser->rawPos = (int32_t)(mm * 1e3);
    *beamStrength = 1.0f;
    *pullSamples = 1;
    *trigStat = 0;
    return ALSRCAL_NO_ERROR;
}
