// Stand-in for the maker's native library ftMscLibEx.dll and the controller it drives: a plain
// simulation for running and testing the program here, not the real library.
//
// Environment variables it reads:
//   FTSTUB_TRACE        trace file: one line per thing the device is told (unset: no trace)
//   FTSTUB_USB_PORT     port of the controller over USB (default COM3; empty: no such port)
//   FTSTUB_BT_PORT      port of the controller over Bluetooth (default COM4; empty: no such port)
//   FTSTUB_OTHER_PORT   a port without the controller (default COM1; empty: no such port)
//   FTSTUB_EXT          number of extension controllers, 0..8 (default 1)
//   FTSTUB_NAME         name of the master controller (default "ROBO TX-1")
//   FTSTUB_BTADDR, FTSTUB_SERIAL, FTSTUB_FIRMWARE, FTSTUB_HARDWARE, FTSTUB_DLL: controller info
//   FTSTUB_INPUTS       values of I1..I8, comma separated (default all 0)
//   FTSTUB_BUTTONS      display buttons "left,right" (default "0,0")
//   FTSTUB_BT_DEVICES   Bluetooth devices in range, "name=AA:BB:CC:DD:EE:FF;name=..."
//
// Build: gcc -shared -fPIC -O2 -Wall -pthread -o libftMscLibEx.so stubs/ftMscLibEx.c

#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

// --- error and status codes

#define SUCCESS				0
#define FTLIB_ERR_FAILED		0xE0001000u
#define FTLIB_ERR_TIMEOUT		0xE000100Cu
#define FTLIB_ERR_INVALID_PARAM		0xE0001018u
#define FTLIB_ERR_DEVICE_NOT_OPEN	0xE0001103u
#define FTLIB_ERR_THREAD_IS_RUNNING	0xE00012A5u
#define FTLIB_ERR_THREAD_NOT_RUNNING	0xE00012A6u
#define FTLIB_ERR_UPLOAD_FILE_READ_ERR	0xE0001401u
#define FTLIB_ERR_UPLOAD_START		0xE0001403u
#define FTLIB_ERR_UPLOAD_DONE		0xE0001409u
#define FTLIB_ERR_OPEN_COM		0xE0001906u
#define FTLIB_FWUPD_UPLOAD_START	0xE0003000u
#define FTLIB_FWUPD_UPLOAD_DONE		0xE0003001u
#define FTLIB_FWUPD_ERR_FILE_READ	0xE0003005u
#define FTLIB_FWUPD_STARTING		0xE0003007u
#define FTLIB_FWUPD_FINISHED		0xE0003008u
#define FTLIB_FWUPD_IZ_STEPS		0xE000300Cu
#define FTLIB_FWUPD_STEP		0xE000300Du
#define FTLIB_BT_INVALID_CONIDX		0xE0004000u
#define FTLIB_BT_CON_WAIT_BUSY		0xE0004005u

// Bluetooth connection status and scan status, reported through the callbacks
enum { BT_SUCCESS = 0, BT_CON_EXIST = 1, BT_CON_SETUP = 2, BT_CON_TIMEOUT = 6, BT_CON_INVALID = 7, BT_CON_RELEASE = 8,
	BT_LISTEN_ACTIVE = 9, BT_RECEIVE_ACTIVE = 10, BT_MSG_INDICATION = 13, BT_BTADDR_BUSY = 15 };
enum { SCAN_START = 1, SCAN_RESULT = 2, SCAN_BUSY = 3, SCAN_END = 5 };

// --- structs and callbacks

#pragma pack(push, 2)
typedef struct { uint16_t chanIdx; uint16_t status; } BtCBStatus;
typedef struct { uint16_t chanIdx; uint16_t status; uint16_t msglen; char msg[16]; } BtMsgStatus;
typedef struct { uint16_t status; uint8_t BtAddr[6]; uint8_t dummy_1[2]; char BtName[17]; uint8_t dummy_2[3]; } BtScanResult;
typedef struct { uint16_t ConState; uint16_t IsListen; uint16_t IsRead; uint16_t Signal; } BtTAStatus;
#pragma pack(pop)

_Static_assert(sizeof(BtCBStatus) == 4, "BtCBStatus must be 4 bytes");
_Static_assert(sizeof(BtMsgStatus) == 22, "BtMsgStatus must be 22 bytes");
_Static_assert(sizeof(BtScanResult) == 30, "BtScanResult must be 30 bytes");
_Static_assert(sizeof(BtTAStatus) == 8, "BtTAStatus must be 8 bytes");

typedef void (*CbMotorReached)(uint32_t shmId, uint32_t idx);
typedef void (*CbBtScan)(BtScanResult *data);
typedef void (*CbBtStat)(BtCBStatus *data);
typedef void (*CbBtMsg)(BtMsgStatus *data);
typedef void (*CbReport)(uint32_t status);
typedef void (*CbRemCmd)(const char *data, uint32_t len);
typedef void (*CbFwUpd)(uint32_t status, const char *text);
typedef void (*AnyCb)(void);

// --- state

#define MAXCTL		9	// master + up to 8 extensions
#define NCHAN		8	// Bluetooth channels 1..8
#define QLEN		256
#define MAXFILES	16
#define MAXBTDEV	32
#define TEXTLEN		256

