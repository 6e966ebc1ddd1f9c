/*
 * Stand-in for ole32's CoCreateInstance and the Windows CE imaging factory that Texture2D
 * creates through it (Mono turns Activator.CreateInstance of a COM class into this call).
 * The factory, image and bitmap objects are laid out as imaging.h's IImagingFactory, IImage
 * and IBitmapImage; decoding and scaling are handed to Debian's libstb.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stb/stb_image.h>
#include <stb/stb_image_resize.h>

typedef int32_t HRESULT;
#define S_OK ((HRESULT)0)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_FAIL ((HRESULT)0x80004005)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

static const GUID IID_IUnknown =
    { 0x00000000, 0x0000, 0x0000, { 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 } };
#define IMAGING_GUID(n) { n, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } }
static const GUID IID_IImagingFactory = IMAGING_GUID(0x327ABDA7);
static const GUID CLSID_ImagingFactory = IMAGING_GUID(0x327ABDA8);
static const GUID IID_IImage = IMAGING_GUID(0x327ABDA9);
static const GUID IID_IBitmapImage = IMAGING_GUID(0x327ABDAA);

#define PixelFormatUndefined 0
#define PixelFormat16bppRGB565 0x00021005
#define PixelFormat32bppARGB 0x0026200A
#define ImageLockModeWrite 2

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t cx, cy; } SIZE;

typedef struct {
    uint32_t Width, Height;
    int32_t Stride;
    int32_t PixelFormat;
    void *Scan0;
    uintptr_t Reserved;
} BitmapData;

typedef struct {
    GUID RawDataFormat;
    int32_t PixelFormat;
    uint32_t Width, Height, TileWidth, TileHeight;
    double Xdpi, Ydpi;
    uint32_t Flags;
} ImageInfo;

/* Every object starts with its vtable; images and bitmaps keep RGBA pixels, top row first. */
typedef struct Object {
    void **vtbl;
    const GUID *iid;
    int refs;
    int width, height;
    uint8_t *pixels;
    BitmapData lock;
    uint32_t lockFlags;
    RECT lockRect;
} Object;

static int SameGuid(const GUID *a, const GUID *b)
{
    return memcmp(a, b, sizeof(GUID)) == 0;
}

static HRESULT QueryInterface(Object *self, const GUID *iid, void **out)
{
    if (out == NULL)
        return E_POINTER;
    if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, self->iid)) {
        *out = NULL;
        return E_NOINTERFACE;
    }
    __atomic_add_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
    *out = self;
    return S_OK;
}

static uint32_t AddRef(Object *self)
{
    return __atomic_add_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
}

static uint32_t Release(Object *self)
{
    int refs = __atomic_sub_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
    if (refs == 0) {
        free(self->lock.Scan0);
        free(self->pixels);
        free(self);
    }
    return refs < 0 ? 0 : (uint32_t)refs;
}

static HRESULT NotImplemented(void)
{
    return E_NOTIMPL;
}

static void *imageVtbl[9];
static void *bitmapVtbl[9];
static void *factoryVtbl[16];

static Object *NewObject(void **vtbl, const GUID *iid, int width, int height, uint8_t *pixels)
{
    Object *o = calloc(1, sizeof(Object));
    if (o == NULL)
        return NULL;
    o->vtbl = vtbl;
    o->iid = iid;
    o->refs = 1;
    o->width = width;
    o->height = height;
    o->pixels = pixels;
    return o;
}

/* IImage */

static HRESULT Image_GetImageInfo(Object *self, ImageInfo *info)
{
    if (info == NULL)
        return E_POINTER;
    memset(info, 0, sizeof(*info));
    info->PixelFormat = PixelFormat32bppARGB;
    info->Width = (uint32_t)self->width;
    info->Height = (uint32_t)self->height;
    info->TileWidth = (uint32_t)self->width;
    info->TileHeight = 1;
    info->Xdpi = info->Ydpi = 96;
    return S_OK;
}

/* IBitmapImage */

static HRESULT Bitmap_GetSize(Object *self, SIZE *size)
{
    if (size == NULL)
        return E_POINTER;
    size->cx = self->width;
    size->cy = self->height;
    return S_OK;
}

