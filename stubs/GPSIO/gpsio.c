/*
 * Stand-in for GPSIO.dll, the native GPS library of SpeedOMeter (built here as libGPSIO.so and
 * found by Mono for DllImport("GPSIO.dll")). It exports the functions that GPSWrapper.cs declares,
 * plus PeekPostedMessage for the MessageWindow stand-in. It reads NMEA (RMC and GGA) from a device
 * or file, computes the sensors, keeps the settings in memory and the INI file on disk. The widget
 * renderer is not rebuilt: nothing is drawn.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <fcntl.h>
#include <locale.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define WND_MESSAGE_ID 0x8001u
#define NO_BAUD_RATE (-9999)
#define SWIPE_DISTANCE 20
#define QUEUE_SIZE 64

/* settings */
static char g_port[256];
static int g_baud = NO_BAUD_RATE;
static int g_use_api = 1;
static int g_always_on, g_invert_vert, g_invert_horz, g_invert_color, g_invert_orient;
static int g_widget = -1;
static intptr_t g_render_window;

/* source */
static intptr_t g_callback;
static int g_started;
static int g_fd = -1;
static char g_line[512];
static size_t g_line_len;

/* readings */
static int g_valid;
static double g_speed, g_max_speed, g_distance, g_lat, g_lon, g_alt, g_course;
static int g_have_last;
static double g_last_lat, g_last_lon;

/* posted messages */
static struct { intptr_t hwnd; uint32_t msg; intptr_t wparam, lparam; } g_queue[QUEUE_SIZE];
static int g_queue_head, g_queue_count;

/* mouse */
static int g_down_x, g_down_y, g_mouse_down;

enum { SPEED, MAX_SPEED, DISTANCE, LATITUDE, LONGITUDE, ALTITUDE, AZIMUTH, CURRENT_TIME, SENSORS };
static const char *g_sensor_names[SENSORS][2] = {
    { "Speed", "Скорость" }, { "Max speed", "Макс. скорость" }, { "Distance", "Пробег" },
    { "Latitude", "Широта" }, { "Longitude", "Долгота" }, { "Altitude", "Высота" },
    { "Azimuth", "Азимут" }, { "Current time", "Текущее время" } };
static const char *g_widget_names[][2] = { { "Speedometer", "Спидометр" }, { "Compass", "Компас" } };
#define WIDGETS ((int)(sizeof(g_widget_names) / sizeof(g_widget_names[0])))

int IsRussianLocale(void)
{
    const char *vars[] = { "LC_ALL", "LC_MESSAGES", "LANG" };
    for (int i = 0; i < 3; i++) {
        const char *v = getenv(vars[i]);
        if (v && *v)
            return strncmp(v, "ru", 2) == 0;
    }
    return 0;
}

/* Copies str into the caller's buffer, always NUL-terminated, and returns its length. */
static int copy_out(char *buf, int len, const char *str)
{
    if (!buf || len <= 0)
        return 0;
    size_t n = strlen(str);
    if (n >= (size_t)len) {
        n = len - 1;
        while (n > 0 && ((unsigned char)str[n] & 0xC0) == 0x80)
            n--; /* do not cut a UTF-8 character in two */
    }
    memcpy(buf, str, n);
    buf[n] = 0;
    return (int)n;
}

/* printf in the C locale, whatever locale the host process set */
static void format_c(char *buf, size_t len, const char *fmt, double value)
{
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    locale_t old = uselocale(c);
    snprintf(buf, len, fmt, value);
    uselocale(old);
    freelocale(c);
}

static double parse_c(const char *str)
{
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    double value = strtod_l(str, NULL, c);
    freelocale(c);
    return value;
}

static void post_message(uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    if (g_queue_count == QUEUE_SIZE) { /* drop the oldest */
        g_queue_head = (g_queue_head + 1) % QUEUE_SIZE;
        g_queue_count--;
    }
    int i = (g_queue_head + g_queue_count) % QUEUE_SIZE;
    g_queue[i].hwnd = g_callback;
    g_queue[i].msg = msg;
    g_queue[i].wparam = wparam;
    g_queue[i].lparam = lparam;
    g_queue_count++;
}