typedef struct
{
	char name[17], message[65];
	int32_t uniMode[8], uniDigital[8], out[8];
	int32_t cntMode[4], cnt[4], cntLevel[4];
	int32_t motorOn[4], dutyP[4], dutyM[4], exRun[4], exDist[4];
} Controller;

typedef struct
{
	int conState, isListen, isRead, signal;	// conState: 0 inactive, 1 connecting, 2 connected, 3 disconnecting
	uint8_t addr[6];
	CbBtMsg readCb;
} Channel;

typedef struct { char name[64]; uint32_t size; } File;
typedef struct { char name[17]; uint8_t addr[6]; } BtDevice;

enum { EV_MOTOR, EV_SCAN, EV_BTSTAT, EV_BTMSG, EV_REPORT, EV_REMCMD, EV_FWUPD };
enum { OP_NONE, OP_CONNECT, OP_CONFAIL, OP_RELEASE, OP_SCANEND, OP_ECHO };	// state change applied when due

typedef struct
{
	int64_t due;
	uint64_t seq;
	int kind, op, signal;
	AnyCb cb;
	uint32_t shm, idx, chan, status, len;
	uint8_t addr[6];
	char text[TEXTLEN];
} Event;

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static int threadStarted;
static uint32_t openHdl, lastHdl;
static int taRun, nExt, scanning, progState;	// progState: 0 stopped, 1 running, 2 paused
static Controller ctl[MAXCTL];
static Channel chan[NCHAN + 1];
static File files[2][MAXFILES];	// 0 flash, 1 RAM
static int nFiles[2];
static char info[5][64];	// Bluetooth address, firmware, hardware, serial, dll
static char ports[3][64];
static int nPorts;
static uint32_t trapCycles, trapCallbacks;
static CbMotorReached motorCb;
static Event queue[QLEN], spare;
static int qLen;
static uint64_t qSeq;

static const char *memName[2] = { "flash", "ram" };
static const char *progName[3] = { "stopped", "running", "paused" };

#define LOCK()		pthread_mutex_lock(&mtx)
#define UNLOCK()	pthread_mutex_unlock(&mtx)

// --- helpers

static int64_t nowMs(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (int64_t)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

static const char *env(const char *name, const char *def)
{
	const char *v = getenv(name);
	return v ? v : def;
}

static uint32_t copyStr(char *buf, uint32_t len, const char *s)
{
	uint32_t n = strlen(s);
	if (len == 0)
		return 0;
	if (n > len - 1)
		n = len - 1;
	memcpy(buf, s, n);
	buf[n] = 0;
	return n;
}

static const char *baseName(const char *path)
{
	const char *p = strrchr(path, '/');
	return p ? p + 1 : path;
}

// Comma separated integers; missing ones are 0.
static void envInts(const char *name, const char *def, int32_t *v, int n)
{
	const char *s = env(name, def);
	char *end;
	int i;
	for (i = 0; i < n; i++)
		v[i] = 0;
	for (i = 0; i < n && s; i++)
	{
		v[i] = strtol(s, &end, 10);
		if ((s = strchr(end, ',')))
			s++;
	}
}

static int readBtDevices(BtDevice *dev)
{
	char buf[1024], *tok, *save, *eq;
	int n = 0;
	copyStr(buf, sizeof(buf), env("FTSTUB_BT_DEVICES", "ROBO TX-2=00:13:7B:00:00:02;ROBO TX-3=00:13:7B:00:00:03"));
	for (tok = strtok_r(buf, ";", &save); tok && n < MAXBTDEV; tok = strtok_r(NULL, ";", &save))
	{
		uint8_t *a = dev[n].addr;
		if (!(eq = strrchr(tok, '=')))
			continue;
		*eq = 0;
		if (sscanf(eq + 1, "%2hhx:%2hhx:%2hhx:%2hhx:%2hhx:%2hhx", &a[0], &a[1], &a[2], &a[3], &a[4], &a[5]) == 6)
			copyStr(dev[n++].name, sizeof(dev[0].name), tok);
	}
	return n;
}

// Reads the whole file; -1 when it can't be read.
static long fileSize(const char *path)
{
	char buf[4096];
	FILE *f = fopen(path, "rb");
	long n = 0;
	size_t k;
	if (!f)
		return -1;
	while ((k = fread(buf, 1, sizeof(buf), f)) > 0)
		n += k;
	if (ferror(f))
		n = -1;
	fclose(f);
	return n;
}

static int isOpen(uint32_t fthdl)
{
	return fthdl != 0 && fthdl == openHdl;
}

// Locks and checks the handle and, when n > 0, the controller (0..N) and the index (0..n-1).
// Every export that locks returns through unlockRet() or unlockTrace().
static uint32_t lockCheck(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t n)
{
	LOCK();
	if (!isOpen(fthdl))
		return FTLIB_ERR_DEVICE_NOT_OPEN;
	if (n > 0 && (shmId < 0 || shmId > nExt || idx < 0 || idx >= n))
		return FTLIB_ERR_INVALID_PARAM;
	return SUCCESS;
}

static uint32_t lockOpen(uint32_t fthdl)
{
	return lockCheck(fthdl, 0, 0, 0);
}

// As lockCheck, for the reads through the transfer area.
static uint32_t lockCheckTa(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t n)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, n);
	return r == SUCCESS && !taRun ? FTLIB_ERR_THREAD_NOT_RUNNING : r;
}

