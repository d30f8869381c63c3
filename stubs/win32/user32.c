/*
 * Stand-in for the Windows user32.dll (and advapi32 GetUserName) calls the LR UI makes, which Mono on
 * Linux lacks. Built as libuser32.so / libadvapi32.so (see build.sh); Mono finds them for
 * DllImport("user32.dll") / ("user32") / ("Advapi32.dll") in the program's folder.
 *
 * - RegisterWindowMessage: one id per message name, from 0xC000 up, the same id for the same name.
 * - SendMessage: delivers the message to the window through Mono's WinForms (XplatUI.SendMessage),
 *   so NativeWindow/Control WndProcs get it as on Windows, on the window's own thread.
 * - EnumWindows / GetWindowText: the top-level windows are Mono's open forms; the text is the
 *   window's caption (XplatUI.GetText).
 * - SetWindowsHookEx / UnhookWindowsHookEx / CallNextHookEx: hooks are recorded and removed, but X11
 *   gives no keyboard hooks, so no hook procedure is ever called.
 * - GetKeyState: Shift, Ctrl and Alt (either side) are down as Mono's WinForms last saw them
 *   (Control.ModifierKeys); other keys read as up.
 * - GetUserName: the login name of the process's user.
 * - advapi32 registry calls: see the bottom of the file.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <pwd.h>
#include <pthread.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static char *s_names[4096];
static int s_count;

unsigned int RegisterWindowMessage(const char *name)
{
    unsigned int id = 0;
    int i;
    if (name == NULL)
        return 0;
    pthread_mutex_lock(&s_lock);
    for (i = 0; i < s_count; i++)
    {
        if (strcmp(s_names[i], name) == 0)
        {
            id = 0xC000 + i;
            break;
        }
    }
    if (id == 0 && s_count < 4096)
    {
        s_names[s_count] = strdup(name);
        id = 0xC000 + s_count;
        s_count++;
    }
    pthread_mutex_unlock(&s_lock);
    return id;
}

static MonoImage *swf_image(void)
{
    MonoAssemblyName *an = mono_assembly_name_new("System.Windows.Forms");
    MonoAssembly *asm_ = mono_assembly_loaded(an);
    mono_assembly_name_free(an);
    return asm_ ? mono_assembly_get_image(asm_) : NULL;
}

static MonoMethod *swf_method(const char *klassName, const char *name, int nParams)
{
    MonoImage *img = swf_image();
    MonoClass *klass;
    if (img == NULL)
        return NULL;
    klass = mono_class_from_name(img, "System.Windows.Forms", klassName);
    if (klass == NULL)
        return NULL;
    return mono_class_get_method_from_name(klass, name, nParams);
}

intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    MonoMethod *m = swf_method("XplatUI", "SendMessage", 4);
    void *args[4];
    MonoObject *exc = NULL;
    MonoObject *ret;
    if (m == NULL)
        return 0;
    args[0] = &hwnd;
    args[1] = &msg;
    args[2] = &wParam;
    args[3] = &lParam;
    ret = mono_runtime_invoke(m, NULL, args, &exc);
    if (exc != NULL || ret == NULL)
        return 0;
    return *(intptr_t *)mono_object_unbox(ret);
}

int GetWindowText(intptr_t hwnd, char *buf, int size)
{
    MonoMethod *m = swf_method("XplatUI", "GetText", 2);
    MonoString *text = NULL;
    void *args[2];
    MonoObject *exc = NULL;
    char *utf8;
    int n;
    if (size <= 0)
        return 0;
    buf[0] = 0;
    if (m == NULL)
        return 0;
    args[0] = &hwnd;
    args[1] = &text;
    mono_runtime_invoke(m, NULL, args, &exc);
    if (exc != NULL || text == NULL)
        return 0;
    utf8 = mono_string_to_utf8(text);
    strncpy(buf, utf8, size - 1);
    buf[size - 1] = 0;
    n = (int)strlen(buf);
    mono_free(utf8);
    return n;
}

typedef int (*EnumWindowsProc)(intptr_t hwnd, intptr_t lParam);

int EnumWindows(EnumWindowsProc proc, intptr_t lParam)
{
    MonoMethod *getForms = swf_method("Application", "get_OpenForms", 0);
    MonoObject *exc = NULL;
    MonoObject *forms;
    MonoClass *fc;
    MonoMethod *getCount, *getItem, *getHandle = NULL;
    int count, i;
    if (getForms == NULL || proc == NULL)
        return 0;
    forms = mono_runtime_invoke(getForms, NULL, NULL, &exc);
    if (exc != NULL || forms == NULL)
        return 0;
    fc = mono_object_get_class(forms);
    getCount = mono_class_get_method_from_name(mono_class_get_parent(fc), "get_Count", 0);
    getItem = mono_class_get_method_from_name(fc, "get_Item", 1);
    if (getCount == NULL)
        getCount = mono_class_get_method_from_name(fc, "get_Count", 0);
    if (getCount == NULL || getItem == NULL)
        return 0;
    count = *(int *)mono_object_unbox(mono_runtime_invoke(getCount, forms, NULL, &exc));
    for (i = 0; i < count; i++)
    {
        void *args[1];
        MonoObject *form, *h;
        intptr_t hwnd;
        args[0] = &i;
        exc = NULL;
        form = mono_runtime_invoke(getItem, forms, args, &exc);
        if (exc != NULL || form == NULL)
            continue;
        if (getHandle == NULL)
            getHandle = swf_method("Control", "get_Handle", 0);
        if (getHandle == NULL)
            return 0;
        h = mono_runtime_invoke(getHandle, form, NULL, &exc);
        if (exc != NULL || h == NULL)
            continue;
        hwnd = *(intptr_t *)mono_object_unbox(h);
        if (!proc(hwnd, lParam))
            break;
    }
    return 1;
}

static intptr_t s_hooks[256];

intptr_t SetWindowsHookEx(int idHook, void *proc, intptr_t hMod, unsigned int threadId)
{
    int i;
    pthread_mutex_lock(&s_lock);
    for (i = 0; i < 256; i++)
    {
        if (s_hooks[i] == 0)
        {
            s_hooks[i] = (intptr_t)proc;
            break;
        }
    }
    pthread_mutex_unlock(&s_lock);
    return i < 256 ? (intptr_t)(0x4000 + i) : 0;
}

int UnhookWindowsHookEx(intptr_t hhk)
{
    int i = (int)(hhk - 0x4000);
    int ok = 0;
    pthread_mutex_lock(&s_lock);
    if (i >= 0 && i < 256 && s_hooks[i] != 0)
    {
        s_hooks[i] = 0;
        ok = 1;
    }
    pthread_mutex_unlock(&s_lock);
    return ok;
}

intptr_t CallNextHookEx(intptr_t hhk, int nCode, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

short GetKeyState(int vk)
{
    MonoMethod *m = swf_method("Control", "get_ModifierKeys", 0);
    MonoObject *exc = NULL;
    MonoObject *ret;
    int keys, mask = 0;
    if (vk == 0x10 || vk == 0xA0 || vk == 0xA1)
        mask = 0x10000; /* Keys.Shift: VK_SHIFT, VK_LSHIFT, VK_RSHIFT */
    else if (vk == 0x11 || vk == 0xA2 || vk == 0xA3)
        mask = 0x20000; /* Keys.Control: VK_CONTROL, VK_LCONTROL, VK_RCONTROL */
    else if (vk == 0x12 || vk == 0xA4 || vk == 0xA5)
        mask = 0x40000; /* Keys.Alt: VK_MENU, VK_LMENU, VK_RMENU */
    if (m == NULL || mask == 0)
        return 0;
    ret = mono_runtime_invoke(m, NULL, NULL, &exc);
    if (exc != NULL || ret == NULL)
        return 0;
    keys = *(int *)mono_object_unbox(ret);
    return (keys & mask) ? (short)0x8000 : 0;
}