/* ---- source ---- */

static speed_t baud_constant(int baud)
{
    switch (baud) {
    case 300: return B300; case 2400: return B2400; case 4800: return B4800;
    case 9600: return B9600; case 19200: return B19200; case 38400: return B38400;
    case 57600: return B57600; case 115200: return B115200;
    default: return 0;
    }
}

static void close_source(void)
{
    if (g_fd >= 0)
        close(g_fd);
    g_fd = -1;
    g_line_len = 0;
}

static void open_source(void)
{
    const char *path = g_use_api ? getenv("GPSIO_API_DEVICE") : g_port;
    close_source();
    g_valid = g_have_last = 0; /* a new source has no fix yet */
    if (!path || !*path)
        return;
    g_fd = open(path, O_RDONLY | O_NOCTTY | O_NONBLOCK);
    if (g_fd < 0)
        return;
    struct termios tio;
    if (isatty(g_fd) && tcgetattr(g_fd, &tio) == 0) {
        cfmakeraw(&tio);
        speed_t speed = baud_constant(g_baud);
        if (speed) {
            cfsetispeed(&tio, speed);
            cfsetospeed(&tio, speed);
        }
        tcsetattr(g_fd, TCSANOW, &tio);
    }
}

static void reopen_if_started(void)
{
    if (g_started)
        open_source();
}

/* ---- NMEA ---- */

static int checksum_ok(const char *s)
{
    const char *star = strchr(s, '*');
    if (s[0] != '$' || !star || !isxdigit((unsigned char)star[1]) || !isxdigit((unsigned char)star[2]))
        return 0;
    unsigned sum = 0;
    for (const char *p = s + 1; p < star; p++)
        sum ^= (unsigned char)*p;
    return sum == (unsigned)strtoul((char[]){ star[1], star[2], 0 }, NULL, 16);
}

/* Splits the sentence (up to '*') at commas in place; returns the count of fields. */
static int split_fields(char *s, char **fields, int max)
{
    int n = 0;
    char *star = strchr(s, '*');
    if (star)
        *star = 0;
    fields[n++] = s;
    for (char *p = s; *p && n < max; p++)
        if (*p == ',') {
            *p = 0;
            fields[n++] = p + 1;
        }
    return n;
}

/* ddmm.mmmm plus hemisphere to signed degrees */
static double nmea_degrees(const char *value, const char *hemisphere)
{
    double v = parse_c(value);
    double deg = floor(v / 100.0);
    deg += (v - deg * 100.0) / 60.0;
    return (*hemisphere == 'S' || *hemisphere == 'W') ? -deg : deg;
}

static double great_circle_km(double lat1, double lon1, double lat2, double lon2)
{
    const double rad = M_PI / 180.0;
    double dlat = (lat2 - lat1) * rad, dlon = (lon2 - lon1) * rad;
    double a = sin(dlat / 2) * sin(dlat / 2) + cos(lat1 * rad) * cos(lat2 * rad) * sin(dlon / 2) * sin(dlon / 2);
    return 2 * 6371.0 * atan2(sqrt(a), sqrt(1 - a));
}

static void parse_sentence(char *s)
{
    if (!checksum_ok(s) || strlen(s) < 6 || s[1] != 'G' || (s[2] != 'P' && s[2] != 'N'))
        return;
    char *f[32];
    int n = split_fields(s, f, 32);
    if (strcmp(f[0] + 3, "RMC") == 0 && n >= 9) {
        g_valid = f[2][0] == 'A' && *f[3] && *f[5];
        if (g_valid) {
            g_lat = nmea_degrees(f[3], f[4]);
            g_lon = nmea_degrees(f[5], f[6]);
            g_speed = parse_c(f[7]) * 1.852; /* knots to km/h */
            if (*f[8])
                g_course = parse_c(f[8]);
            if (g_speed > g_max_speed)
                g_max_speed = g_speed;
            if (g_have_last)
                g_distance += great_circle_km(g_last_lat, g_last_lon, g_lat, g_lon);
            g_last_lat = g_lat;
            g_last_lon = g_lon;
            g_have_last = 1;
        }
    } else if (strcmp(f[0] + 3, "GGA") == 0 && n >= 10) {
        if (atoi(f[6]) == 0 || !*f[2] || !*f[4]) {
            g_valid = 0;
        } else {
            g_lat = nmea_degrees(f[2], f[3]);
            g_lon = nmea_degrees(f[4], f[5]);
            g_alt = parse_c(f[9]);
        }
    } else {
        return;
    }
    post_message(WND_MESSAGE_ID, 0, 0);
}

