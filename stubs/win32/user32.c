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
 * - GetUserName: the login name of the process's user.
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