int GetUserName(char *buf, unsigned int *size)
{
    const char *name = getenv("USER");
    struct passwd *pw;
    size_t n;
    if (name == NULL)
    {
        pw = getpwuid(getuid());
        name = pw ? pw->pw_name : "user";
    }
    n = strlen(name);
    if (size == NULL || buf == NULL || *size < n + 1)
    {
        if (size != NULL)
            *size = (unsigned int)(n + 1);
        return 0;
    }
    memcpy(buf, name, n + 1);
    *size = (unsigned int)(n + 1);
    return 1;
}

/*
 * advapi32 registry calls (RegOpenKeyEx, RegCreateKeyEx, RegQueryValueEx, RegSetValueEx,
 * RegCloseKey) for the predefined HKEY_LOCAL_MACHINE / HKEY_CURRENT_USER roots: they go to Mono's
 * own registry (Microsoft.Win32.Registry), the same store the managed Registry class uses. A key
 * handle is a GC handle of the RegistryKey. Values are REG_SZ (1) strings or REG_BINARY (3) bytes.
 */
#include <mono/metadata/appdomain.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MORE_DATA 234

static MonoImage *corlib_image(void)
{
    return mono_get_corlib();
}

static MonoClass *registry_class(const char *name)
{
    return mono_class_from_name(corlib_image(), "Microsoft.Win32", name);
}

static MonoObject *root_key(uintptr_t hKey)
{
    MonoClass *reg = registry_class("Registry");
    MonoClassField *f;
    MonoObject *value = NULL;
    const char *field = NULL;
    if (hKey == 0x80000002u) field = "LocalMachine";
    else if (hKey == 0x80000001u) field = "CurrentUser";
    if (reg == NULL || field == NULL)
        return NULL;
    mono_class_init(reg);
    f = mono_class_get_field_from_name(reg, field);
    if (f == NULL)
        return NULL;
    mono_field_static_get_value(mono_class_vtable(mono_domain_get(), reg), f, &value);
    return value;
}

static MonoObject *key_of(uintptr_t h)
{
    if (h >= 0x80000000u)
        return root_key(h);
    return h ? mono_gchandle_get_target((uint32_t)h) : NULL;
}

