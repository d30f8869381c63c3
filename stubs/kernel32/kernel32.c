/*
 * Stand-in for the Windows kernel32.dll timer calls (QueryPerformanceFrequency,
 * QueryPerformanceCounter, GetTickCount) that MathLib's PerfTimer and the Common log manager make,
 * which Mono on Linux lacks. Built as libKernel32.so / libkernel32.so (see build.sh); Mono finds
 * them for DllImport("Kernel32.dll") in the program's folder. The counter is the monotonic clock
 * in nanoseconds, so the frequency is 1e9 counts per second.
 */
#include <stdint.h>
#include <time.h>

static int64_t now_ns(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
}

int QueryPerformanceFrequency(int64_t *freq)
{
    if (!freq)
        return 0;
    *freq = 1000000000LL;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    if (!count)
        return 0;
    *count = now_ns();
    return 1;
}

uint32_t GetTickCount(void)
{
    return (uint32_t)(now_ns() / 1000000LL);
}
