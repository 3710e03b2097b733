/*
 * Stand-in for the camera driver library "libatikcameras.dylib" that ArtemisDLLWrapper and
 * ArtemisPInvoke (src/Ixsalin/Core) load through DllImport. No camera hardware is to be had,
 * so this library simulates one device: a mono CCD camera with a cooler, an internal filter
 * wheel and a guide port. It exports the entry points the project declares, with the
 * argument and return types the project marshals (a C# bool is a 4-byte int here).
 *
 * Result codes follow ArtemisError, camera states ArtemisCameraState, connection states
 * ArtemisCameraConnectionState and cooling flags ArtemisCoolerFlags (all in src/Ixsalin/Core).
 *
 * Cameraflags bits in the properties of this stand-in:
 *   0x01 preview mode, 0x02 shutter, 0x04 guide port, 0x08 internal filter wheel.
 * The simulated camera sets 0x04 and 0x08.
 *
 * Calls are not locked here: ArtemisDLLWrapper makes every call under one lock.
 */

#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

/* ArtemisError */
enum
{
    ARTEMIS_OK = 0,
    ARTEMIS_INVALID_PARAMETERS = 1,
    ARTEMIS_NOT_CONNECTED = 2,
    ARTEMIS_NOT_IMPLEMENTED = 3,
    ARTEMIS_NO_RESPONSE = 4,
    ARTEMIS_INVALID_FUNCTION = 5,
    ARTEMIS_NOT_INITIALIZED = 6,
    ARTEMIS_OPERATION_FAILED = 7,
    ARTEMIS_INVALID_PASSWORD = 8
};

/* ArtemisCameraState */
enum
{
    CAMERA_ERROR = -1,
    CAMERA_IDLE = 0,
    CAMERA_WAITING = 1,
    CAMERA_EXPOSING = 2,
    CAMERA_READING = 3,
    CAMERA_DOWNLOADING = 4,
    CAMERA_FLUSHING = 5
};

/* ArtemisCameraConnectionState */
enum
{
    CONNECTION_CONNECTING = 1,
    CONNECTION_CONNECTED = 2,
    CONNECTION_CONNECT_FAILED = 3,
    CONNECTION_SUSPENDED = 4,
    CONNECTION_UNKNOWN = 5
};

/* ArtemisCoolerFlags */
enum
{
    COOLER_COOLING = 1 << 0,
    COOLER_CONTROLLABLE = 1 << 1,
    COOLER_ON_OFF_CONTROL = 1 << 2,
    COOLER_SELECTABLE_POWER = 1 << 3,
    COOLER_SET_POINT_COOLING = 1 << 4,
    COOLER_WARMING = 1 << 5,
    COOLER_ON = 1 << 6,
    COOLER_SET_POINT_CONTROL = 1 << 7
};

/* Cameraflags of this stand-in (see the top of the file) */
enum
{
    CAMERAFLAG_PREVIEW = 0x01,
    CAMERAFLAG_SHUTTER = 0x02,
    CAMERAFLAG_GUIDE_PORT = 0x04,
    CAMERAFLAG_FILTER_WHEEL = 0x08
};

/* ArtemisColourType */
enum
{
    COLOUR_UNKNOWN = 0,
    COLOUR_NONE = 1,
    COLOUR_RGGB = 2
};

/* Layout of ArtemisPropertiesWrapper (src/ArtemisDLL/NET) */
typedef struct
{
    int Protocol;
    int NPixelsX;
    int NPixelsY;
    float PixelMicronsX;
    float PixelMicronsY;
    int CCDFlags;
    int Cameraflags;
    char Description[40];
    char Manufacturer[40];
} PropertiesData;

/* The simulated device */
#define DEVICE_NAME "Ixsalin 414ex Sim"
#define DEVICE_SERIAL 12345
#define DEVICE_SERIAL_TEXT "12345"
#define DEVICE_VID 0x20E7
#define DEVICE_PID 57149
#define MANUFACTURER "Ixsalin"
#define SENSOR_W 1392
#define SENSOR_H 1040
#define PIXEL_MICRONS 6.45f
#define MAX_BIN 4
#define API_VERSION 4
#define DLL_VERSION 100

/* Exposure timing, seconds */
#define WAIT_TIME 0.05
#define DOWNLOAD_BASE 0.05
#define DOWNLOAD_PIXELS_PER_SECOND 4.0e6

/* Image model, ADU */
#define BIAS 1000.0
#define READ_NOISE 7.0
#define SKY_RATE 40.0
#define DARK_RATE_AT_20C 2.0
#define STAR_COUNT 40
#define STAR_SIGMA 1.8
#define STAR_SEED 0x5EEDF1E1DULL

/* Cooling */
#define AMBIENT 20.0
#define MAX_DELTA 40.0
#define COOLING_TAU 15.0
#define COOLER_LEVEL_MAX 255