static HRESULT Bitmap_GetPixelFormatID(Object *self, int32_t *format)
{
    (void)self;
    if (format == NULL)
        return E_POINTER;
    *format = PixelFormat32bppARGB;
    return S_OK;
}

/* 32bppARGB lies in memory as B, G, R, A; 16bppRGB565 as little-endian 5-6-5 words. Rows are
   padded to four bytes. */
static HRESULT Bitmap_LockBits(Object *self, const RECT *rect, uint32_t flags, int32_t format,
                               BitmapData *data)
{
    RECT r = { 0, 0, self->width, self->height };
    if (data == NULL)
        return E_POINTER;
    if (self->lock.Scan0 != NULL)
        return E_FAIL;
    if (rect != NULL)
        r = *rect;
    if (r.left < 0 || r.top < 0 || r.right > self->width || r.bottom > self->height
        || r.left >= r.right || r.top >= r.bottom)
        return E_INVALIDARG;
    if (format == PixelFormatUndefined)
        format = PixelFormat32bppARGB;
    if (format != PixelFormat32bppARGB && format != PixelFormat16bppRGB565)
        return E_NOTIMPL;

    int width = r.right - r.left, height = r.bottom - r.top;
    int bytes = format == PixelFormat32bppARGB ? 4 : 2;
    int stride = (width * bytes + 3) & ~3;
    uint8_t *scan0 = calloc((size_t)stride * height, 1);
    if (scan0 == NULL)
        return E_OUTOFMEMORY;

    for (int y = 0; y < height; y++) {
        const uint8_t *src = self->pixels + ((size_t)(r.top + y) * self->width + r.left) * 4;
        uint8_t *dst = scan0 + (size_t)y * stride;
        for (int x = 0; x < width; x++, src += 4) {
            if (bytes == 4) {
                dst[x * 4 + 0] = src[2];
                dst[x * 4 + 1] = src[1];
                dst[x * 4 + 2] = src[0];
                dst[x * 4 + 3] = src[3];
            } else {
                uint16_t w = (uint16_t)(((src[0] >> 3) << 11) | ((src[1] >> 2) << 5) | (src[2] >> 3));
                dst[x * 2] = (uint8_t)w;
                dst[x * 2 + 1] = (uint8_t)(w >> 8);
            }
        }
    }

    self->lock.Width = (uint32_t)width;
    self->lock.Height = (uint32_t)height;
    self->lock.Stride = stride;
    self->lock.PixelFormat = format;
    self->lock.Scan0 = scan0;
    self->lock.Reserved = 0;
    self->lockFlags = flags;
    self->lockRect = r;
    *data = self->lock;
    return S_OK;
}

/* A lock taken for writing puts the locked pixels back into the bitmap. */
static HRESULT Bitmap_UnlockBits(Object *self, const BitmapData *data)
{
    if (data == NULL || self->lock.Scan0 == NULL || data->Scan0 != self->lock.Scan0)
        return E_INVALIDARG;

    if (self->lockFlags & ImageLockModeWrite) {
        for (uint32_t y = 0; y < self->lock.Height; y++) {
            const uint8_t *src = (const uint8_t *)self->lock.Scan0 + (size_t)y * self->lock.Stride;
            uint8_t *dst = self->pixels
                + ((size_t)(self->lockRect.top + y) * self->width + self->lockRect.left) * 4;
            for (uint32_t x = 0; x < self->lock.Width; x++, dst += 4) {
                if (self->lock.PixelFormat == PixelFormat32bppARGB) {
                    dst[0] = src[x * 4 + 2];
                    dst[1] = src[x * 4 + 1];
                    dst[2] = src[x * 4 + 0];
                    dst[3] = src[x * 4 + 3];
                } else {
                    uint16_t w = (uint16_t)(src[x * 2] | (src[x * 2 + 1] << 8));
                    dst[0] = (uint8_t)(((w >> 11) & 0x1f) << 3);
                    dst[1] = (uint8_t)(((w >> 5) & 0x3f) << 2);
                    dst[2] = (uint8_t)((w & 0x1f) << 3);
                    dst[3] = 255;
                }
            }
        }
    }

    free(self->lock.Scan0);
    memset(&self->lock, 0, sizeof(self->lock));
    return S_OK;
}

