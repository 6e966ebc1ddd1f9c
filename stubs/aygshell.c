/*
 * Stand-in for aygshell's sound calls (SndOpen, SndPlayAsync, SndStop, SndClose), which
 * Cocos2d.SoundManager uses for the menu music. This machine has no sound device: a sound is
 * opened from its file and marked as playing, and nothing is heard.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0u
#define E_FAIL 0x80004005u
#define E_INVALIDARG 0x80070057u

typedef struct Sound {
    FILE *file;
    int playing;
    struct Sound *next;
} Sound;

static Sound *opened;

/* The path uses Windows separators. */
uint32_t SndOpen(const char *soundFile, Sound **handle)
{
    if (soundFile == NULL || handle == NULL)
        return E_INVALIDARG;

    char *path = strdup(soundFile);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    FILE *file = fopen(path, "rb");
    free(path);
    if (file == NULL)
        return E_FAIL;

    Sound *sound = calloc(1, sizeof(Sound));
    sound->file = file;
    sound->next = opened;
    opened = sound;
    *handle = sound;
    return S_OK;
}

uint32_t SndPlayAsync(Sound *sound, uint32_t flags)
{
    (void)flags;
    if (sound == NULL)
        return E_INVALIDARG;
    sound->playing = 1;
    return S_OK;
}

/* A null handle stops every sound the process has opened. */
uint32_t SndStop(int soundScope, Sound *sound)
{
    (void)soundScope;
    for (Sound *s = opened; s != NULL; s = s->next)
        if (sound == NULL || s == sound)
            s->playing = 0;
    return S_OK;
}

uint32_t SndClose(Sound *sound)
{
    for (Sound **link = &opened; *link != NULL; link = &(*link)->next) {
        if (*link == sound) {
            *link = sound->next;
            fclose(sound->file);
            free(sound);
            return S_OK;
        }
    }
    return E_INVALIDARG;
}