static uint32_t lockChan(uint32_t fthdl, uint32_t chanIdx)
{
	uint32_t r = lockOpen(fthdl);
	return r == SUCCESS && (chanIdx < 1 || chanIdx > NCHAN) ? FTLIB_BT_INVALID_CONIDX : r;
}

static uint32_t unlockRet(uint32_t r)
{
	UNLOCK();
	return r;
}

// Writes the trace line when r is SUCCESS (the device was told), then unlocks and returns r.
static uint32_t unlockTrace(uint32_t r, const char *fmt, ...)
{
	const char *path = getenv("FTSTUB_TRACE");
	FILE *f;
	va_list ap;
	if (r == SUCCESS && path && *path && (f = fopen(path, "a")))
	{
		va_start(ap, fmt);
		vfprintf(f, fmt, ap);
		va_end(ap);
		fputc('\n', f);
		fflush(f);
		fclose(f);
	}
	UNLOCK();
	return r;
}

// --- event queue

// Queues an event due after delay ms; when the queue is full it goes to a spare slot and is lost.
static Event *post(int64_t delay, int kind, AnyCb cb)
{
	Event *e = qLen < QLEN ? &queue[qLen++] : &spare;
	memset(e, 0, sizeof(*e));
	e->due = nowMs() + delay;
	e->seq = qSeq++;
	e->kind = kind;
	e->cb = cb;
	return e;
}

static Event *btReport(int64_t delay, CbBtStat cb, uint32_t chanIdx, uint32_t status)
{
	Event *e = post(delay, EV_BTSTAT, (AnyCb)cb);
	e->chan = chanIdx;
	e->status = status;
	return e;
}

// Drops the queued scan events (chanIdx 0) or the queued connect result of channel chanIdx.
static void dropQueued(uint32_t chanIdx)
{
	int i;
	for (i = qLen - 1; i >= 0; i--)
		if (chanIdx == 0 ? queue[i].kind == EV_SCAN
			: queue[i].chan == chanIdx && (queue[i].op == OP_CONNECT || queue[i].op == OP_CONFAIL))
			queue[i] = queue[--qLen];
}

static void apply(Event *e)
{
	Channel *c = &chan[e->chan];
	switch (e->op)
	{
	case OP_CONNECT:
		c->conState = 2;
		c->signal = e->signal;
		break;
	case OP_CONFAIL:
		c->conState = c->signal = 0;
		break;
	case OP_RELEASE:
		c->conState = c->isListen = c->isRead = c->signal = 0;
		break;
	case OP_SCANEND:
		scanning = 0;
		break;
	case OP_ECHO:
		e->cb = c->isRead ? (AnyCb)c->readCb : NULL;
		break;
	}
}

// Moves the due events, in order of due time then insertion, to out and applies their state changes.
static int collect(Event *out)
{
	int64_t now = nowMs();
	int i, best, n = 0;
	for (;;)
	{
		best = -1;
		for (i = 0; i < qLen; i++)
			if (queue[i].due <= now && (best < 0 || queue[i].due < queue[best].due
				|| (queue[i].due == queue[best].due && queue[i].seq < queue[best].seq)))
				best = i;
		if (best < 0)
			return n;
		out[n] = queue[best];
		queue[best] = queue[--qLen];
		apply(&out[n++]);
	}
}

// Calls the event's callback (never with the lock held); returns 1 when one was called.
static int fire(Event *e)
{
	BtCBStatus st = { e->chan, e->status };
	BtMsgStatus msg = { e->chan, e->status, e->len, { 0 } };
	BtScanResult scan = { e->status, { 0 }, { 0 }, { 0 }, { 0 } };
	if (!e->cb)
		return 0;
	switch (e->kind)
	{
	case EV_MOTOR:
		((CbMotorReached)e->cb)(e->shm, e->idx);
		break;
	case EV_SCAN:
		memcpy(scan.BtAddr, e->addr, 6);
		copyStr(scan.BtName, sizeof(scan.BtName), e->text);
		((CbBtScan)e->cb)(&scan);
		break;
	case EV_BTSTAT:
		((CbBtStat)e->cb)(&st);
		break;
	case EV_BTMSG:
		memcpy(msg.msg, e->text, e->len);
		((CbBtMsg)e->cb)(&msg);
		break;
	case EV_REPORT:
		((CbReport)e->cb)(e->status);
		break;
	case EV_REMCMD:
		((CbRemCmd)e->cb)(e->text, e->len);
		break;
	case EV_FWUPD:
		((CbFwUpd)e->cb)(e->status, e->text);
		break;
	}
	return 1;
}

// --- device thread

static void cycle(void)
{
	int s, i, run;
	for (s = 0; s <= nExt; s++)
	{
		Controller *c = &ctl[s];
		for (i = 0; i < 4; i++)
		{
			if (c->exRun[i])
				run = c->dutyP[i] != c->dutyM[i];
			else if (c->motorOn[i])
				run = c->dutyP[i] != c->dutyM[i] && c->dutyP[i] < 4096 && c->dutyM[i] < 4096;
			else
				run = c->out[2 * i] > 0 || c->out[2 * i + 1] > 0;
			if (run)
			{
				c->cnt[i]++;
				c->cntLevel[i] ^= 1;
			}
			if (c->exRun[i] && c->cnt[i] >= c->exDist[i])
			{
				Event *e = post(0, EV_MOTOR, (AnyCb)motorCb);
				c->dutyP[i] = c->dutyM[i] = c->exRun[i] = 0;
				e->shm = s;
				e->idx = i;
			}
		}
	}
	trapCycles++;
}

