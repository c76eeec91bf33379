/*
 * Stand-in for Saitek's DirectOutput driver (DirectOutput.dll) of the X52 Pro joystick: a device
 * that can't be had here. Only the functions the program calls. It serves DIRECTOUTPUT_DEVICES
 * devices (default 1, read at each enumeration), keeps each device's pages, MFD lines and LED values,
 * and prints one line whenever one of them changes, to standard output or appended to the file that
 * DIRECTOUTPUT_LOG names. Strings are UTF-16 and are read as 16-bit units.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0
#define E_INVALIDARG ((int)0x80070057)
#define E_PAGENOTACTIVE ((int)0xFF040001)
#define FLAG_SET_AS_ACTIVE 1

#define MAX_DEVICES 16
#define MAX_PAGES 64
#define LINES 3
#define LEDS 20
#define LINE_UNITS 64

typedef void (*DeviceChangeCallback)(void *device, unsigned char added, void *context);
typedef void (*EnumerateCallback)(void *device, void *context);

struct page
{
	int added;
	unsigned leds[LEDS];
	uint16_t lines[LINES][LINE_UNITS + 1];
};

static struct page pages[MAX_DEVICES][MAX_PAGES];

static int device_count(void)
{
	const char *text = getenv("DIRECTOUTPUT_DEVICES");
	int count = text && *text ? atoi(text) : 1;
	return count < 0 ? 0 : count > MAX_DEVICES ? MAX_DEVICES : count;
}

/* A device's handle points at its row of pages; the device number counts from 1. */
static int device_number(void *device)
{
	long index = (struct page (*)[MAX_PAGES])device - pages;
	return index >= 0 && index < device_count() ? (int)index + 1 : 0;
}

static void say(const char *format, ...)
{
	const char *name = getenv("DIRECTOUTPUT_LOG");
	FILE *out = name && *name ? fopen(name, "a") : stdout;
	va_list args;
	if (!out)
		return;
	va_start(args, format);
	vfprintf(out, format, args);
	va_end(args);
	fputc('\n', out);
	if (out == stdout)
		fflush(out);
	else
		fclose(out);
}

/* UTF-16 units to UTF-8, for printing; surrogate pairs are joined. */
static void to_utf8(const uint16_t *units, char *out)
{
	for (; *units; units++)
	{
		uint32_t c = *units;
		if (c >= 0xD800 && c < 0xDC00 && units[1] >= 0xDC00 && units[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++units - 0xDC00);
		if (c < 0x80)
			*out++ = (char)c;
		else if (c < 0x800)
		{
			*out++ = (char)(0xC0 | c >> 6);
			*out++ = (char)(0x80 | (c & 0x3F));
		}
		else if (c < 0x10000)
		{
			*out++ = (char)(0xE0 | c >> 12);
			*out++ = (char)(0x80 | (c >> 6 & 0x3F));
			*out++ = (char)(0x80 | (c & 0x3F));
		}
		else
		{
			*out++ = (char)(0xF0 | c >> 18);
			*out++ = (char)(0x80 | (c >> 12 & 0x3F));
			*out++ = (char)(0x80 | (c >> 6 & 0x3F));
			*out++ = (char)(0x80 | (c & 0x3F));
		}
	}
	*out = 0;
}

static struct page *find_page(void *device, unsigned page)
{
	int number = device_number(device);
	if (!number || page >= MAX_PAGES || !pages[number - 1][page].added)
		return NULL;
	return &pages[number - 1][page];
}

int DirectOutput_Initialize(const uint16_t *plugin_name)
{
	(void)plugin_name;
	memset(pages, 0, sizeof pages);
	return S_OK;
}

int DirectOutput_Deinitialize(void)
{
	return S_OK;
}

/* No device is plugged in or out here, so the callback is never called. */
int DirectOutput_RegisterDeviceChangeCallback(DeviceChangeCallback callback, void *context)
{
	(void)callback;
	(void)context;
	return S_OK;
}

int DirectOutput_Enumerate(EnumerateCallback callback, void *context)
{
	int count = device_count();
	for (int i = 0; i < count; i++)
		callback(pages[i], context);
	return S_OK;
}

int DirectOutput_AddPage(void *device, unsigned page, const uint16_t *name, unsigned flags)
{
	int number = device_number(device);
	char text[4 * LINE_UNITS + 1];
	if (!number || page >= MAX_PAGES)
		return E_INVALIDARG;
	struct page *p = &pages[number - 1][page];
	memset(p, 0, sizeof *p);
	memset(p->leds, 0xFF, sizeof p->leds);
	p->added = 1;
	to_utf8(name ? name : (const uint16_t *)u"", text);
	say("device %d page %u added \"%s\"%s", number, page, text, flags & FLAG_SET_AS_ACTIVE ? " active" : "");
	return S_OK;
}

int DirectOutput_SetLed(void *device, unsigned page, unsigned index, unsigned value)
{
	struct page *p = find_page(device, page);
	if (!p)
		return E_PAGENOTACTIVE;
	if (index >= LEDS)
		return E_INVALIDARG;
	if (p->leds[index] != value)
	{
		p->leds[index] = value;
		say("device %d page %u led %u = %u", device_number(device), page, index, value);
	}
	return S_OK;
}

int DirectOutput_SetString(void *device, unsigned page, unsigned index, unsigned length, const uint16_t *value)
{
	struct page *p = find_page(device, page);
	uint16_t line[LINE_UNITS + 1];
	char text[4 * LINE_UNITS + 1];
	if (!p)
		return E_PAGENOTACTIVE;
	if (index >= LINES || (length && !value))
		return E_INVALIDARG;
	if (length > LINE_UNITS)
		length = LINE_UNITS;
	memcpy(line, value, length * sizeof *line);
	line[length] = 0;
	if (memcmp(p->lines[index], line, (length + 1) * sizeof *line) != 0)
	{
		memcpy(p->lines[index], line, sizeof line);
		to_utf8(line, text);
		say("device %d page %u line %u = \"%s\"", device_number(device), page, index, text);
	}
	return S_OK;
}
