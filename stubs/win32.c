/*
 * Stand-in for the Windows host calls (user32.dll and WinMM.dll) that the widget makes, so that
 * it runs under Mono on Linux. It is not Windows: it keeps window styles in a table, leaves
 * stacking to the X window manager, shows a window through Windows Forms itself and plays no
 * sound. Built twice, as libuser32.so and libWinMM.so, beside the exe (see start.sh).
 */
#include <stdio.h>

/* Mono's embedding API, exported by the running mono. */
void *mono_assembly_load_with_partial_name(const char *name, void *status);
void *mono_assembly_get_image(void *assembly);
void *mono_class_from_name(void *image, const char *name_space, const char *name);
void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);

#define MAX_STYLES 256

static struct { void *window; int index; int value; } styles[MAX_STYLES];
static int style_count;

static int find_style(void *window, int index) {
	int i;
	for (i = 0; i < style_count; i++)
		if (styles[i].window == window && styles[i].index == index)
			return i;
	return -1;
}

int GetWindowLong(void *window, int index) {
	int i = find_style(window, index);
	return i < 0 ? 0 : styles[i].value;
}

/* Returns the previous value, as on Windows. */
int SetWindowLong(void *window, int index, int value) {
	int previous, i = find_style(window, index);
	if (i < 0) {
		if (style_count == MAX_STYLES)
			return 0;
		i = style_count++;
		styles[i].window = window;
		styles[i].index = index;
		styles[i].value = 0;
	}
	previous = styles[i].value;
	styles[i].value = value;
	return previous;
}

int SetWindowPos(void *window, int insert_after, int x, int y, int cx, int cy, unsigned flags) {
	fprintf(stderr, "SetWindowPos: window %p to z-order %d (1 bottom, -1 topmost)\n", window, insert_after);
	return 1;
}

/* Shows the form behind the handle with Control.FromHandle(handle).Show(). */
int ShowWindow(void *window, int command) {
	void *image, *control_class, *control;
	void *args[1] = { &window };
	image = mono_assembly_get_image(mono_assembly_load_with_partial_name("System.Windows.Forms", NULL));
	control_class = mono_class_from_name(image, "System.Windows.Forms", "Control");
	control = mono_runtime_invoke(mono_class_get_method_from_name(control_class, "FromHandle", 1), NULL, args, NULL);
	if (control == NULL)
		return 0;
	mono_runtime_invoke(mono_class_get_method_from_name(control_class, "Show", 0), control, NULL, NULL);
	return 1;
}

/* Names the sound asked for and plays none. */
int PlaySound(const char *name, int flags) {
	fprintf(stderr, "PlaySound: %s was asked for (none is played)\n", name);
	return 1;
}