/* IImagingFactory */

/* Decodes PNG or JPEG at once, so the buffer is not kept whatever the disposal flag says. */
static HRESULT Factory_CreateImageFromBuffer(Object *self, const void *buffer, uint32_t size,
                                             int disposalFlag, Object **image)
{
    int width, height, channels;
    (void)self;
    (void)disposalFlag;
    if (buffer == NULL || image == NULL)
        return E_POINTER;

    uint8_t *pixels = stbi_load_from_memory(buffer, (int)size, &width, &height, &channels, 4);
    if (pixels == NULL)
        return E_FAIL;
    *image = NewObject(imageVtbl, &IID_IImage, width, height, pixels);
    if (*image == NULL) {
        stbi_image_free(pixels);
        return E_OUTOFMEMORY;
    }
    return S_OK;
}

/* Scales the image to the requested size; a zero size keeps the image's own. */
static HRESULT Factory_CreateBitmapFromImage(Object *self, Object *image, uint32_t width,
                                             uint32_t height, int32_t format, int hints,
                                             Object **bitmap)
{
    (void)self;
    (void)hints;
    if (image == NULL || bitmap == NULL)
        return E_POINTER;
    if (format != PixelFormatUndefined && format != PixelFormat32bppARGB
        && format != PixelFormat16bppRGB565)
        return E_NOTIMPL;
    if (width == 0)
        width = (uint32_t)image->width;
    if (height == 0)
        height = (uint32_t)image->height;

    uint8_t *pixels = malloc((size_t)width * height * 4);
    if (pixels == NULL)
        return E_OUTOFMEMORY;
    if (!stbir_resize_uint8(image->pixels, image->width, image->height, 0,
                            pixels, (int)width, (int)height, 0, 4)) {
        free(pixels);
        return E_FAIL;
    }
    *bitmap = NewObject(bitmapVtbl, &IID_IBitmapImage, (int)width, (int)height, pixels);
    if (*bitmap == NULL) {
        free(pixels);
        return E_OUTOFMEMORY;
    }
    return S_OK;
}

static void Init(void)
{
    void *unknown[3] = { (void *)QueryInterface, (void *)AddRef, (void *)Release };

    for (int i = 0; i < 16; i++)
        factoryVtbl[i] = (void *)NotImplemented;
    for (int i = 0; i < 9; i++)
        imageVtbl[i] = bitmapVtbl[i] = (void *)NotImplemented;
    memcpy(factoryVtbl, unknown, sizeof(unknown));
    memcpy(imageVtbl, unknown, sizeof(unknown));
    memcpy(bitmapVtbl, unknown, sizeof(unknown));

    /* Slots after IUnknown's three, in imaging.h's order. */
    factoryVtbl[3 + 6] = (void *)Factory_CreateImageFromBuffer;
    factoryVtbl[3 + 8] = (void *)Factory_CreateBitmapFromImage;
    imageVtbl[3 + 1] = (void *)Image_GetImageInfo;
    bitmapVtbl[3 + 0] = (void *)Bitmap_GetSize;
    bitmapVtbl[3 + 1] = (void *)Bitmap_GetPixelFormatID;
    bitmapVtbl[3 + 2] = (void *)Bitmap_LockBits;
    bitmapVtbl[3 + 3] = (void *)Bitmap_UnlockBits;
}

/* Only the imaging factory's class is registered. */
HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid,
                         void **out)
{
    (void)context;
    if (out == NULL)
        return E_POINTER;
    *out = NULL;
    if (clsid == NULL || !SameGuid(clsid, &CLSID_ImagingFactory) || outer != NULL)
        return REGDB_E_CLASSNOTREG;
    if (factoryVtbl[0] == NULL)
        Init();

    Object *factory = NewObject(factoryVtbl, &IID_IImagingFactory, 0, 0, NULL);
    if (factory == NULL)
        return E_OUTOFMEMORY;
    HRESULT hr = QueryInterface(factory, iid, out);
    Release(factory);
    return hr;
}