static void *deviceThread(void *arg)
{
	static Event ev[QLEN];
	struct timespec tick = { 0, 10 * 1000000 };
	int i, n, called;
	(void)arg;
	for (;;)
	{
		nanosleep(&tick, NULL);
		LOCK();
		// ends with the device, so that the program can end (the next open starts it again)
		if (!openHdl)
		{
			threadStarted = 0;
			UNLOCK();
			return NULL;
		}
		if (taRun)
			cycle();
		n = collect(ev);
		UNLOCK();
		for (i = called = 0; i < n; i++)
			called += fire(&ev[i]);
		if (called)
		{
			LOCK();
			trapCallbacks += called;
			UNLOCK();
		}
	}
}

// --- ports and device

int32_t GetAvailableComPorts(int32_t portSelect)
{
	const char *all[3];
	int i;
	LOCK();
	all[0] = env("FTSTUB_OTHER_PORT", "COM1");
	all[1] = env("FTSTUB_USB_PORT", "COM3");
	all[2] = env("FTSTUB_BT_PORT", "COM4");
	for (i = nPorts = 0; i < 3; i++)
		if (*all[i] && (portSelect == 0 || portSelect == i))
			copyStr(ports[nPorts++], sizeof(ports[0]), all[i]);
	return unlockRet(nPorts);
}

uint32_t EnumComPorts(int32_t idx, char *buf, uint32_t len)
{
	LOCK();
	if (idx < 0 || idx >= nPorts)
		return unlockRet(FTLIB_ERR_INVALID_PARAM);
	copyStr(buf, len, ports[idx]);
	return unlockRet(SUCCESS);
}

static void resetDevice(void)
{
	int i, j;
	memset(ctl, 0, sizeof(ctl));
	memset(chan, 0, sizeof(chan));
	nExt = atoi(env("FTSTUB_EXT", "1"));
	nExt = nExt < 0 ? 0 : nExt > MAXCTL - 1 ? MAXCTL - 1 : nExt;
	copyStr(ctl[0].name, sizeof(ctl[0].name), env("FTSTUB_NAME", "ROBO TX-1"));
	for (i = 0; i < MAXCTL; i++)
	{
		if (i > 0)
			snprintf(ctl[i].name, sizeof(ctl[i].name), "ROBO TX-%d", i + 1);
		for (j = 0; j < 4; j++)
			ctl[i].cntMode[j] = 1;
	}
	copyStr(info[0], sizeof(info[0]), env("FTSTUB_BTADDR", "00:13:7B:00:00:01"));
	copyStr(info[1], sizeof(info[1]), env("FTSTUB_FIRMWARE", "1.30.0"));
	copyStr(info[2], sizeof(info[2]), env("FTSTUB_HARDWARE", "C"));
	copyStr(info[3], sizeof(info[3]), env("FTSTUB_SERIAL", "12345678"));
	copyStr(info[4], sizeof(info[4]), env("FTSTUB_DLL", "1.2"));
	nFiles[0] = nFiles[1] = 0;
	taRun = scanning = progState = qLen = 0;
	trapCycles = trapCallbacks = 0;
	motorCb = NULL;
}

uint32_t OpenRoboTxDevice(const char *port, uint32_t *errCode)
{
	const char *usb, *bt, *other;
	uint32_t h;
	pthread_t th;
	LOCK();
	usb = env("FTSTUB_USB_PORT", "COM3");
	bt = env("FTSTUB_BT_PORT", "COM4");
	other = env("FTSTUB_OTHER_PORT", "COM1");
	if (openHdl)
		*errCode = FTLIB_ERR_OPEN_COM;
	else if (*port && (!strcmp(port, usb) || !strcmp(port, bt)))
		*errCode = SUCCESS;
	else if (*port && !strcmp(port, other))
		*errCode = FTLIB_ERR_TIMEOUT;	// no controller answers there
	else
		*errCode = FTLIB_ERR_OPEN_COM;
	if (*errCode != SUCCESS)
		return unlockRet(0);
	resetDevice();
	h = openHdl = ++lastHdl;
	if (!threadStarted && pthread_create(&th, NULL, deviceThread, NULL) == 0)
	{
		pthread_detach(th);
		threadStarted = 1;
	}
	unlockTrace(SUCCESS, "open %s", port);
	return h;
}

uint32_t CloseRoboTxDevice(uint32_t fthdl)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
	{
		taRun = scanning = qLen = 0;
		memset(chan, 0, sizeof(chan));
		openHdl = 0;
	}
	return unlockTrace(r, "close");
}

uint32_t StartTransferArea(uint32_t fthdl)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && taRun)
		r = FTLIB_ERR_THREAD_IS_RUNNING;
	else if (r == SUCCESS)
		taRun = 1;
	return unlockTrace(r, "transfer start");
}

uint32_t StopTransferArea(uint32_t fthdl)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && !taRun)
		r = FTLIB_ERR_THREAD_NOT_RUNNING;
	else if (r == SUCCESS)
		taRun = 0;
	return unlockTrace(r, "transfer stop");
}