static int open_key(uintptr_t hKey, const char *subKey, int create, uintptr_t *result)
{
    MonoObject *parent = key_of(hKey);
    MonoObject *exc = NULL;
    MonoObject *key;
    MonoMethod *m;
    void *args[2];
    MonoBoolean writable = 1;
    if (parent == NULL)
        return ERROR_FILE_NOT_FOUND;
    if (create)
    {
        m = mono_class_get_method_from_name(registry_class("RegistryKey"), "CreateSubKey", 1);
        args[0] = mono_string_new(mono_domain_get(), subKey);
    }
    else
    {
        m = mono_class_get_method_from_name(registry_class("RegistryKey"), "OpenSubKey", 2);
        args[0] = mono_string_new(mono_domain_get(), subKey);
        args[1] = &writable;
    }
    key = mono_runtime_invoke(m, parent, args, &exc);
    if (exc != NULL || key == NULL)
        return ERROR_FILE_NOT_FOUND;
    *result = mono_gchandle_new(key, 0);
    return ERROR_SUCCESS;
}

int RegOpenKeyEx(uintptr_t hKey, const char *subKey, int options, int sam, uintptr_t *result)
{
    *result = 0;
    return open_key(hKey, subKey, 0, result);
}

int RegCreateKeyEx(uintptr_t hKey, const char *subKey, unsigned int reserved, const char *cls, int options, int sam, void *security, uintptr_t *result, uintptr_t *disposition)
{
    *result = 0;
    if (disposition) *disposition = 0;
    return open_key(hKey, subKey, 1, result);
}

unsigned int RegQueryValueEx(uintptr_t h, const char *name, unsigned int reserved, unsigned int *type, unsigned char *data, unsigned int *size)
{
    MonoObject *key = key_of(h);
    MonoMethod *m = mono_class_get_method_from_name(registry_class("RegistryKey"), "GetValue", 1);
    MonoObject *exc = NULL, *value;
    void *args[1];
    MonoClass *vc;
    if (key == NULL || m == NULL)
        return ERROR_FILE_NOT_FOUND;
    args[0] = mono_string_new(mono_domain_get(), name ? name : "");
    value = mono_runtime_invoke(m, key, args, &exc);
    if (exc != NULL || value == NULL)
        return ERROR_FILE_NOT_FOUND;
    vc = mono_object_get_class(value);
    if (vc == mono_get_string_class())
    {
        char *s = mono_string_to_utf8((MonoString *)value);
        unsigned int n = (unsigned int)strlen(s) + 1;
        if (type) *type = 1;
        if (data == NULL || *size < n) { *size = n; mono_free(s); return data == NULL ? ERROR_SUCCESS : ERROR_MORE_DATA; }
        memcpy(data, s, n); *size = n; mono_free(s);
        return ERROR_SUCCESS;
    }
    if (mono_class_get_rank(vc) == 1)
    {
        MonoArray *arr = (MonoArray *)value;
        unsigned int n = (unsigned int)mono_array_length(arr);
        if (type) *type = 3;
        if (data == NULL || *size < n) { *size = n; return data == NULL ? ERROR_SUCCESS : ERROR_MORE_DATA; }
        memcpy(data, mono_array_addr(arr, unsigned char, 0), n); *size = n;
        return ERROR_SUCCESS;
    }
    return ERROR_FILE_NOT_FOUND;
}

unsigned int RegSetValueEx(uintptr_t h, const char *name, unsigned int reserved, unsigned int type, const unsigned char *data, int size)
{
    MonoObject *key = key_of(h);
    MonoMethod *m = mono_class_get_method_from_name(registry_class("RegistryKey"), "SetValue", 2);
    MonoObject *exc = NULL;
    void *args[2];
    if (key == NULL || m == NULL)
        return ERROR_FILE_NOT_FOUND;
    args[0] = mono_string_new(mono_domain_get(), name ? name : "");
    if (type == 1)
    {
        args[1] = mono_string_new(mono_domain_get(), (const char *)data);
    }
    else
    {
        MonoArray *arr = mono_array_new(mono_domain_get(), mono_get_byte_class(), size);
        memcpy(mono_array_addr(arr, unsigned char, 0), data, size);
        args[1] = arr;
    }
    mono_runtime_invoke(m, key, args, &exc);
    return exc == NULL ? ERROR_SUCCESS : ERROR_FILE_NOT_FOUND;
}

int RegCloseKey(uintptr_t h)
{
    MonoObject *key;
    MonoMethod *m;
    MonoObject *exc = NULL;
    if (h == 0 || h >= 0x80000000u)
        return ERROR_SUCCESS;
    key = mono_gchandle_get_target((uint32_t)h);
    m = mono_class_get_method_from_name(registry_class("RegistryKey"), "Close", 0);
    if (key != NULL && m != NULL)
        mono_runtime_invoke(m, key, NULL, &exc);
    mono_gchandle_free((uint32_t)h);
    return ERROR_SUCCESS;
}