/* Internal filter wheel */
#define FILTER_COUNT 5
#define FILTER_STEP_TIME 0.6

typedef struct
{
    double x;
    double y;
    double flux;
} Star;

typedef struct
{
    int connected;

    int binX;
    int binY;
    int subX;
    int subY;
    int subW;
    int subH;
    int amplifierSwitched;

    /* exposure in progress: waiting, exposing, then downloading */
    int busy;
    double startTime;
    double exposureTime;
    double downloadTime;
    int exX;
    int exY;
    int exW;
    int exH;
    int exBinX;
    int exBinY;
    char lastStartText[32];
    int lastStartMS;
    float lastExposure;

    /* last downloaded image */
    int imageReady;
    int imageFailed;
    unsigned short *image;
    size_t imageCapacity;
    int imX;
    int imY;
    int imW;
    int imH;
    int imBinX;
    int imBinY;
    uint64_t frameCount;

    /* cooling, temperatures in degrees C, set point in 1/100 degrees C */
    double temperature;
    double temperatureTime;
    int coolerOn;
    int warming;
    int setPoint;

    /* internal filter wheel */
    int wheelFrom;
    int wheelTarget;
    int wheelSteps;
    int wheelDirection;
    double wheelStart;

    /* guide relays: bit 0 north, 1 south, 2 east, 3 west */
    int relays;
} Camera;

static Camera camera;
static int initialised;
static int refreshCount = 1;
static int debugMode;
static int restartServiceOnBadCamera;
static int allowBlankCameras;
static Star stars[STAR_COUNT];

static double Now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + 1e-9 * ts.tv_nsec;
}

static uint64_t NextRandom(uint64_t *state)
{
    uint64_t x = *state;
    x ^= x >> 12;
    x ^= x << 25;
    x ^= x >> 27;
    *state = x;
    return x * 0x2545F4914F6CDD1DULL;
}

static double Uniform(uint64_t *state)
{
    return ((NextRandom(state) >> 11) + 0.5) * (1.0 / 9007199254740992.0);
}

static double Gaussian(uint64_t *state)
{
    double u = Uniform(state);
    double v = Uniform(state);
    return sqrt(-2.0 * log(u)) * cos(6.283185307179586 * v);
}

static void Initialise(void)
{
    if (initialised)
    {
        return;
    }
    initialised = 1;

    /* The star field is fixed in sensor coordinates: same seed, same stars. */
    uint64_t seed = STAR_SEED;
    for (int i = 0; i < STAR_COUNT; i++)
    {
        stars[i].x = 12.0 + Uniform(&seed) * (SENSOR_W - 24.0);
        stars[i].y = 12.0 + Uniform(&seed) * (SENSOR_H - 24.0);
        stars[i].flux = 500.0 * pow(200.0, Uniform(&seed));
    }

    camera.temperature = AMBIENT;
    camera.temperatureTime = Now();
    camera.setPoint = 0;
}

static void ResetSettings(void)
{
    camera.binX = 1;
    camera.binY = 1;
    camera.subX = 0;
    camera.subY = 0;
    camera.subW = SENSOR_W;
    camera.subH = SENSOR_H;
}

static int Check(void *handle)
{
    Initialise();
    if (handle != &camera)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    if (!camera.connected)
    {
        return ARTEMIS_NOT_CONNECTED;
    }
    return ARTEMIS_OK;
}

#define CHECK(handle)                  \
    do                                 \
    {                                  \
        int error_ = Check(handle);    \
        if (error_ != ARTEMIS_OK)      \
        {                              \
            return error_;             \
        }                              \
    } while (0)

#define IS_VALID(handle) (Check(handle) == ARTEMIS_OK)

/* ---- cooling ---- */

static void UpdateTemperature(void)
{
    double now = Now();
    double dt = now - camera.temperatureTime;
    camera.temperatureTime = now;

    double target = AMBIENT;
    if (camera.coolerOn)
    {
        target = camera.setPoint / 100.0;
        if (target < AMBIENT - MAX_DELTA)
        {
            target = AMBIENT - MAX_DELTA;
        }
    }

    camera.temperature = target + (camera.temperature - target) * exp(-dt / COOLING_TAU);

    if (camera.warming && fabs(camera.temperature - AMBIENT) < 0.5)
    {
        camera.warming = 0;
    }
}

static int CoolerLevel(void)
{
    if (!camera.coolerOn)
    {
        return 0;
    }

    double target = camera.setPoint / 100.0;
    double hold = (AMBIENT - camera.temperature) / MAX_DELTA;
    double pull = (camera.temperature - target) / 5.0;
    double fraction = hold + (pull > 0 ? pull : 0);
    if (fraction < 0)
    {
        fraction = 0;
    }
    if (fraction > 1)
    {
        fraction = 1;
    }
    return (int)lround(fraction * COOLER_LEVEL_MAX);
}