uint32_t IsTransferActiv(uint32_t fthdl)
{
	LOCK();
	return unlockRet(isOpen(fthdl) && taRun ? SUCCESS : FTLIB_ERR_THREAD_NOT_RUNNING);
}

uint32_t SetCBMotorReached(uint32_t fthdl, CbMotorReached cb)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
		motorCb = cb;
	return unlockRet(r);
}

// --- device info

uint32_t GetRoboTxSlaveAlive(uint32_t fthdl, int32_t id, int32_t *alive)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
		*alive = id >= 1 && id <= nExt;
	return unlockRet(r);
}

// which: -1 the name, else the index into info[]
static uint32_t getInfo(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len, int which)
{
	if (lockCheck(fthdl, shmId, 0, 1) != SUCCESS)
		return unlockRet(0);
	return unlockRet(copyStr(buf, len, which < 0 ? ctl[shmId].name : info[which]));
}

uint32_t GetRoboTxDevName(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len)
{
	return getInfo(fthdl, shmId, buf, len, -1);
}

uint32_t GetRoboTxBtAddr(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len)
{
	return getInfo(fthdl, shmId, buf, len, 0);
}

uint32_t GetRoboTxFwStr(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len)
{
	return getInfo(fthdl, shmId, buf, len, 1);
}

uint32_t GetRoboTxHwStr(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len)
{
	return getInfo(fthdl, shmId, buf, len, 2);
}

uint32_t GetRoboTxSerialStr(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len)
{
	return getInfo(fthdl, shmId, buf, len, 3);
}

uint32_t GetRoboTxDllStr(uint32_t fthdl, int32_t shmId, char *buf, uint32_t len)
{
	return getInfo(fthdl, shmId, buf, len, 4);
}

uint32_t GetTrapStatistic(uint32_t fthdl, uint32_t *v1, uint32_t *v2, uint32_t *v3, uint32_t *v4,
	uint32_t *v5, uint32_t *v6, uint32_t *v7)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
	{
		*v1 = trapCycles;
		*v2 = trapCallbacks;
		*v3 = *v4 = *v5 = *v6 = *v7 = 0;
	}
	return unlockRet(r);
}

uint32_t ResetTrapStatistic(uint32_t fthdl)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
		trapCycles = trapCallbacks = 0;
	return unlockRet(r);
}

// --- outputs, inputs, counters, display

uint32_t SetHostname(uint32_t fthdl, int32_t shmId, const char *name)
{
	uint32_t r = lockCheck(fthdl, shmId, 0, 1);
	if (r == SUCCESS)
		copyStr(ctl[shmId].name, sizeof(ctl[0].name), name);
	return unlockTrace(r, "name %d %.16s", shmId, name);
}

uint32_t SetRoboTxMessage(uint32_t fthdl, int32_t shmId, const char *msg)
{
	uint32_t r = lockCheck(fthdl, shmId, 0, 1);
	if (r == SUCCESS)
		copyStr(ctl[shmId].message, sizeof(ctl[0].message), msg);
	return unlockTrace(r, "message %d %.64s", shmId, msg);
}

uint32_t SetUniConfig(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t mode, int32_t digital)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, 8);
	if (r == SUCCESS)
	{
		ctl[shmId].uniMode[idx] = mode;
		ctl[shmId].uniDigital[idx] = digital != 0;
	}
	return unlockTrace(r, "uniconfig %d I%d mode=%d digital=%d", shmId, idx + 1, mode, digital != 0);
}

uint32_t SetCntConfig(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t mode)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, 4);
	if (r == SUCCESS)
		ctl[shmId].cntMode[idx] = mode;
	return unlockTrace(r, "cntconfig %d C%d mode=%d", shmId, idx + 1, mode);
}

uint32_t StartCntReset(uint32_t fthdl, int32_t shmId, int32_t idx)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, 4);
	if (r == SUCCESS)
		ctl[shmId].cnt[idx] = 0;
	return unlockTrace(r, "cntreset %d C%d", shmId, idx + 1);
}

uint32_t SetMotorConfig(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t motorOn)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, 4);
	if (r == SUCCESS)
		ctl[shmId].motorOn[idx] = motorOn != 0;
	return unlockTrace(r, "motorconfig %d M%d %s", shmId, idx + 1, motorOn ? "motor" : "output");
}

uint32_t SetMotorValues(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t duty_p, int32_t duty_m)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, 4);
	if (r == SUCCESS)
	{
		ctl[shmId].dutyP[idx] = duty_p;
		ctl[shmId].dutyM[idx] = duty_m;
	}
	return unlockTrace(r, "motor %d M%d %d %d", shmId, idx + 1, duty_p, duty_m);
}

uint32_t SetOutputValues(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t duty)
{
	uint32_t r = lockCheck(fthdl, shmId, idx, 8);
	if (r == SUCCESS)
		ctl[shmId].out[idx] = duty;
	return unlockTrace(r, "output %d O%d %d", shmId, idx + 1, duty);
}

static void startExRun(Controller *c, int i, int32_t duty, int32_t dir, int32_t dist)
{
	c->cnt[i] = 0;
	c->dutyP[i] = dir ? 0 : duty;
	c->dutyM[i] = dir ? duty : 0;
	c->exRun[i] = 1;
	c->exDist[i] = dist;
}

