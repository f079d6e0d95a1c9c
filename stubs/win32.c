/*
 * Stand-in for the Win32 DLLs that Sunny.Lib calls through P/Invoke and that Mono lacks:
 *   user32.dll   RegisterHotKey, UnregisterHotKey, SetWindowPos, DestroyIcon
 *   shell32.dll  SHGetFileInfo, ExtractIcon
 *   advapi32.dll OpenSCManager, CreateServiceA, OpenService, DeleteService, CloseServiceHandle,
 *                ChangeServiceConfig2
 * Hotkeys are only recorded (no key ever reaches the window), icons are blank libgdiplus
 * images (what Mono's Icon.FromHandle takes as an HICON), and services live in a table in
 * this process. Built with gcc by Sunny.Lib.csproj where the system is not Windows;
 * Sunny.Lib.dll.config maps the DLL names to this library.
 */
#include <stdint.h>
#include <string.h>
#include <unistd.h>

/* ---- user32: hotkeys ---- */

#define MAX_HOTKEYS 256

static struct { void *hwnd; int id; } hotkeys[MAX_HOTKEYS];
static int hotkey_count;

static int find_hotkey(void *hwnd, int id)
{
    for (int i = 0; i < hotkey_count; i++)
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id)
            return i;
    return -1;
}

int RegisterHotKey(void *hwnd, int id, unsigned modifiers, unsigned vk)
{
    if (find_hotkey(hwnd, id) >= 0 || hotkey_count == MAX_HOTKEYS)
        return 0;
    hotkeys[hotkey_count].hwnd = hwnd;
    hotkeys[hotkey_count].id = id;
    hotkey_count++;
    return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
    int i = find_hotkey(hwnd, id);
    if (i < 0)
        return 0;
    hotkeys[i] = hotkeys[--hotkey_count];
    return 1;
}

int SetWindowPos(int hwnd, int after, int x, int y, int cx, int cy, unsigned flags)
{
    return 1;
}

/* ---- shell32 and DestroyIcon: blank icons from libgdiplus ---- */

#define SHGFI_ICON 0x100
#define SHGFI_SMALLICON 0x1
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

struct gdiplus_startup_input { uint32_t version; void *debug_callback; int suppress_thread; int suppress_codecs; };
extern int GdiplusStartup(uintptr_t *token, const struct gdiplus_startup_input *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipCreateHICONFromBitmap(void *bitmap, void **hicon);
extern int GdipDisposeImage(void *image);

static void *blank_icon(int size)
{
    static int started;
    void *bitmap = NULL, *icon = NULL;
    if (!started) {
        struct gdiplus_startup_input input = { 1, NULL, 0, 0 };
        uintptr_t token;
        GdiplusStartup(&token, &input, NULL);
        started = 1;
    }
    if (GdipCreateBitmapFromScan0(size, size, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap) != 0)
        return NULL;
    if (GdipCreateHICONFromBitmap(bitmap, &icon) != 0)
        icon = NULL;
    GdipDisposeImage(bitmap);
    return icon;
}

/* SHFILEINFO starts with its hIcon. As on Windows, a file that does not exist has no icon. */
uintptr_t SHGetFileInfo(const char *path, uint32_t attributes, void **info, uint32_t info_size, uint32_t flags)
{
    if (!(flags & SHGFI_ICON) || access(path, F_OK) != 0)
        return 0;
    *info = blank_icon(flags & SHGFI_SMALLICON ? 16 : 32);
    return *info != NULL;
}

intptr_t ExtractIcon(void *instance, const char *file, int index)
{
    return (intptr_t)blank_icon(32);
}

int DestroyIcon(void *icon)
{
    return icon != NULL && GdipDisposeImage(icon) == 0;
}

/* ---- advapi32: a service table ---- */

#define MAX_SERVICES 64

struct service { int used; char name[256]; char description[1024]; };
static struct service services[MAX_SERVICES];
static int service_manager;

static struct service *as_service(void *handle)
{
    struct service *service = handle;
    if (service < services || service >= services + MAX_SERVICES || !service->used)
        return NULL;
    return service;
}

void *OpenSCManager(const char *machine, const char *database, uint32_t access)
{
    return &service_manager;
}

void *OpenService(void *manager, const char *name, uint32_t access)
{
    for (int i = 0; name != NULL && i < MAX_SERVICES; i++)
        if (services[i].used && strcmp(services[i].name, name) == 0)
            return &services[i];
    return NULL;
}

void *CreateServiceA(void *manager, const char *name, const char *display_name, uint32_t access,
                     uint32_t type, uint32_t start, uint32_t error_control, const char *path,
                     const char *load_order_group, void *tag_id, const char *dependencies,
                     const char *start_name, const char *password)
{
    if (name == NULL || OpenService(manager, name, access) != NULL)
        return NULL;
    for (int i = 0; i < MAX_SERVICES; i++) {
        if (!services[i].used) {
            memset(&services[i], 0, sizeof services[i]);
            services[i].used = 1;
            strncpy(services[i].name, name, sizeof services[i].name - 1);
            return &services[i];
        }
    }
    return NULL;
}

int DeleteService(void *handle)
{
    struct service *service = as_service(handle);
    if (service == NULL)
        return 0;
    service->used = 0;
    return 1;
}

int CloseServiceHandle(void *handle)
{
    return handle != NULL;
}

/* SERVICE_CONFIG_DESCRIPTION (1): info points at a SERVICE_DESCRIPTION, whose only field is the text. */
int ChangeServiceConfig2(void *handle, uint32_t level, const char **info)
{
    struct service *service = as_service(handle);
    if (service == NULL || level != 1 || info == NULL)
        return 0;
    strncpy(service->description, *info ? *info : "", sizeof service->description - 1);
    return 1;
}