static void read_source(void)
{
    if (g_started && g_fd < 0)
        open_source();
    if (g_fd < 0)
        return;
    char buf[1024];
    for (;;) {
        ssize_t got = read(g_fd, buf, sizeof(buf));
        if (got == 0 || (got < 0 && (errno == EAGAIN || errno == EINTR)))
            return; /* no data yet */
        if (got < 0) {
            close_source(); /* the device went away: try again on the next call */
            return;
        }
        for (ssize_t i = 0; i < got; i++) {
            char c = buf[i];
            if (c == '\r' || c == '\n') {
                g_line[g_line_len] = 0;
                if (g_line_len)
                    parse_sentence(g_line);
                g_line_len = 0;
            } else if (g_line_len < sizeof(g_line) - 1) {
                g_line[g_line_len++] = c;
            }
        }
    }
}

/* ---- message callback ---- */

uint32_t GetWndMessageID(void) { return WND_MESSAGE_ID; }

void StartCallBack(intptr_t hwnd)
{
    g_callback = hwnd;
    g_started = 1;
    open_source();
}

void StopCallBack(void)
{
    g_started = 0;
    close_source();
}

int PeekPostedMessage(intptr_t hwnd, uint32_t *msg, intptr_t *wparam, intptr_t *lparam)
{
    read_source();
    for (int k = 0; k < g_queue_count; k++) {
        int i = (g_queue_head + k) % QUEUE_SIZE;
        if (g_queue[i].hwnd != hwnd)
            continue;
        *msg = g_queue[i].msg;
        *wparam = g_queue[i].wparam;
        *lparam = g_queue[i].lparam;
        for (; k < g_queue_count - 1; k++) /* close the gap */
            g_queue[(g_queue_head + k) % QUEUE_SIZE] = g_queue[(g_queue_head + k + 1) % QUEUE_SIZE];
        g_queue_count--;
        return 1;
    }
    return 0;
}

/* ---- settings ---- */

int GetComPortSpeed(void) { return g_baud; }
void SetComPortSpeed(int baud) { g_baud = baud; }
int GetComPortName(char *buf, int len) { return copy_out(buf, len, g_port); }

void SetComPortName(const char *port)
{
    snprintf(g_port, sizeof(g_port), "%s", port ? port : "");
    if (!g_use_api)
        reopen_if_started();
}

int IsUseGPSAPI(void) { return g_use_api; }

void SetUseGPSAPI(int use)
{
    if ((use != 0) == g_use_api)
        return;
    g_use_api = use != 0;
    reopen_if_started();
}

int IsAlwaysTurnOn(void) { return g_always_on; }
void SetAlwaysTurnOn(int value) { g_always_on = value != 0; }
int GetInvertVert(void) { return g_invert_vert; }
void SetInvertVert(int value) { g_invert_vert = value != 0; }
int GetInvertHorz(void) { return g_invert_horz; }
void SetInvertHorz(int value) { g_invert_horz = value != 0; }
int GetInvertColor(void) { return g_invert_color; }
void SetInvertColor(int value) { g_invert_color = value != 0; }
int GetInvertOrient(void) { return g_invert_orient; }
void SetInvertOrient(int value) { g_invert_orient = value != 0; }

/* ---- sensors ---- */

int GetSensorsCount(void) { return SENSORS; }

int GetSensorName(int index, char *buf, int len)
{
    if (index < 0 || index >= SENSORS)
        return copy_out(buf, len, "");
    return copy_out(buf, len, g_sensor_names[index][IsRussianLocale()]);
}

