/*
 * Stand-in for the Windows sound API (winmm.dll), for running the game off Windows.
 * Mono resolves DllImport("winmm.dll") to libwinmm.so beside Game.exe; src/Game.csproj builds
 * this file into it. It exports PlaySound alone, with only what Game.cs uses: a WAVE file in
 * memory (SND_MEMORY), played asynchronously (SND_ASYNC), and SND_NOSTOP. No sound device is
 * opened: a sound counts as playing for its length, and each one played prints a line to stderr.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

#define SND_MEMORY 0x0004
#define SND_NOSTOP 0x0010

static double playing_until;

static double now_seconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static uint32_t read_u32(const unsigned char *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24);
}

/* The sound's length in seconds from the fmt chunk's byte rate and the data chunk's size, or -1
   when the buffer is not a RIFF/WAVE file. */
static double wave_seconds(const unsigned char *wav)
{
    uint32_t end, pos, size, byte_rate = 0;

    if (memcmp(wav, "RIFF", 4) != 0 || memcmp(wav + 8, "WAVE", 4) != 0)
        return -1;
    end = 8 + read_u32(wav + 4);
    for (pos = 12; pos + 8 <= end; pos += 8 + size + (size & 1)) {
        size = read_u32(wav + pos + 4);
        if (memcmp(wav + pos, "fmt ", 4) == 0 && size >= 16)
            byte_rate = read_u32(wav + pos + 16);
        else if (memcmp(wav + pos, "data", 4) == 0 && byte_rate > 0)
            return (double)size / byte_rate;
    }
    return -1;
}

int PlaySound(const void *pszSound, void *hmod, int fdwSound)
{
    double seconds, now = now_seconds();

    (void)hmod;
    if (!(fdwSound & SND_MEMORY) || pszSound == NULL)
        return 0;
    seconds = wave_seconds(pszSound);
    if (seconds < 0)
        return 0;
    if ((fdwSound & SND_NOSTOP) && now < playing_until)
        return 0;
    playing_until = now + seconds;
    fprintf(stderr, "PlaySound: %.0f ms\n", seconds * 1000);
    return 1;
}