uint32_t StartMotorExCmd(uint32_t fthdl, int32_t shmId, int32_t mIdx, int32_t duty, int32_t mDir,
	int32_t sIdx, int32_t sDir, int32_t dist)
{
	char slave[16] = "none";
	uint32_t r = lockCheck(fthdl, shmId, mIdx, 4);
	if (r == SUCCESS && sIdx != 255 && (sIdx < 0 || sIdx > 3))
		r = FTLIB_ERR_INVALID_PARAM;
	if (r == SUCCESS)
		startExRun(&ctl[shmId], mIdx, duty, mDir, dist);
	if (r == SUCCESS && sIdx != 255)
	{
		startExRun(&ctl[shmId], sIdx, duty, sDir, dist);
		snprintf(slave, sizeof(slave), "M%d", sIdx + 1);
	}
	return unlockTrace(r, "motorex %d M%d duty=%d dir=%d slave=%s dist=%d", shmId, mIdx + 1, duty, mDir, slave, dist);
}

uint32_t StopAllMotorExCmd(uint32_t fthdl, int32_t shmId)
{
	int i;
	uint32_t r = lockCheck(fthdl, shmId, 0, 1);
	for (i = 0; r == SUCCESS && i < 4; i++)
		if (ctl[shmId].exRun[i])
			ctl[shmId].dutyP[i] = ctl[shmId].dutyM[i] = ctl[shmId].exRun[i] = 0;
	return unlockTrace(r, "motorstop %d", shmId);
}

uint32_t GetUniInValue(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t *value)
{
	int32_t v[8];
	uint32_t r = lockCheckTa(fthdl, shmId, idx, 8);
	if (r == SUCCESS)
	{
		envInts("FTSTUB_INPUTS", "", v, 8);
		*value = ctl[shmId].uniDigital[idx] ? v[idx] != 0 : v[idx];
	}
	return unlockRet(r);
}

uint32_t GetCounterValue(uint32_t fthdl, int32_t shmId, int32_t idx, int32_t *edge, int32_t *value)
{
	uint32_t r = lockCheckTa(fthdl, shmId, idx, 4);
	if (r == SUCCESS)
	{
		*value = ctl[shmId].cnt[idx];
		*edge = ctl[shmId].cntMode[idx] == 0 ? !ctl[shmId].cntLevel[idx] : ctl[shmId].cntLevel[idx];
	}
	return unlockRet(r);
}

uint32_t GetDisplayButtons(uint32_t fthdl, int32_t shmId, int32_t *left, int32_t *right)
{
	int32_t v[2];
	uint32_t r = lockCheckTa(fthdl, shmId, 0, 1);
	if (r == SUCCESS)
	{
		envInts("FTSTUB_BUTTONS", "0,0", v, 2);
		*left = v[0];
		*right = v[1];
	}
	return unlockRet(r);
}

// --- bluetooth

static void fillStatus(BtTAStatus *s, int c)
{
	s->ConState = chan[c].conState;
	s->IsListen = chan[c].isListen;
	s->IsRead = chan[c].isRead;
	s->Signal = chan[c].signal;
}

uint32_t GetBtAllStatus(uint32_t fthdl, BtTAStatus *status)
{
	int c;
	uint32_t r = lockCheckTa(fthdl, 0, 0, 0);
	for (c = 1; r == SUCCESS && c <= NCHAN; c++)
		fillStatus(&status[c - 1], c);
	return unlockRet(r);
}

uint32_t GetActBtStatus(int32_t chanIdx, BtTAStatus *status)
{
	LOCK();
	memset(status, 0, sizeof(*status));
	if (!openHdl)
		return unlockRet(FTLIB_ERR_DEVICE_NOT_OPEN);
	if (chanIdx < 1 || chanIdx > NCHAN)
		return unlockRet(FTLIB_BT_INVALID_CONIDX);
	fillStatus(status, chanIdx);
	return unlockRet(SUCCESS);
}

uint32_t StartScanBtDevice(uint32_t fthdl, CbBtScan cb)
{
	BtDevice dev[MAXBTDEV];
	Event *e;
	int i, n;
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && scanning)
	{
		post(0, EV_SCAN, (AnyCb)cb)->status = SCAN_BUSY;
		return unlockRet(FTLIB_BT_CON_WAIT_BUSY);
	}
	if (r != SUCCESS)
		return unlockRet(r);
	n = readBtDevices(dev);
	scanning = 1;
	post(0, EV_SCAN, (AnyCb)cb)->status = SCAN_START;
	for (i = 0; i < n; i++)
	{
		e = post(400 * (i + 1), EV_SCAN, (AnyCb)cb);
		e->status = SCAN_RESULT;
		memcpy(e->addr, dev[i].addr, 6);
		copyStr(e->text, sizeof(e->text), dev[i].name);
	}
	e = post(400 * (n + 1), EV_SCAN, (AnyCb)cb);
	e->status = SCAN_END;
	e->op = OP_SCANEND;
	return unlockTrace(SUCCESS, "bt scan");
}

uint32_t CancelBtScan(uint32_t fthdl)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
	{
		dropQueued(0);
		scanning = 0;
	}
	return unlockTrace(r, "bt cancelscan");
}