static void format_angle(char *out, size_t len, double value, char positive, char negative)
{
    long seconds = lround(fabs(value) * 3600.0);
    snprintf(out, len, "%ld°%02ld'%02ld''%c", seconds / 3600, seconds / 60 % 60, seconds % 60,
             value < 0 ? negative : positive);
}

int GetSensorValue(int index, char *buf, int len)
{
    int ru = IsRussianLocale();
    char out[64] = "", num[32];
    if (index < 0 || index >= SENSORS)
        return copy_out(buf, len, "");
    if (!g_valid && index != MAX_SPEED && index != DISTANCE && index != CURRENT_TIME)
        return copy_out(buf, len, ru ? "Нет сигнала" : "No signal");
    switch (index) {
    case SPEED:
    case MAX_SPEED:
        format_c(num, sizeof(num), "%.1f", index == SPEED ? g_speed : g_max_speed);
        snprintf(out, sizeof(out), "%s %s", num, ru ? "км/ч" : "km/h");
        break;
    case DISTANCE:
        format_c(num, sizeof(num), "%.2f", g_distance);
        snprintf(out, sizeof(out), "%s %s", num, ru ? "км" : "km");
        break;
    case LATITUDE: format_angle(out, sizeof(out), g_lat, 'N', 'S'); break;
    case LONGITUDE: format_angle(out, sizeof(out), g_lon, 'E', 'W'); break;
    case ALTITUDE:
        format_c(num, sizeof(num), "%.0f", g_alt);
        snprintf(out, sizeof(out), "%s %s", num, ru ? "м" : "m");
        break;
    case AZIMUTH: format_c(out, sizeof(out), "%.0f°", g_course); break;
    case CURRENT_TIME: {
        time_t now = time(NULL);
        struct tm tm;
        localtime_r(&now, &tm);
        strftime(out, sizeof(out), "%H:%M:%S", &tm);
        break;
    }
    }
    return copy_out(buf, len, out);
}

void ResetSensorValue(int index)
{
    if (index == MAX_SPEED)
        g_max_speed = 0;
    else if (index == DISTANCE)
        g_distance = 0;
}

int IsSensorSaveable(int index) { return index == MAX_SPEED || index == DISTANCE; }

int GetSensorRegistryString(int index, char *buf, int len)
{
    char num[32] = "";
    if (IsSensorSaveable(index))
        format_c(num, sizeof(num), "%.3f", index == MAX_SPEED ? g_max_speed : g_distance);
    return copy_out(buf, len, num);
}

void SetSensorRegistryString(int index, const char *value)
{
    double v = value ? parse_c(value) : 0;
    if (index == MAX_SPEED)
        g_max_speed = v;
    else if (index == DISTANCE)
        g_distance = v;
}

/* ---- widgets and mouse ---- */

int GetWidgetsCount(void) { return WIDGETS; }

int GetWidgetName(int index, char *buf, int len)
{
    if (index < 0 || index >= WIDGETS)
        return copy_out(buf, len, "");
    return copy_out(buf, len, g_widget_names[index][IsRussianLocale()]);
}

intptr_t GetRenderWindow(void) { return g_render_window; }
void SetRenderWindow(intptr_t hwnd) { g_render_window = hwnd; }
int GetCurRenderWidget(void) { return g_widget; }
void SetCurRenderWidget(int index) { g_widget = index; }

void OnClick(intptr_t hwnd, int x, int y) { (void)hwnd; (void)x; (void)y; }
void OnDoubleClick(void) {}
void OnMouseMove(intptr_t hwnd, int x, int y) { (void)hwnd; (void)x; (void)y; }

void OnMouseDown(intptr_t hwnd, int x, int y)
{
    (void)hwnd;
    g_down_x = x;
    g_down_y = y;
    g_mouse_down = 1;
}

/* A horizontal swipe pages: right to left is command 2 (next), left to right command 1 (prev). */
void OnMouseUp(intptr_t hwnd, int x, int y)
{
    (void)hwnd;
    (void)y;
    if (!g_mouse_down)
        return;
    g_mouse_down = 0;
    int dx = x - g_down_x;
    if (abs(dx) >= SWIPE_DISTANCE && abs(dx) > abs(y - g_down_y))
        post_message(WND_MESSAGE_ID, 0, dx < 0 ? 2 : 1);
}

