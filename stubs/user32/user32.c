/*
 * Stand-in for the two user32.dll entry points ImeControl imports (SetWindowLongPtr and
 * CallWindowProc), for systems without Windows. Setting the window procedure of the game's SDL
 * window keeps the procedure; from then on the window's SDL key and text events reach it as
 * WM_KEYDOWN, WM_KEYUP and WM_CHAR. Input-method composition (imm32) does not happen here.
 */
#include <stdint.h>
#include <SDL.h>

#define GWL_WNDPROC (-4)
#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101
#define WM_CHAR 0x0102

typedef intptr_t (*WNDPROC)(void *hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam);

static SDL_Window *window;
static WNDPROC proc;
static intptr_t scancode;

/* The Windows virtual-key code of an SDL key, or 0 when the key has none here. */
static intptr_t virtual_key(SDL_Keycode key)
{
	if (key >= SDLK_a && key <= SDLK_z)
		return 'A' + (key - SDLK_a);
	if (key >= SDLK_0 && key <= SDLK_9)
		return key;
	switch (key) {
	case SDLK_BACKSPACE: return 8;
	case SDLK_RETURN: return 13;
	case SDLK_LCTRL: case SDLK_RCTRL: return 17;
	case SDLK_LEFT: return 37;
	case SDLK_RIGHT: return 39;
	case SDLK_DELETE: return 46;
	}
	return 0;
}

/* Sends each UTF-16 unit of a UTF-8 string as WM_CHAR, with a repeat count of 1 and the scan code. */
static void send_chars(const unsigned char *s)
{
	while (*s) {
		uint32_t c = *s++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
		for (; more > 0 && (*s & 0xC0) == 0x80; more--)
			c = (c << 6) | (*s++ & 0x3F);
		if (c >= 0x10000) {
			c -= 0x10000;
			proc(window, WM_CHAR, 0xD800 + (c >> 10), 1 | (scancode << 16));
			c = 0xDC00 + (c & 0x3FF);
		}
		proc(window, WM_CHAR, c, 1 | (scancode << 16));
	}
}

static int SDLCALL watch(void *data, SDL_Event *e)
{
	if (e->type == SDL_KEYDOWN || e->type == SDL_KEYUP) {
		intptr_t key = virtual_key(e->key.keysym.sym);
		if (SDL_GetWindowFromID(e->key.windowID) != window)
			return 0;
		if (e->type == SDL_KEYDOWN)
			scancode = e->key.keysym.scancode;
		if (key != 0)
			proc(window, e->type == SDL_KEYDOWN ? WM_KEYDOWN : WM_KEYUP, key, 1 | (scancode << 16));
	} else if (e->type == SDL_TEXTINPUT && SDL_GetWindowFromID(e->text.windowID) == window) {
		send_chars((const unsigned char *)e->text.text);
	}
	return 0;
}

intptr_t SetWindowLongPtr(void *hwnd, int index, intptr_t value)
{
	intptr_t previous = (intptr_t)proc;
	if (index != GWL_WNDPROC)
		return 0;
	if (proc == NULL)
		SDL_AddEventWatch(watch, NULL);
	window = hwnd;
	proc = (WNDPROC)value;
	return previous;
}

intptr_t CallWindowProc(intptr_t previous, void *hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
	if (previous == 0)
		return 0;
	return ((WNDPROC)previous)(hwnd, msg, wParam, lParam);
}