/* ---- exposures ---- */

static double GaussianShare(double from, double to, double centre)
{
    const double scale = 1.0 / (STAR_SIGMA * 1.4142135623730951);
    return 0.5 * (erf((to - centre) * scale) - erf((from - centre) * scale));
}

static void RenderImage(void)
{
    int w = camera.exW;
    int h = camera.exH;
    int bx = camera.exBinX;
    int by = camera.exBinY;
    size_t n = (size_t)w * h;

    if (camera.imageCapacity < n)
    {
        free(camera.image);
        camera.image = malloc(n * sizeof(unsigned short));
        camera.imageCapacity = camera.image ? n : 0;
        if (!camera.image)
        {
            camera.imageFailed = 1;
            return;
        }
    }

    double *rate = malloc(n * sizeof(double));
    if (!rate)
    {
        camera.imageFailed = 1;
        return;
    }

    UpdateTemperature();
    double dark = DARK_RATE_AT_20C * pow(2.0, (camera.temperature - 20.0) / 6.0);
    double background = (SKY_RATE + dark) * bx * by;
    for (size_t i = 0; i < n; i++)
    {
        rate[i] = background;
    }

    double reach = 6.0 * STAR_SIGMA;
    for (int s = 0; s < STAR_COUNT; s++)
    {
        const Star *star = &stars[s];
        int i0 = (int)floor((star->x - reach - camera.exX) / bx);
        int i1 = (int)floor((star->x + reach - camera.exX) / bx);
        int j0 = (int)floor((star->y - reach - camera.exY) / by);
        int j1 = (int)floor((star->y + reach - camera.exY) / by);
        if (i0 < 0)
        {
            i0 = 0;
        }
        if (j0 < 0)
        {
            j0 = 0;
        }
        if (i1 > w - 1)
        {
            i1 = w - 1;
        }
        if (j1 > h - 1)
        {
            j1 = h - 1;
        }

        for (int j = j0; j <= j1; j++)
        {
            double y0 = camera.exY + (double)j * by;
            double fy = GaussianShare(y0, y0 + by, star->y);
            for (int i = i0; i <= i1; i++)
            {
                double x0 = camera.exX + (double)i * bx;
                rate[(size_t)j * w + i] += star->flux * fy * GaussianShare(x0, x0 + bx, star->x);
            }
        }
    }

    uint64_t noise = 0x9E3779B97F4A7C15ULL ^ (++camera.frameCount * 0xBF58476D1CE4E5B9ULL) ^ (uint64_t)(Now() * 1e6);
    double seconds = camera.exposureTime;
    for (size_t i = 0; i < n; i++)
    {
        double signal = rate[i] * seconds;
        double value = BIAS + signal + sqrt(signal) * Gaussian(&noise) + READ_NOISE * Gaussian(&noise);
        if (value < 0)
        {
            value = 0;
        }
        if (value > 65535)
        {
            value = 65535;
        }
        camera.image[i] = (unsigned short)lround(value);
    }
    free(rate);

    camera.imX = camera.exX;
    camera.imY = camera.exY;
    camera.imW = w;
    camera.imH = h;
    camera.imBinX = bx;
    camera.imBinY = by;
    camera.lastExposure = (float)seconds;
    camera.imageReady = 1;
}

/* Moves the exposure in progress on by the clock; finishes it when the download is over. */
static int UpdateExposure(void)
{
    if (!camera.busy)
    {
        return CAMERA_IDLE;
    }

    double elapsed = Now() - camera.startTime;
    if (elapsed < WAIT_TIME)
    {
        return CAMERA_WAITING;
    }
    if (elapsed < WAIT_TIME + camera.exposureTime)
    {
        return CAMERA_EXPOSING;
    }
    if (elapsed < WAIT_TIME + camera.exposureTime + camera.downloadTime)
    {
        return CAMERA_DOWNLOADING;
    }

    camera.busy = 0;
    RenderImage();
    return CAMERA_IDLE;
}

static int StartExposure(double seconds)
{
    if (seconds < 0)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    if (UpdateExposure() != CAMERA_IDLE)
    {
        return ARTEMIS_OPERATION_FAILED;
    }

    camera.exX = camera.subX;
    camera.exY = camera.subY;
    camera.exBinX = camera.binX;
    camera.exBinY = camera.binY;
    camera.exW = camera.subW / camera.binX;
    camera.exH = camera.subH / camera.binY;
    if (camera.exW < 1)
    {
        camera.exW = 1;
    }
    if (camera.exH < 1)
    {
        camera.exH = 1;
    }

    camera.exposureTime = seconds;
    camera.downloadTime = DOWNLOAD_BASE + (double)camera.exW * camera.exH / DOWNLOAD_PIXELS_PER_SECOND;
    camera.startTime = Now();
    camera.busy = 1;
    camera.imageReady = 0;
    camera.imageFailed = 0;

    struct timespec wall;
    struct tm utc;
    clock_gettime(CLOCK_REALTIME, &wall);
    gmtime_r(&wall.tv_sec, &utc);
    strftime(camera.lastStartText, sizeof(camera.lastStartText), "%Y-%m-%d %H:%M:%S", &utc);
    camera.lastStartMS = (int)(wall.tv_nsec / 1000000);
    return ARTEMIS_OK;
}