/* ---- INI file ---- */

typedef struct { char **lines; int count; } ini_t;

static void ini_load(ini_t *ini, const char *file)
{
    ini->lines = NULL;
    ini->count = 0;
    FILE *f = fopen(file, "r");
    if (!f)
        return;
    char *line = NULL;
    size_t cap = 0;
    ssize_t n;
    while ((n = getline(&line, &cap, f)) >= 0) {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r'))
            line[--n] = 0;
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(line);
    }
    free(line);
    fclose(f);
}

static void ini_free(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
    free(ini->lines);
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

/* Is the trimmed line t (changed in place) the header of the section sect? */
static int is_section(char *t, const char *sect)
{
    size_t n = strlen(t);
    if (n < 2 || t[0] != '[' || t[n - 1] != ']')
        return 0;
    t[n - 1] = 0;
    return strcasecmp(trim(t + 1), sect) == 0;
}

/* When the line is key=value for param, returns the value's start in line. */
static const char *key_value(const char *line, const char *param)
{
    const char *eq = strchr(line, '=');
    if (!eq)
        return NULL;
    char tmp[512];
    snprintf(tmp, sizeof(tmp), "%.*s", (int)(eq - line), line);
    if (strcasecmp(trim(tmp), param) != 0)
        return NULL;
    eq++;
    while (*eq == ' ' || *eq == '\t')
        eq++;
    return eq;
}

/* Finds the key's line in the section: returns its index, or -1 with *end set to where the
 * section ends (-1 when there is no such section). */
static int ini_find(const ini_t *ini, const char *sect, const char *param, int *end)
{
    int in = 0;
    *end = -1;
    for (int i = 0; i < ini->count; i++) {
        char tmp[512];
        snprintf(tmp, sizeof(tmp), "%s", ini->lines[i]);
        char *t = trim(tmp);
        if (t[0] == '[') {
            if (in)
                return -1;
            in = is_section(t, sect);
            if (in)
                *end = i + 1;
            continue;
        }
        if (in) {
            if (*t)
                *end = i + 1;
            if (key_value(ini->lines[i], param))
                return i;
        }
    }
    return -1;
}

int GetIniFileValue(char *buf, int len, const char *sect, const char *param, const char *file)
{
    ini_t ini;
    int end, result = 0;
    copy_out(buf, len, "");
    if (!sect || !param || !file)
        return 0;
    ini_load(&ini, file);
    int i = ini_find(&ini, sect, param, &end);
    if (i >= 0) {
        char tmp[512];
        snprintf(tmp, sizeof(tmp), "%s", key_value(ini.lines[i], param));
        result = copy_out(buf, len, trim(tmp));
    }
    ini_free(&ini);
    return result;
}

void SetIniFileValue(const char *sect, const char *param, const char *value, const char *file)
{
    ini_t ini;
    int end;
    if (!sect || !param || !file)
        return;
    ini_load(&ini, file);
    char *line;
    if (asprintf(&line, "%s=%s", param, value ? value : "") < 0) {
        ini_free(&ini);
        return;
    }
    int i = ini_find(&ini, sect, param, &end);
    if (i >= 0) {
        free(ini.lines[i]);
        ini.lines[i] = line;
    } else {
        int extra = end < 0 ? 2 : 1;
        ini.lines = realloc(ini.lines, sizeof(char *) * (ini.count + extra));
        if (end < 0) {
            asprintf(&ini.lines[ini.count++], "[%s]", sect);
            end = ini.count;
        }
        memmove(ini.lines + end + 1, ini.lines + end, sizeof(char *) * (ini.count - end));
        ini.lines[end] = line;
        ini.count++;
    }
    FILE *f = fopen(file, "w");
    if (f) {
        for (int k = 0; k < ini.count; k++)
            fprintf(f, "%s\n", ini.lines[k]);
        fclose(f);
    }
    ini_free(&ini);
}
