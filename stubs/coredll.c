/*
 * Stand-in for coredll, the Windows CE system library, with the calls FlightCommander makes:
 * GetDC gives the X display that EGL opens its window surfaces on, and SelectObject,
 * GetCharWidth32, GetTextMetrics and DeleteObject measure a font for OpenGLFont and let it go.
 * On Mono, Graphics.GetHdc hands out libgdiplus's graphics and Font.ToHfont its font, so the
 * measuring is done by libgdiplus through the few functions declared below.
 */
#include <math.h>
#include <stdint.h>
#include <X11/Xlib.h>

typedef int GpStatus;
typedef struct { float X, Y, Width, Height; } RectF;

GpStatus GdipMeasureString(void *graphics, const uint16_t *string, int length, void *font,
                           const RectF *layoutRect, void *format, RectF *boundingBox,
                           int *codepointsFitted, int *linesFilled);
GpStatus GdipStringFormatGetGenericTypographic(void **format);
GpStatus GdipCloneStringFormat(void *format, void **clone);
GpStatus GdipSetStringFormatFlags(void *format, int flags);
GpStatus GdipDeleteStringFormat(void *format);
GpStatus GdipGetFamily(void *font, void **family);
GpStatus GdipGetFontStyle(void *font, int *style);
GpStatus GdipGetFontHeight(void *font, void *graphics, float *height);
GpStatus GdipGetEmHeight(void *family, int style, uint16_t *emHeight);
GpStatus GdipGetCellAscent(void *family, int style, uint16_t *ascent);
GpStatus GdipGetCellDescent(void *family, int style, uint16_t *descent);
GpStatus GdipGetLineSpacing(void *family, int style, uint16_t *lineSpacing);
GpStatus GdipDeleteFontFamily(void *family);

#define StringFormatFlagsMeasureTrailingSpaces 0x800

/* Win32's TEXTMETRICW. */
typedef struct {
    int32_t tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading;
    int32_t tmAveCharWidth, tmMaxCharWidth, tmWeight, tmOverhang;
    int32_t tmDigitizedAspectX, tmDigitizedAspectY;
    uint16_t tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar;
    uint8_t tmItalic, tmUnderlined, tmStruckOut, tmPitchAndFamily, tmCharSet;
} TEXTMETRICW;

static Display *display;
static void *selectedDc;
static void *selectedFont;

/* Every window shares the one display connection, opened on the first call. */
void *GetDC(void *hwnd)
{
    (void)hwnd;
    if (display == NULL)
        display = XOpenDisplay(NULL);
    return display;
}

/* Selects a font into a device context; returns the font selected there before, if any. */
void *SelectObject(void *hdc, void *obj)
{
    void *previous = hdc == selectedDc ? selectedFont : NULL;
    selectedDc = hdc;
    selectedFont = obj;
    return previous;
}

/* Frees a font handle that is no longer selected. On Mono, Font.ToHfont hands out the Font's own
 * libgdiplus font, which the Font frees itself, so there is nothing more to free here. */
int DeleteObject(void *obj)
{
    return obj != NULL && obj != selectedFont;
}

/* Advance width in pixels of each code from first to last, in the font selected into hdc. */
int GetCharWidth32(void *hdc, int first, int last, int *buffer)
{
    void *typographic, *format;
    RectF layout = { 0, 0, 10000, 10000 };
    int ok = 1;

    if (hdc != selectedDc || selectedFont == NULL || first > last)
        return 0;
    if (GdipStringFormatGetGenericTypographic(&typographic) != 0
        || GdipCloneStringFormat(typographic, &format) != 0)
        return 0;
    GdipSetStringFormatFlags(format, StringFormatFlagsMeasureTrailingSpaces);

    for (int c = first; c <= last && ok; c++) {
        uint16_t ch = (uint16_t)c;
        RectF box = { 0, 0, 0, 0 };
        ok = GdipMeasureString(hdc, &ch, 1, selectedFont, &layout, format, &box, NULL, NULL) == 0;
        buffer[c - first] = (int)ceilf(box.Width);
    }

    GdipDeleteStringFormat(format);
    return ok;
}

/* Heights of the selected font in pixels, from its family's design metrics. */
int GetTextMetrics(void *hdc, TEXTMETRICW *tm)
{
    void *family;
    int style;
    float height;
    uint16_t em, ascent, descent, spacing;

    if (hdc != selectedDc || selectedFont == NULL)
        return 0;
    if (GdipGetFamily(selectedFont, &family) != 0)
        return 0;
    int ok = GdipGetFontStyle(selectedFont, &style) == 0
        && GdipGetFontHeight(selectedFont, hdc, &height) == 0
        && GdipGetEmHeight(family, style, &em) == 0
        && GdipGetCellAscent(family, style, &ascent) == 0
        && GdipGetCellDescent(family, style, &descent) == 0
        && GdipGetLineSpacing(family, style, &spacing) == 0
        && spacing > 0;
    GdipDeleteFontFamily(family);
    if (!ok)
        return 0;

    /* The font's height is its line spacing, so this turns design units into pixels. */
    float scale = height / spacing;
    tm->tmAscent = (int32_t)lroundf(ascent * scale);
    tm->tmDescent = (int32_t)lroundf(descent * scale);
    tm->tmHeight = tm->tmAscent + tm->tmDescent;
    tm->tmInternalLeading = (int32_t)lroundf((ascent + descent - em) * scale);
    tm->tmExternalLeading = (int32_t)lroundf((spacing - ascent - descent) * scale);
    return 1;
}