uint32_t ConnectBtAddr(uint32_t fthdl, uint32_t chanIdx, const uint8_t *addr, CbBtStat cb)
{
	BtDevice dev[MAXBTDEV];
	Channel *c;
	Event *e;
	int i, n, k = -1, status = -1;
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r != SUCCESS)
		return unlockRet(r);
	c = &chan[chanIdx];
	if (c->conState != 0)	// connected, connecting or disconnecting
		status = c->conState == 2 ? BT_CON_EXIST : c->conState == 1 ? BT_CON_SETUP : BT_CON_RELEASE;
	for (i = 1; i <= NCHAN && status < 0; i++)
		if (i != (int)chanIdx && (chan[i].conState == 1 || chan[i].conState == 2) && !memcmp(chan[i].addr, addr, 6))
			status = BT_BTADDR_BUSY;
	if (status >= 0)
		btReport(50, cb, chanIdx, status);
	else
	{
		n = readBtDevices(dev);
		for (i = 0; i < n && k < 0; i++)
			if (!memcmp(dev[i].addr, addr, 6))
				k = i;
		c->conState = 1;
		memcpy(c->addr, addr, 6);
		e = btReport(300, cb, chanIdx, k >= 0 ? BT_SUCCESS : BT_CON_TIMEOUT);
		e->op = k >= 0 ? OP_CONNECT : OP_CONFAIL;
		e->signal = k >= 0 && 31 - 6 * k > 0 ? 31 - 6 * k : 0;
	}
	return unlockTrace(SUCCESS, "bt connect %u %02X:%02X:%02X:%02X:%02X:%02X", chanIdx,
		addr[0], addr[1], addr[2], addr[3], addr[4], addr[5]);
}

uint32_t DisconBtAddr(uint32_t fthdl, uint32_t chanIdx, CbBtStat cb)
{
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r == SUCCESS && chan[chanIdx].conState == 0)
		btReport(50, cb, chanIdx, BT_CON_INVALID);
	else if (r == SUCCESS && chan[chanIdx].conState == 3)
		btReport(50, cb, chanIdx, BT_CON_RELEASE);
	else if (r == SUCCESS)
	{
		dropQueued(chanIdx);	// a connect still under way is dropped
		chan[chanIdx].conState = 3;
		btReport(200, cb, chanIdx, BT_SUCCESS)->op = OP_RELEASE;
	}
	return unlockTrace(r, "bt disconnect %u", chanIdx);
}

uint32_t ListenBtAddr(uint32_t fthdl, uint32_t chanIdx, const uint8_t *addr, CbBtStat cb)
{
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r == SUCCESS)
	{
		btReport(50, cb, chanIdx, chan[chanIdx].isListen ? BT_LISTEN_ACTIVE : BT_SUCCESS);
		chan[chanIdx].isListen = 1;
	}
	return unlockTrace(r, "bt listen %u on", chanIdx);
}

uint32_t NoListenBtAdr(uint32_t fthdl, uint32_t chanIdx, CbBtStat cb)
{
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r == SUCCESS)
	{
		btReport(50, cb, chanIdx, chan[chanIdx].isListen ? BT_SUCCESS : BT_CON_INVALID);
		chan[chanIdx].isListen = 0;
	}
	return unlockTrace(r, "bt listen %u off", chanIdx);
}

uint32_t ReadBtMsg(uint32_t fthdl, uint32_t chanIdx, CbBtMsg cb)
{
	Channel *c;
	Event *e;
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r != SUCCESS)
		return unlockRet(r);
	c = &chan[chanIdx];
	e = post(50, EV_BTMSG, (AnyCb)cb);
	e->chan = chanIdx;
	e->status = c->conState != 2 ? BT_CON_INVALID : c->isRead ? BT_RECEIVE_ACTIVE : BT_SUCCESS;
	if (e->status == BT_SUCCESS)
	{
		c->isRead = 1;
		c->readCb = cb;
	}
	return unlockTrace(SUCCESS, "bt read %u on", chanIdx);
}

uint32_t NoReadBtMsg(uint32_t fthdl, uint32_t chanIdx, CbBtStat cb)
{
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r == SUCCESS)
	{
		btReport(50, cb, chanIdx, chan[chanIdx].isRead ? BT_SUCCESS : BT_CON_INVALID);
		chan[chanIdx].isRead = 0;
	}
	return unlockTrace(r, "bt read %u off", chanIdx);
}

uint32_t SendBtMsg(uint32_t fthdl, uint32_t chanIdx, uint32_t len, const char *msg, CbBtStat cb)
{
	Event *e;
	uint32_t r = lockChan(fthdl, chanIdx);
	if (r == SUCCESS && len > 16)
		r = FTLIB_ERR_INVALID_PARAM;
	if (r == SUCCESS)
		btReport(50, cb, chanIdx, chan[chanIdx].conState == 2 ? BT_SUCCESS : BT_CON_INVALID);
	if (r == SUCCESS && chan[chanIdx].conState == 2)
	{
		// the device answers with the same text, through the channel's read callback if it still reads then
		e = post(100, EV_BTMSG, NULL);
		e->op = OP_ECHO;
		e->chan = chanIdx;
		e->status = BT_MSG_INDICATION;
		e->len = len;
		memcpy(e->text, msg, len);
	}
	return unlockTrace(r, "bt send %u %.*s", chanIdx, (int)len, msg);
}

// --- remote control

