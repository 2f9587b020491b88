/*
 * Host stand-in for the pocket device's system libraries: the three calls that
 * NorroLin.Win32API imports from coredll.dll (GetSystemTime) and oleaut32.dll
 * (SystemTimeToVariantTime, VariantTimeToSystemTime). Neither library exists on
 * this host, so the build compiles this one file into libcoredll.so and
 * liboleaut32.so, which Mono loads from beside the calling assembly.
 *
 * A variant time is the OLE Automation date: days since 1899-12-30, with the
 * time of day as the fraction.
 */
#include <math.h>
#include <stdint.h>
#include <sys/time.h>
#include <time.h>

typedef struct
{
    uint16_t wYear;
    uint16_t wMonth;
    uint16_t wDayOfWeek;
    uint16_t wDay;
    uint16_t wHour;
    uint16_t wMinute;
    uint16_t wSecond;
    uint16_t wMilliseconds;
} SYSTEMTIME;

#define MS_PER_DAY 86400000.0
/* Days from 1970-01-01 back to the variant epoch 1899-12-30. */
#define VARIANT_EPOCH_OFFSET 25569L

/* Days since 1970-01-01 of a proleptic Gregorian date. */
static long days_from_civil(long y, long m, long d)
{
    long era, yoe, doy, doe;
    y -= m <= 2;
    era = (y >= 0 ? y : y - 399) / 400;
    yoe = y - era * 400;
    doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
    doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
    return era * 146097 + doe - 719468;
}

static void civil_from_days(long z, SYSTEMTIME *st)
{
    long era, doe, yoe, y, doy, mp, d, m;
    st->wDayOfWeek = (uint16_t)(((z % 7) + 11) % 7); /* 1970-01-01 was a Thursday */
    z += 719468;
    era = (z >= 0 ? z : z - 146096) / 146097;
    doe = z - era * 146097;
    yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365;
    y = yoe + era * 400;
    doy = doe - (365 * yoe + yoe / 4 - yoe / 100);
    mp = (5 * doy + 2) / 153;
    d = doy - (153 * mp + 2) / 5 + 1;
    m = mp + (mp < 10 ? 3 : -9);
    st->wYear = (uint16_t)(y + (m <= 2));
    st->wMonth = (uint16_t)m;
    st->wDay = (uint16_t)d;
}

/* Fills st with the current UTC time. */
void GetSystemTime(SYSTEMTIME *st)
{
    struct timeval tv;
    long secs;
    gettimeofday(&tv, NULL);
    secs = (long)(tv.tv_sec % 86400);
    civil_from_days((long)(tv.tv_sec / 86400), st);
    st->wHour = (uint16_t)(secs / 3600);
    st->wMinute = (uint16_t)(secs / 60 % 60);
    st->wSecond = (uint16_t)(secs % 60);
    st->wMilliseconds = (uint16_t)(tv.tv_usec / 1000);
}

/* Returns non-zero on success, 0 for a date or time out of range. */
int SystemTimeToVariantTime(SYSTEMTIME *st, double *pvtime)
{
    long days;
    double frac;
    if (st->wMonth < 1 || st->wMonth > 12 || st->wDay < 1 || st->wDay > 31 || st->wHour > 23
        || st->wMinute > 59 || st->wSecond > 59 || st->wMilliseconds > 999)
        return 0;
    days = days_from_civil(st->wYear, st->wMonth, st->wDay) + VARIANT_EPOCH_OFFSET;
    frac = (((st->wHour * 60.0 + st->wMinute) * 60.0 + st->wSecond) * 1000.0 + st->wMilliseconds) / MS_PER_DAY;
    /* Before the epoch the whole part counts back while the fraction still counts forward. */
    *pvtime = days >= 0 ? days + frac : days - frac;
    return 1;
}

/* Returns non-zero on success, 0 for a value outside the years 100 to 9999. */
int VariantTimeToSystemTime(double vtime, SYSTEMTIME *st)
{
    double whole = trunc(vtime);
    long days = (long)whole;
    long ms = lround(fabs(vtime - whole) * MS_PER_DAY);
    if (vtime < -657434.0 || vtime >= 2958466.0)
        return 0;
    if (ms >= (long)MS_PER_DAY)
    {
        ms -= (long)MS_PER_DAY;
        days += vtime < 0 ? -1 : 1;
    }
    civil_from_days(days - VARIANT_EPOCH_OFFSET, st);
    st->wHour = (uint16_t)(ms / 3600000);
    st->wMinute = (uint16_t)(ms / 60000 % 60);
    st->wSecond = (uint16_t)(ms / 1000 % 60);
    st->wMilliseconds = (uint16_t)(ms % 1000);
    return 1;
}