/* ---- filter wheel ---- */

static int WheelStepsDone(void)
{
    int done = (int)floor((Now() - camera.wheelStart) / FILTER_STEP_TIME);
    return done < camera.wheelSteps ? done : camera.wheelSteps;
}

static int WheelPosition(void)
{
    int position = camera.wheelFrom + camera.wheelDirection * WheelStepsDone();
    return ((position % FILTER_COUNT) + FILTER_COUNT) % FILTER_COUNT;
}

/* ==== General ==== */

EXPORT void ArtemisShutdown(void)
{
    Initialise();
    camera.connected = 0;
    camera.busy = 0;
    camera.imageReady = 0;
    free(camera.image);
    camera.image = NULL;
    camera.imageCapacity = 0;
}

EXPORT int ArtemisAPIVersion(void)
{
    return API_VERSION;
}

EXPORT int ArtemisDLLVersion(void)
{
    return DLL_VERSION;
}

EXPORT int ArtemisRefreshDevices(void)
{
    refreshCount++;
    return ARTEMIS_OK;
}

EXPORT int ArtemisRefreshDevicesCount(void)
{
    return refreshCount;
}

/* ==== Device list ==== */

EXPORT int ArtemisDevicePresent(int device)
{
    return device == 0;
}

EXPORT int ArtemisDeviceIsCamera(int device)
{
    return device == 0;
}

EXPORT int ArtemisDeviceHasFilterWheel(int device)
{
    return device == 0;
}

EXPORT int ArtemisDeviceName(int device, char *name)
{
    if (device != 0 || !name)
    {
        return 0;
    }
    strcpy(name, DEVICE_NAME);
    return 1;
}

EXPORT int ArtemisDeviceSerial(int device, char *serial)
{
    if (device != 0 || !serial)
    {
        return 0;
    }
    strcpy(serial, DEVICE_SERIAL_TEXT);
    return 1;
}

EXPORT int ArtemisDeviceGetVIDPID(int device, int *vid, int *pid)
{
    if (device != 0)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    *vid = DEVICE_VID;
    *pid = DEVICE_PID;
    return ARTEMIS_OK;
}

/* ==== Connection ==== */

EXPORT void *ArtemisConnect(int device)
{
    Initialise();
    if (device != 0)
    {
        return NULL;
    }
    if (!camera.connected)
    {
        camera.connected = 1;
        camera.busy = 0;
        camera.imageReady = 0;
        camera.amplifierSwitched = 0;
        ResetSettings();
    }
    return &camera;
}

EXPORT void *ArtemisQuickConnect(int device)
{
    return ArtemisConnect(device);
}

EXPORT int ArtemisCameraConnectionState(void *handle, int *state)
{
    CHECK(handle);
    *state = CONNECTION_CONNECTED;
    return ARTEMIS_OK;
}

EXPORT int ArtemisIsConnected(void *handle)
{
    return IS_VALID(handle);
}

EXPORT int ArtemisDisconnect(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    camera.connected = 0;
    camera.busy = 0;
    camera.relays = 0;
    return 1;
}

EXPORT int ArtemisDisconnectAll(void)
{
    Initialise();
    camera.connected = 0;
    camera.busy = 0;
    camera.relays = 0;
    return 1;
}

/* ==== Camera info ==== */

EXPORT int ArtemisCameraSerial(void *handle, int *flags, int *serial)
{
    CHECK(handle);
    *flags = 0;
    *serial = DEVICE_SERIAL;
    return ARTEMIS_OK;
}

EXPORT int ArtemisProperties(void *handle, PropertiesData *properties)
{
    CHECK(handle);
    memset(properties, 0, sizeof(*properties));
    properties->Protocol = 1;
    properties->NPixelsX = SENSOR_W;
    properties->NPixelsY = SENSOR_H;
    properties->PixelMicronsX = PIXEL_MICRONS;
    properties->PixelMicronsY = PIXEL_MICRONS;
    properties->CCDFlags = 0;
    properties->Cameraflags = CAMERAFLAG_GUIDE_PORT | CAMERAFLAG_FILTER_WHEEL;
    snprintf(properties->Description, sizeof(properties->Description), "%s", DEVICE_NAME);
    snprintf(properties->Manufacturer, sizeof(properties->Manufacturer), "%s", MANUFACTURER);
    return ARTEMIS_OK;
}