// Keeps {basename, size} in the list of memory dev (the same name replaces); FTLIB_ERR_FAILED when the list is full.
static uint32_t upload(int dev, const char *path, long size, CbReport cb)
{
	char base[64];
	int i;
	copyStr(base, sizeof(base), baseName(path));
	for (i = 0; i < nFiles[dev] && strcmp(files[dev][i].name, base); i++)
		;
	if (i == MAXFILES)
		return FTLIB_ERR_FAILED;
	if (i == nFiles[dev])
		nFiles[dev]++;
	memcpy(files[dev][i].name, base, sizeof(base));
	files[dev][i].size = size;
	post(0, EV_REPORT, (AnyCb)cb)->status = FTLIB_ERR_UPLOAD_START;
	post(200, EV_REPORT, (AnyCb)cb)->status = FTLIB_ERR_UPLOAD_DONE;
	return SUCCESS;
}

uint32_t FtFileUpload(uint32_t fthdl, const char *path, uint32_t dev, CbReport cb)
{
	long size = 0;
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && dev > 1)
		r = FTLIB_ERR_INVALID_PARAM;
	else if (r == SUCCESS && (size = fileSize(path)) < 0)
		r = FTLIB_ERR_UPLOAD_FILE_READ_ERR;
	else if (r == SUCCESS)
		r = upload(dev, path, size, cb);
	return unlockTrace(r, "upload %s %.63s %ld", memName[dev & 1], baseName(path), size);
}

uint32_t FtRamFileUpload(uint32_t fthdl, uint32_t dev, const uint8_t *bytes, uint32_t len, const char *name, CbReport cb)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
		r = upload(1, name, len, cb);
	return unlockTrace(r, "upload ram %.63s %u", baseName(name), len);
}

uint32_t FtProgramRun(uint32_t fthdl, int32_t shmId)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && !nFiles[0] && !nFiles[1])
		r = FTLIB_ERR_FAILED;
	else if (r == SUCCESS)
		progState = 1;
	return unlockTrace(r, "program run");
}

uint32_t FtProgramPause(uint32_t fthdl, int32_t shmId)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && progState != 1)
		r = FTLIB_ERR_FAILED;
	else if (r == SUCCESS)
		progState = 2;
	return unlockTrace(r, "program pause");
}

uint32_t FtProgramStop(uint32_t fthdl, int32_t shmId)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS)
		progState = 0;
	return unlockTrace(r, "program stop");
}

uint32_t FtRemoteCmd(uint32_t fthdl, const char *cmd, CbRemCmd cb)
{
	Event *e;
	size_t n;
	int d, i;
	uint32_t r = lockOpen(fthdl);
	if (r != SUCCESS)
		return unlockRet(r);
	e = post(0, EV_REMCMD, (AnyCb)cb);
	if (!strcmp(cmd, "dir"))
	{
		// the answer is cut to TEXTLEN - 1 characters
		for (d = 0; d < 2; d++)
			for (i = 0; i < nFiles[d]; i++)
			{
				n = strlen(e->text);
				snprintf(e->text + n, TEXTLEN - n, "%s %s %u\n", memName[d], files[d][i].name, files[d][i].size);
			}
		if (!nFiles[0] && !nFiles[1])
			copyStr(e->text, TEXTLEN, "no files\n");
	}
	else if (!strcmp(cmd, "status"))
		snprintf(e->text, TEXTLEN, "program %s\n", progName[progState]);
	else
		snprintf(e->text, TEXTLEN, "unknown command: %s\n", cmd);
	e->len = strlen(e->text);
	return unlockTrace(SUCCESS, "remote %s", cmd);
}

uint32_t RoboTxFwUpdate(uint32_t fthdl, const char *path, CbFwUpd cb)
{
	static const uint32_t status[9] = { FTLIB_FWUPD_STARTING, FTLIB_FWUPD_UPLOAD_START, FTLIB_FWUPD_IZ_STEPS,
		FTLIB_FWUPD_STEP, FTLIB_FWUPD_STEP, FTLIB_FWUPD_STEP, FTLIB_FWUPD_STEP, FTLIB_FWUPD_UPLOAD_DONE, FTLIB_FWUPD_FINISHED };
	static const char *text[9] = { "starting firmware update", "uploading %ld bytes", "4 steps",
		"step %ld of 4", "step %ld of 4", "step %ld of 4", "step %ld of 4", "upload done", "firmware update finished" };
	long size = 0;
	Event *e;
	int i;
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && (size = fileSize(path)) < 0)
	{
		e = post(0, EV_FWUPD, (AnyCb)cb);
		e->status = FTLIB_FWUPD_ERR_FILE_READ;
		snprintf(e->text, TEXTLEN, "cannot read %s", path);
		r = FTLIB_FWUPD_ERR_FILE_READ;
	}
	for (i = 0; r == SUCCESS && i < 9; i++)
	{
		e = post(100 * (i + 1), EV_FWUPD, (AnyCb)cb);
		e->status = status[i];
		snprintf(e->text, TEXTLEN, text[i], i == 1 ? size : (long)i - 2);
	}
	return unlockTrace(r, "fwupdate %s %ld", baseName(path), size);
}

uint32_t RTxCleanDisk(uint32_t fthdl, uint32_t dev)
{
	uint32_t r = lockOpen(fthdl);
	if (r == SUCCESS && dev > 1)
		r = FTLIB_ERR_INVALID_PARAM;
	else if (r == SUCCESS)
		nFiles[dev] = 0;
	return unlockTrace(r, "cleandisk %s", memName[dev & 1]);
}
