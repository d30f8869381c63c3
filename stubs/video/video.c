/*
 * Stand-in for the native video.dll (the LR camera's video capture and overlay library) that the
 * UI's VideoAccess (AlbeNex.LR.UI6, AlbeNex.LR.UI5) and AlbeNex.LR.Common's PerformanceLogging P/Invoke. Built as libvideo.so
 * (see build.sh); Mono finds it for DllImport("video.dll") in the program's folder.
 *
 * No camera can be captured here, so the stream is blank: it keeps the state the UI sets (device,
 * resolution, flip, rotation and offset, crosshair colour, overlay texts, camera zoom/focus) and
 * hands out frames of the capture resolution: black, with the crosshair drawn in its colour at the
 * centre (turned by rotation + offset when a rotated frame is asked for, mirrored when the video is
 * flipped). A frame is returned as Mono's HBITMAP, a libgdiplus GpBitmap (Image.FromHbitmap clones
 * it); the library owns the last frame and frees it on the next one or on CloseVideo.
 * - GetVideoDeviceNames: the Video4Linux capture devices (/sys/class/video4linux/<dev>/name), as a
 *   CoTaskMem (malloc) array of malloc'd strings the caller frees.
 * - ImagePtsToAzElDelta / AzElDeltaToImagePts / FindCrosshairCenter: they need the camera's
 *   calibrated pointing model, which only the real library has: they compute nothing and return 0
 *   (the callers then do not jog); the crosshair stays at the image centre.
 * - ShowVideoConfigDlg / ShowPinConfigDlg: the capture driver's own property pages; there is no
 *   driver here, so no page opens.
 * - GetVideoRenderingFrameRate: frames handed out per second since the stream started.
 */
#include <dirent.h>
#include <dlfcn.h>
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define PixelFormat32bppRGB 0x00022009

typedef int (*CreateFromScan0Fn)(int, int, int, int, unsigned char *, void **);
typedef int (*DisposeImageFn)(void *);

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static int s_running;
static int s_flip;
static int s_inverted;
static int s_width = 640, s_height = 480;
static double s_rotation, s_rotationOffset;
static double s_zoom = -1, s_focus = -1;
static float s_cross[3] = { 1.0f, 0.0f, 0.0f };
static char s_device[128];
static char s_mcmText[128];
static int s_invertedLabel;
static int s_cpmEnabled;
static long s_frames;
static struct timespec s_started;
static void *s_frame;
static unsigned char *s_pixels;

static CreateFromScan0Fn s_createFromScan0;
static DisposeImageFn s_disposeImage;

static int load_gdiplus(void)
{
    void *lib;
    if (s_createFromScan0 != NULL)
        return 1;
    lib = dlopen("libgdiplus.so.0", RTLD_NOW);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so", RTLD_NOW);
    if (lib == NULL)
        return 0;
    s_disposeImage = (DisposeImageFn)dlsym(lib, "GdipDisposeImage");
    s_createFromScan0 = (CreateFromScan0Fn)dlsym(lib, "GdipCreateBitmapFromScan0");
    return s_createFromScan0 != NULL && s_disposeImage != NULL;
}

static void free_frame(void)
{
    if (s_frame != NULL)
        s_disposeImage(s_frame);
    free(s_pixels);
    s_frame = NULL;
    s_pixels = NULL;
}

static void copy_text(char *dst, const char *src)
{
    snprintf(dst, 128, "%s", src != NULL ? src : "");
}

static void put_pixel(uint32_t *px, int x, int y, uint32_t color)
{
    if (s_flip)
        x = s_width - 1 - x;
    if (x >= 0 && x < s_width && y >= 0 && y < s_height)
        px[y * s_width + x] = color;
}

/* The crosshair: two lines through the centre, a quarter of the shorter side long each way. */
static void draw_crosshair(uint32_t *px, double degrees)
{
    uint32_t color = 0xFF000000u | ((uint32_t)(s_cross[0] * 255.0f + 0.5f) << 16) |
                     ((uint32_t)(s_cross[1] * 255.0f + 0.5f) << 8) | (uint32_t)(s_cross[2] * 255.0f + 0.5f);
    double a = degrees * M_PI / 180.0, c = cos(a), s = sin(a);
    int half = (s_width < s_height ? s_width : s_height) / 4, t;
    double cx = s_width / 2.0, cy = s_height / 2.0;
    for (t = -half; t <= half; t++)
    {
        put_pixel(px, (int)lround(cx + t * c), (int)lround(cy + t * s), color);
        put_pixel(px, (int)lround(cx - t * s), (int)lround(cy + t * c), color);
    }
}

static void *make_frame(int rotated, int overlay)
{
    void *bmp = NULL;
    size_t n = (size_t)s_width * (size_t)s_height;
    if (!s_running || !load_gdiplus())
        return NULL;
    free_frame();
    s_pixels = calloc(n, 4);
    if (s_pixels == NULL)
        return NULL;
    for (size_t i = 0; i < n; i++)
        ((uint32_t *)s_pixels)[i] = 0xFF000000u;
    if (overlay)
        draw_crosshair((uint32_t *)s_pixels, rotated ? s_rotation + s_rotationOffset : 0.0);
    if (s_createFromScan0(s_width, s_height, s_width * 4, PixelFormat32bppRGB, s_pixels, &bmp) != 0)
        return NULL;
    s_frame = bmp;
    s_frames++;
    return bmp;
}

int StartVideo(intptr_t hwnd, int flipHorizontal, int invertedScanner, const char *deviceName)
{
    (void)hwnd;
    pthread_mutex_lock(&s_lock);
    s_flip = flipHorizontal;
    s_inverted = invertedScanner;
    copy_text(s_device, deviceName);
    s_running = 1;
    s_frames = 0;
    clock_gettime(CLOCK_MONOTONIC, &s_started);
    pthread_mutex_unlock(&s_lock);
    return 1;
}