EXPORT int ArtemisColourProperties(void *handle, int *colourType, int *normalOffsetX, int *normalOffsetY, int *previewOffsetX, int *previewOffsetY)
{
    CHECK(handle);
    *colourType = COLOUR_NONE;
    *normalOffsetX = 0;
    *normalOffsetY = 0;
    *previewOffsetX = 0;
    *previewOffsetY = 0;
    return ARTEMIS_OK;
}

/* ==== Binning and subframe ==== */

EXPORT int ArtemisBin(void *handle, int x, int y)
{
    CHECK(handle);
    if (x < 1 || y < 1 || x > MAX_BIN || y > MAX_BIN)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    camera.binX = x;
    camera.binY = y;
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetBin(void *handle, int *x, int *y)
{
    CHECK(handle);
    *x = camera.binX;
    *y = camera.binY;
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetMaxBin(void *handle, int *x, int *y)
{
    CHECK(handle);
    *x = MAX_BIN;
    *y = MAX_BIN;
    return ARTEMIS_OK;
}

EXPORT int ArtemisSubframePos(void *handle, int x, int y)
{
    CHECK(handle);
    if (x < 0 || y < 0 || x >= SENSOR_W || y >= SENSOR_H)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    camera.subX = x;
    camera.subY = y;
    if (camera.subX + camera.subW > SENSOR_W)
    {
        camera.subW = SENSOR_W - camera.subX;
    }
    if (camera.subY + camera.subH > SENSOR_H)
    {
        camera.subH = SENSOR_H - camera.subY;
    }
    return ARTEMIS_OK;
}

EXPORT int ArtemisSubframeSize(void *handle, int w, int h)
{
    CHECK(handle);
    if (w < 1 || h < 1)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    camera.subW = w < SENSOR_W - camera.subX ? w : SENSOR_W - camera.subX;
    camera.subH = h < SENSOR_H - camera.subY ? h : SENSOR_H - camera.subY;
    return ARTEMIS_OK;
}

EXPORT int ArtemisSubframe(void *handle, int x, int y, int w, int h)
{
    CHECK(handle);
    if (x < 0 || y < 0 || x >= SENSOR_W || y >= SENSOR_H || w < 1 || h < 1)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    camera.subX = x;
    camera.subY = y;
    return ArtemisSubframeSize(handle, w, h);
}

EXPORT int ArtemisGetSubframe(void *handle, int *x, int *y, int *w, int *h)
{
    CHECK(handle);
    *x = camera.subX;
    *y = camera.subY;
    *w = camera.subW;
    *h = camera.subH;
    return ARTEMIS_OK;
}

/* ==== Exposures ==== */

EXPORT int ArtemisStartExposure(void *handle, float seconds)
{
    CHECK(handle);
    return StartExposure(seconds);
}

EXPORT int ArtemisStartExposureMS(void *handle, int ms)
{
    CHECK(handle);
    return StartExposure(ms / 1000.0);
}

EXPORT int ArtemisAbortExposure(void *handle)
{
    CHECK(handle);
    camera.busy = 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisStopExposure(void *handle)
{
    CHECK(handle);
    switch (UpdateExposure())
    {
        case CAMERA_WAITING:
            camera.busy = 0;
            break;
        case CAMERA_EXPOSING:
            /* ends the exposure now; the image is read out as usual */
            camera.exposureTime = Now() - camera.startTime - WAIT_TIME;
            break;
        default:
            break;
    }
    return ARTEMIS_OK;
}

EXPORT int ArtemisCameraState(void *handle)
{
    if (!IS_VALID(handle))
    {
        return CAMERA_ERROR;
    }
    return UpdateExposure();
}

EXPORT int ArtemisImageReady(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    UpdateExposure();
    return camera.imageReady;
}

EXPORT int ArtemisImageFailed(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    UpdateExposure();
    return camera.imageFailed;
}

EXPORT float ArtemisExposureTimeRemaining(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    switch (UpdateExposure())
    {
        case CAMERA_WAITING:
            return (float)camera.exposureTime;
        case CAMERA_EXPOSING:
            return (float)(WAIT_TIME + camera.exposureTime - (Now() - camera.startTime));
        default:
            return 0;
    }
}

EXPORT int ArtemisDownloadPercent(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    if (UpdateExposure() == CAMERA_DOWNLOADING)
    {
        double done = Now() - camera.startTime - WAIT_TIME - camera.exposureTime;
        return (int)(100.0 * done / camera.downloadTime);
    }
    return camera.imageReady ? 100 : 0;
}

EXPORT int ArtemisGetImageData(void *handle, int *x, int *y, int *w, int *h, int *binx, int *biny)
{
    CHECK(handle);
    UpdateExposure();
    if (!camera.imageReady)
    {
        return ARTEMIS_OPERATION_FAILED;
    }
    *x = camera.imX;
    *y = camera.imY;
    *w = camera.imW;
    *h = camera.imH;
    *binx = camera.imBinX;
    *biny = camera.imBinY;
    return ARTEMIS_OK;
}

EXPORT void *ArtemisImageBuffer(void *handle)
{
    if (!IS_VALID(handle))
    {
        return NULL;
    }
    UpdateExposure();
    return camera.imageReady ? camera.image : NULL;
}

EXPORT int ArtemisGetImageBuffer(void *handle, unsigned short *pixels, int nPixel)
{
    CHECK(handle);
    UpdateExposure();
    if (!camera.imageReady)
    {
        return ARTEMIS_OPERATION_FAILED;
    }
    if (!pixels || nPixel < 0)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    size_t n = (size_t)camera.imW * camera.imH;
    if ((size_t)nPixel < n)
    {
        n = (size_t)nPixel;
    }
    memcpy(pixels, camera.image, n * sizeof(unsigned short));
    return ARTEMIS_OK;
}

EXPORT float ArtemisLastExposureDuration(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    UpdateExposure();
    return camera.lastExposure;
}

EXPORT const char *ArtemisLastStartTime(void *handle)
{
    if (!IS_VALID(handle))
    {
        return NULL;
    }
    return camera.lastStartText;
}

EXPORT int ArtemisLastStartTimeMilliseconds(void *handle)
{
    if (!IS_VALID(handle))
    {
        return 0;
    }
    return camera.lastStartMS;
}

/* No fast (streaming) mode on this camera. */
EXPORT int ArtemisHasFastMode(void *handle)
{
    return 0;
}

EXPORT int ArtemisStartFastExposure(void *handle, int ms)
{
    return 0;
}

EXPORT int ArtemisSetFastCallback(void *handle, void (*callback)(void *, int, int, int, int, int, int, void *))
{
    return 0;
}

/* ==== Cooling ==== */

EXPORT int ArtemisTemperatureSensorInfo(void *handle, int sensor, int *temperature)
{
    CHECK(handle);
    if (sensor == 0)
    {
        *temperature = 1;
        return ARTEMIS_OK;
    }
    if (sensor != 1)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    UpdateTemperature();
    *temperature = (int)lround(camera.temperature * 100.0);
    return ARTEMIS_OK;
}

EXPORT int ArtemisSetCooling(void *handle, int setPoint)
{
    CHECK(handle);
    UpdateTemperature();
    camera.setPoint = setPoint;
    camera.coolerOn = 1;
    camera.warming = 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisCoolingInfo(void *handle, int *flags, int *level, int *minLevel, int *maxLevel, int *setPoint)
{
    CHECK(handle);
    UpdateTemperature();
    *flags = COOLER_COOLING | COOLER_CONTROLLABLE | COOLER_SET_POINT_COOLING;
    if (camera.coolerOn)
    {
        *flags |= COOLER_ON | COOLER_SET_POINT_CONTROL;
    }
    if (camera.warming)
    {
        *flags |= COOLER_WARMING;
    }
    *level = CoolerLevel();
    *minLevel = 0;
    *maxLevel = COOLER_LEVEL_MAX;
    *setPoint = camera.setPoint;
    return ARTEMIS_OK;
}

EXPORT int ArtemisCoolerWarmUp(void *handle)
{
    CHECK(handle);
    UpdateTemperature();
    if (camera.coolerOn)
    {
        camera.coolerOn = 0;
        camera.warming = 1;
    }
    return ARTEMIS_OK;
}

/* No window heater. */
EXPORT int ArtemisGetWindowHeaterPower(void *handle, int *power)
{
    CHECK(handle);
    return ARTEMIS_NOT_IMPLEMENTED;
}

EXPORT int ArtemisSetWindowHeaterPower(void *handle, int power)
{
    CHECK(handle);
    return ARTEMIS_NOT_IMPLEMENTED;
}

/* ==== Internal filter wheel ==== */

EXPORT int ArtemisFilterWheelInfo(void *handle, int *nFilter, int *moving, int *currentPosition, int *targetPosition)
{
    CHECK(handle);
    *nFilter = FILTER_COUNT;
    *moving = WheelStepsDone() < camera.wheelSteps ? 1 : 0;
    *currentPosition = WheelPosition();
    *targetPosition = camera.wheelTarget;
    return ARTEMIS_OK;
}

EXPORT int ArtemisFilterWheelMove(void *handle, int target)
{
    CHECK(handle);
    if (target < 0 || target >= FILTER_COUNT)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    int from = WheelPosition();
    int forward = (target - from + FILTER_COUNT) % FILTER_COUNT;
    camera.wheelFrom = from;
    camera.wheelTarget = target;
    camera.wheelStart = Now();
    if (forward <= FILTER_COUNT / 2)
    {
        camera.wheelDirection = 1;
        camera.wheelSteps = forward;
    }
    else
    {
        camera.wheelDirection = -1;
        camera.wheelSteps = FILTER_COUNT - forward;
    }
    return ARTEMIS_OK;
}

/* ==== Guide port ==== */

EXPORT int ArtemisGuidePort(void *handle, int nibble)
{
    CHECK(handle);
    camera.relays = nibble & 0xF;
    return ARTEMIS_OK;
}

EXPORT int ArtemisGuide(void *handle, int axis)
{
    CHECK(handle);
    if (axis < 0 || axis > 3)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    camera.relays = 1 << axis;
    return ARTEMIS_OK;
}

EXPORT int ArtemisPulseGuide(void *handle, int axis, int ms)
{
    CHECK(handle);
    if (axis < 0 || axis > 3 || ms < 0)
    {
        return ARTEMIS_INVALID_PARAMETERS;
    }
    camera.relays = 1 << axis;
    return ARTEMIS_OK;
}

EXPORT int ArtemisStopGuiding(void *handle)
{
    CHECK(handle);
    camera.relays = 0;
    return ARTEMIS_OK;
}

/* ==== Firmware and EEPROM: a password is asked for; none is accepted. ==== */

EXPORT int ArtemisCanUploadFirmware(void *handle)
{
    return IS_VALID(handle);
}

EXPORT int ArtemisUploadFirmware(void *handle, const char *fileName, const char *password)
{
    CHECK(handle);
    return ARTEMIS_INVALID_PASSWORD;
}

EXPORT int ArtemisCanInteractWithEEPROM(void *handle, int *canInteract)
{
    CHECK(handle);
    *canInteract = 1;
    return ARTEMIS_OK;
}

EXPORT int ArtemisWriteToEEPROM(void *handle, const char *password, int address, int length, unsigned char *data)
{
    CHECK(handle);
    return ARTEMIS_INVALID_PASSWORD;
}

EXPORT int ArtemisReadFromEEPROM(void *handle, const char *password, int address, int length, unsigned char *data)
{
    CHECK(handle);
    return ARTEMIS_INVALID_PASSWORD;
}

EXPORT int ArtemisInfinityReadEEP(void *handle, int *length, unsigned char *data)
{
    CHECK(handle);
    return ARTEMIS_NOT_IMPLEMENTED;
}

EXPORT int ArtemisInfinityWriteEEP(void *handle, int length, const char *text)
{
    CHECK(handle);
    return ARTEMIS_NOT_IMPLEMENTED;
}

/* ==== Settings this camera accepts ==== */

EXPORT int ArtemisAmplifier(void *handle, int isOn)
{
    CHECK(handle);
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetAmplifierSwitched(void *handle)
{
    return IS_VALID(handle) ? camera.amplifierSwitched : 0;
}

EXPORT int ArtemisSetAmplifierSwitched(void *handle, int isOn)
{
    CHECK(handle);
    camera.amplifierSwitched = isOn ? 1 : 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisAutoAdjustBlackLevel(void *handle, int isOn)
{
    CHECK(handle);
    return ARTEMIS_OK;
}

EXPORT int ArtemisHighPriority(void *handle, int isOn)
{
    CHECK(handle);
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetProcessing(void *handle)
{
    return IS_VALID(handle) ? 0 : -1;
}

EXPORT int ArtemisSetProcessing(void *handle, int options)
{
    CHECK(handle);
    return options == 0 ? ARTEMIS_OK : ARTEMIS_NOT_IMPLEMENTED;
}

EXPORT int ArtemisHasOverlappedExposure(void *handle, int *hasOverlap, int *hasShort)
{
    CHECK(handle);
    *hasOverlap = 0;
    *hasShort = 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisSetOverlappedNone(void *handle)
{
    CHECK(handle);
    return ARTEMIS_OK;
}

/* ==== Features this camera does not have ==== */

#define NOT_IMPLEMENTED_BODY \
    {                        \
        CHECK(handle);       \
        return ARTEMIS_NOT_IMPLEMENTED; \
    }

EXPORT int ArtemisGetGain(void *handle, int isPreview, int *gain, int *offset) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetGain(void *handle, int isPreview, int gain, int offset) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetSubSample(void *handle, int isOn) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetPreview(void *handle, int isOn) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetDarkMode(void *handle, int enable) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetContinuousExposingMode(void *handle, int enable) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisPrechargeMode(void *handle, int mode) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisEightBitMode(void *handle, int isOn) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisStartOverlappedExposure(void *handle) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetOverlappedExposureTime(void *handle, float seconds) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisTriggeredExposure(void *handle, int isOn) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetOverlappedMS(void *handle, float ms) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetOverlappedLines(void *handle, int lines) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetOverlappedGap(void *handle, float *gap) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisInitializeLens(void *handle) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetLensLimits(void *handle, int *apertureMin, int *apertureMax, int *focusMin, int *focusMax) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetLensAperture(void *handle, int *aperture) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetLensAperture(void *handle, int aperture) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetLensFocus(void *handle, int *focus) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetLensFocus(void *handle, int focus) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisClearVRegs(void *handle) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetColumnRepairColumns(void *handle, int *nmrColumns, unsigned short *columns) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetColumnRepairColumns(void *handle, int nmrColumns, unsigned short *columns) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisClearColumnRepairColumns(void *handle) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetColumnRepairFixColumns(void *handle, int fix) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetColumnRepairFixColumns(void *handle, int *fix) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisOpenShutter(void *handle) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisCloseShutter(void *handle) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetShutterSpeed(void *handle, int *speed) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisSetShutterSpeed(void *handle, int speed) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetPrecharge(void *handle, int *precharge) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisGetVoltage(void *handle, float *voltage) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisCameraSpecificOptionGetData(void *handle, unsigned short id, unsigned char *data, int dataLength, int *actualLength) NOT_IMPLEMENTED_BODY
EXPORT int ArtemisCameraSpecificOptionSetData(void *handle, unsigned short id, unsigned char *data, int dataLength) NOT_IMPLEMENTED_BODY

EXPORT int ArtemisGetDarkMode(void *handle)
{
    return 0;
}

EXPORT int ArtemisGetContinuousExposingMode(void *handle)
{
    return 0;
}

EXPORT int ArtemisOverlappedExposureValid(void *handle)
{
    return 0;
}

EXPORT int ArtemisHasCameraSpecificOption(void *handle, unsigned short id)
{
    return 0;
}

EXPORT int ArtemisHasPrechargeMonitor(void *handle)
{
    return 0;
}

EXPORT int ArtemisHasVoltageMonitor(void *handle)
{
    return 0;
}

EXPORT int ArtemisGetColumnRepairCanFixColumns(void *handle, int *canFix)
{
    CHECK(handle);
    *canFix = 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisCanControlShutter(void *handle, int *canControl)
{
    CHECK(handle);
    *canControl = 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisCanSetShutterSpeed(void *handle, int *canSet)
{
    CHECK(handle);
    *canSet = 0;
    return ARTEMIS_OK;
}

/* ==== External filter wheels: none attached ==== */

EXPORT int ArtemisEFWIsPresent(int i)
{
    return 0;
}

EXPORT void *ArtemisEFWConnect(int i)
{
    return NULL;
}

EXPORT int ArtemisEFWDisconnect(void *handle)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisEFWGetDetails(void *handle, int *type, char *serialNumber)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisEFWNmrPosition(void *handle, int *nPosition)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisEFWSetPosition(void *handle, int iPosition)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisEFWGetPosition(void *handle, int *iPosition, int *isMoving)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

/* ==== Test bench: none attached ==== */

EXPORT unsigned char ArtemisTestBenchIsPresent(int i)
{
    return 0;
}

EXPORT void *ArtemisTestBenchConnect(int i)
{
    return NULL;
}

EXPORT int ArtemisTestBenchDisconnect(void *handle)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchDisconnectAll(void)
{
    return ARTEMIS_OK;
}

EXPORT int ArtemisTestBenchGetCameraOn(void *handle, int *isOn)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchSetCameraOn(void *handle, int isOn)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchGetDownlightOn(void *handle, int *isOn)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchSetDownlightOn(void *handle, int isOn)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchFlash(void *handle, int bulbID, int ms)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchFlashMultiple(void *handle, int nmrFlash)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchGetGuideInfo(void *handle, int *info)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

EXPORT int ArtemisTestBenchSetVIDPID(void *handle, int vid, int pid)
{
    return ARTEMIS_INVALID_PARAMETERS;
}

/* ==== Library settings ==== */

EXPORT int ArtemisSetDebugMode(int isOn)
{
    debugMode = isOn ? 1 : 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetDebugMode(int *isOn)
{
    *isOn = debugMode;
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetDebugFile(char *path)
{
    path[0] = '\0';
    return ARTEMIS_OK;
}

EXPORT int ArtemisSetRestartServiceOnBadCamera(int restart)
{
    restartServiceOnBadCamera = restart ? 1 : 0;
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetRestartServiceOnBadCamera(int *restart)
{
    *restart = restartServiceOnBadCamera;
    return ARTEMIS_OK;
}

EXPORT int ArtemisSetErrorDir(const char *errorDir)
{
    return ARTEMIS_OK;
}

EXPORT int ArtemisSetAllowMessageBoxes(int allow)
{
    return ARTEMIS_OK;
}

EXPORT int ArtemisStopKillsAllDownloads(int value)
{
    return ARTEMIS_OK;
}

EXPORT int ArtemisGetAllowBlankCameras(int *isOn)
{
    *isOn = allowBlankCameras;
    return ARTEMIS_OK;
}

EXPORT int ArtemisSetAllowBlankCameras(int isOn)
{
    allowBlankCameras = isOn ? 1 : 0;
    return ARTEMIS_OK;
}
