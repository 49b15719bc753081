/*
 * Stand-in for the kernel32, user32 and gdi32 entry points that Testing.Helpers calls, for Mono on
 * Linux (Testing.Helpers.dll.config maps the three DLLs here). SetSystemTime does not move this
 * machine's clock: it writes the UTC time it is given to $STUBS_STATE/clock. The window calls read
 * an X11 window's pixels into a libgdiplus bitmap, which Mono's Image.FromHbitmap accepts as an
 * HBITMAP. Only SRCCOPY is done by BitBlt.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef struct
{
    uint16_t year, month, day_of_week, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

typedef struct
{
    int32_t left, top, right, bottom;
} RECT;

/* A window DC keeps its window; a memory DC keeps the bitmap selected into it. */
typedef struct
{
    Window window;
    void *bitmap;
} DC;

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipBitmapSetPixel(void *bitmap, int x, int y, uint32_t argb);
int GdipDisposeImage(void *image);

#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

static Display *display;
static int x_failed;

static int on_x_error(Display *failing, XErrorEvent *error)
{
    x_failed = 1;
    return 0;
}

static Display *get_display(void)
{
    if (display == NULL && (display = XOpenDisplay(NULL)) != NULL)
    {
        XSetErrorHandler(on_x_error);
    }
    return display;
}

uint32_t SetSystemTime(const SYSTEMTIME *time)
{
    static const int days[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int leap = (time->year % 4 == 0 && time->year % 100 != 0) || time->year % 400 == 0;
    const char *state = getenv("STUBS_STATE");
    char path[4096];
    FILE *file;

    if (time->year < 1601 || time->year > 30827 || time->month < 1 || time->month > 12
        || time->day < 1 || time->day > days[time->month - 1] + (time->month == 2 && leap)
        || time->hour > 23 || time->minute > 59 || time->second > 59 || time->milliseconds > 999
        || state == NULL)
    {
        return 0;
    }

    snprintf(path, sizeof path, "%s/clock", state);
    if ((file = fopen(path, "w")) == NULL)
    {
        return 0;
    }
    fprintf(file, "%04d-%02d-%02dT%02d:%02d:%02d.%03dZ\n", time->year, time->month, time->day,
        time->hour, time->minute, time->second, time->milliseconds);
    return fclose(file) == 0;
}

void *GetWindowDC(Window window)
{
    DC *dc;
    if (get_display() == NULL || (dc = calloc(1, sizeof(DC))) == NULL)
    {
        return NULL;
    }
    dc->window = window;
    return dc;
}

intptr_t ReleaseDC(Window window, DC *dc)
{
    free(dc);
    return 1;
}

intptr_t GetWindowRect(Window window, RECT *rect)
{
    XWindowAttributes attributes;
    Window child;
    int x, y;

    if (get_display() == NULL)
    {
        return 0;
    }
    x_failed = 0;
    if (!XGetWindowAttributes(display, window, &attributes)
        || !XTranslateCoordinates(display, window, attributes.root, 0, 0, &x, &y, &child) || x_failed)
    {
        return 0;
    }
    rect->left = x;
    rect->top = y;
    rect->right = x + attributes.width;
    rect->bottom = y + attributes.height;
    return 1;
}

void *CreateCompatibleDC(DC *dc)
{
    return calloc(1, sizeof(DC));
}

void *CreateCompatibleBitmap(DC *dc, int32_t width, int32_t height)
{
    void *bitmap = NULL;
    return GdipCreateBitmapFromScan0(width, height, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap) == 0 ? bitmap : NULL;
}

void *SelectObject(DC *dc, void *bitmap)
{
    void *previous = dc->bitmap;
    dc->bitmap = bitmap;
    return previous;
}

/* Scales the bits of one colour mask of the visual to 0..255. */
static uint32_t channel(unsigned long pixel, unsigned long mask)
{
    int shift = 0;
    if (mask == 0)
    {
        return 0;
    }
    while (!((mask >> shift) & 1))
    {
        shift++;
    }
    return (uint32_t)(((pixel & mask) >> shift) * 255 / (mask >> shift));
}

/* Copies the part of the source window that lies inside it; the rest of the bitmap is left as is. */
int32_t BitBlt(DC *destination, int32_t x, int32_t y, int32_t width, int32_t height,
    DC *source, int32_t source_x, int32_t source_y, int32_t operation)
{
    XWindowAttributes attributes;
    XImage *image;
    int left = source_x < 0 ? 0 : source_x;
    int top = source_y < 0 ? 0 : source_y;
    int right, bottom, i, j;

    x_failed = 0;
    if (destination->bitmap == NULL || get_display() == NULL
        || !XGetWindowAttributes(display, source->window, &attributes) || x_failed)
    {
        return 0;
    }
    right = source_x + width < attributes.width ? source_x + width : attributes.width;
    bottom = source_y + height < attributes.height ? source_y + height : attributes.height;
    if (right <= left || bottom <= top)
    {
        return 1;
    }

    image = XGetImage(display, source->window, left, top, right - left, bottom - top, AllPlanes, ZPixmap);
    if (image == NULL)
    {
        return 0;
    }
    for (j = 0; j < bottom - top; j++)
    {
        for (i = 0; i < right - left; i++)
        {
            unsigned long pixel = XGetPixel(image, i, j);
            uint32_t argb = 0xFF000000u | channel(pixel, image->red_mask) << 16
                | channel(pixel, image->green_mask) << 8 | channel(pixel, image->blue_mask);
            GdipBitmapSetPixel(destination->bitmap, x + left - source_x + i, y + top - source_y + j, argb);
        }
    }
    XDestroyImage(image);
    return 1;
}

int32_t DeleteDC(DC *dc)
{
    free(dc);
    return 1;
}

int32_t DeleteObject(void *bitmap)
{
    return GdipDisposeImage(bitmap) == 0;
}