void CloseVideo(void)
{
    pthread_mutex_lock(&s_lock);
    s_running = 0;
    free_frame();
    pthread_mutex_unlock(&s_lock);
}

int RestartVideo(const char *deviceName, int setWindowSize)
{
    int ok;
    (void)setWindowSize;
    pthread_mutex_lock(&s_lock);
    ok = s_running;
    if (ok)
        copy_text(s_device, deviceName);
    pthread_mutex_unlock(&s_lock);
    return ok;
}

void SetRotation(double rotation) { s_rotation = rotation; }
void SetRotationOffset(double offset) { s_rotationOffset = offset; }
void SetCameraState(double zoom, double focus) { s_zoom = zoom; s_focus = focus; }

void SetCrosshairColor(float r, float g, float b)
{
    s_cross[0] = r; s_cross[1] = g; s_cross[2] = b;
}

int SetTextOverlayMCM(const char *name)
{
    copy_text(s_mcmText, name);
    return 1;
}

void SetVideoInvertedLabel(int enable, const char *mcmText)
{
    s_invertedLabel = enable;
    copy_text(s_mcmText, mcmText);
}

void *GetVideoFrame(int rotated)
{
    void *f;
    pthread_mutex_lock(&s_lock);
    f = make_frame(rotated, 1);
    pthread_mutex_unlock(&s_lock);
    return f;
}

void *GetVideoFrameRaw(int rotated)
{
    void *f;
    pthread_mutex_lock(&s_lock);
    f = make_frame(rotated, 0);
    pthread_mutex_unlock(&s_lock);
    return f;
}

void ShowVideoConfigDlg(void) { }
void ShowPinConfigDlg(int setWindowSize) { (void)setWindowSize; }

int ImagePtsToAzElDelta(double imageAz, double imageEl, double zoom, double focus, double goalPixelX, double goalPixelY,
                        double *deltaAz, double *deltaEl, int fromCapture)
{
    (void)imageAz; (void)imageEl; (void)zoom; (void)focus; (void)goalPixelX; (void)goalPixelY;
    (void)deltaAz; (void)deltaEl; (void)fromCapture;
    return 0;
}

int AzElDeltaToImagePts(double *dX, double *dY, double az, double el, double azDelta, double elDelta, double zoom,
                        double range, int fromCapture)
{
    (void)dX; (void)dY; (void)az; (void)el; (void)azDelta; (void)elDelta; (void)zoom; (void)range; (void)fromCapture;
    return 0;
}

int FindCrosshairCenter(double range, double az, double el)
{
    (void)range; (void)az; (void)el;
    return 0;
}

void SetCircularPointingModel(int enabled, double dx, double zdx, double thetax, double phix, double ax, double bx,
                              double cx, double dy, double zdy, double thetay, double phiy, double ay, double by,
                              double cy, double rotation)
{
    (void)dx; (void)zdx; (void)thetax; (void)phix; (void)ax; (void)bx; (void)cx; (void)dy; (void)zdy;
    (void)thetay; (void)phiy; (void)ay; (void)by; (void)cy; (void)rotation;
    s_cpmEnabled = enabled;
}

void SetCircularPointingModelCoeff(double baseZoom, double phixSlope, double phiySlope)
{
    (void)baseZoom; (void)phixSlope; (void)phiySlope;
}

void GetVideoDeviceNames(char ***array, int *size)
{
    DIR *dir = opendir("/sys/class/video4linux");
    struct dirent *e;
    char **names = NULL;
    int n = 0;
    *array = NULL;
    *size = 0;
    if (dir == NULL)
        return;
    while ((e = readdir(dir)) != NULL)
    {
        char path[512], name[128] = "";
        FILE *f;
        char **grown;
        if (e->d_name[0] == '.')
            continue;
        snprintf(path, sizeof path, "/sys/class/video4linux/%s/name", e->d_name);
        f = fopen(path, "r");
        if (f == NULL)
            continue;
        if (fgets(name, sizeof name, f) != NULL)
            name[strcspn(name, "\n")] = '\0';
        fclose(f);
        grown = realloc(names, (size_t)(n + 1) * sizeof(char *));
        if (grown == NULL)
            break;
        names = grown;
        names[n++] = strdup(name[0] != '\0' ? name : e->d_name);
    }
    closedir(dir);
    *array = names;
    *size = n;
}

void GetVideoCurrentDeviceName(char *buffer)
{
    pthread_mutex_lock(&s_lock);
    strcpy(buffer, s_device);
    pthread_mutex_unlock(&s_lock);
}

void GetDeviceResolution(int *x, int *y)
{
    *x = s_width;
    *y = s_height;
}

int SetCaptureDeviceResolution(int x, int y, int setWindowSize)
{
    (void)setWindowSize;
    if (x <= 0 || y <= 0)
        return 0;
    pthread_mutex_lock(&s_lock);
    s_width = x;
    s_height = y;
    pthread_mutex_unlock(&s_lock);
    return 1;
}

int SetCaptureDeviceResolution320x240(int setWindowSize)
{
    return SetCaptureDeviceResolution(320, 240, setWindowSize);
}

double GetVideoRenderingFrameRate(void)
{
    struct timespec now;
    double secs;
    if (!s_running)
        return 0.0;
    clock_gettime(CLOCK_MONOTONIC, &now);
    secs = (now.tv_sec - s_started.tv_sec) + (now.tv_nsec - s_started.tv_nsec) / 1e9;
    return secs > 0 ? s_frames / secs : 0.0;
}
