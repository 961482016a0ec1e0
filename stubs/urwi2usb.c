/*
 * Stand-in for the reader's Windows driver urwi2usb.dll and for the reader itself, with two
 * ISO 15693 tags in its field, so that the library runs off Windows. It is not the driver: it
 * exports only the entry points that src/URWI2.cs and src/URWI2_ME.cs call, with the signatures
 * of their DllImports, and computes every reply from the state of the reader and its tags.
 * stubs/urwi2usb.targets builds it with gcc into the program's folder as urwi2usb.dll.so.
 *
 * The wrappers always pass a null lpResp; the reply frame is fetched with GetRcvbuff2.
 */
#include <string.h>

#define I2_NO_TAG 1
#define I2_COLLERR 3
#define ERR_COMM_PIPE (-111)
#define ERR_COMM_NACK (-113)
/* ISO 15693 error codes */
#define BLOCK_NOT_AVAILABLE 0x10
#define ALREADY_LOCKED 0x11
#define LOCKED 0x12

/* request flags (ISO 15693-3); in Inventory and InventoryRead 0x10 is the AFI flag */
#define FLAG_SELECT 0x10
#define FLAG_AFI 0x10
#define FLAG_ADDRESS 0x20

#define BLOCKS 28
#define BLOCK_SIZE 4
#define MFG_CODE 0x04

enum state { READY, QUIET, SELECTED };

typedef struct {
    unsigned char uid[8];
    unsigned char mem[BLOCKS * BLOCK_SIZE];
    unsigned char locked[BLOCKS];
    unsigned char dsfid, afi, eas;
    unsigned char dsfid_locked, afi_locked, eas_locked;
    enum state state;
} tag;

static tag tags[2];
static int opened, handle, ui2_handle;
static unsigned char frame[2 + 8 + BLOCKS * BLOCK_SIZE + 2];
static int frame_length;
static unsigned char led_mode, leds, io_port;

#define OPEN(h) if (!opened || (h) != handle) return ERR_COMM_PIPE

/* ISO 15693 CRC-16: preset FFFF, reflected polynomial 8408, ones' complement */
static unsigned short crc16(const unsigned char *p, int n)
{
    unsigned short crc = 0xFFFF;
    int i;

    while (n--) {
        crc ^= *p++;
        for (i = 0; i < 8; i++)
            crc = (crc & 1) ? (crc >> 1) ^ 0x8408 : crc >> 1;
    }
    return (unsigned short)~crc;
}

/* A tag's reply: response flags 00, the data, then the CRC low byte first */
static int reply(const unsigned char *data, int n)
{
    unsigned short crc;

    frame[0] = 0x00;
    if (n)
        memcpy(frame + 1, data, n);
    crc = crc16(frame, n + 1);
    frame[n + 1] = crc & 0xFF;
    frame[n + 2] = crc >> 8;
    frame_length = n + 3;
    return 0;
}

/* The reader's own one-byte reply */
static int reader_reply(unsigned char b)
{
    frame[0] = b;
    frame_length = 1;
    return 0;
}

/* hits has bit i set when tag i answers: one answer gives it in *t */
static int pick(int hits, tag **t)
{
    if (hits == 0)
        return I2_NO_TAG;
    if (hits == 3)
        return I2_COLLERR;
    *t = &tags[hits >> 1];
    return 0;
}

/* The tag a command reaches; with eas, only a tag whose EAS bit is set answers */
static int find(unsigned char flag, const unsigned char *uid, int eas, tag **t)
{
    int i, hits = 0;

    if ((flag & FLAG_ADDRESS) && uid == NULL)
        return ERR_COMM_NACK;
    for (i = 0; i < 2; i++)
        if ((flag & FLAG_ADDRESS ? memcmp(tags[i].uid, uid, 8) == 0
             : flag & FLAG_SELECT ? tags[i].state == SELECTED
             : tags[i].state != QUIET)
            && (!eas || tags[i].eas))
            hits |= 1 << i;
    return pick(hits, t);
}

/* The tag that answers an inventory: not quiet, its AFI matching, the low masklen bits of its UID equal to mask's */
static int inventory(unsigned char flag, unsigned char afi, unsigned char masklen, const unsigned char *mask, tag **t)
{
    int i, b, hits = 0;

    if (masklen > 64 || (masklen && mask == NULL))
        return ERR_COMM_NACK;
    for (i = 0; i < 2; i++) {
        int answers = tags[i].state != QUIET && !((flag & FLAG_AFI) && afi && tags[i].afi != afi);

        for (b = 0; answers && b < masklen; b++)
            answers = !(((tags[i].uid[b / 8] ^ mask[b / 8]) >> (b % 8)) & 1);
        if (answers)
            hits |= 1 << i;
    }
    return pick(hits, t);
}

/* The manufacturer's custom commands reach no tag under another manufacturer code */
static int custom(unsigned char mfgcode, unsigned char flag, const unsigned char *uid, int eas, tag **t)
{
    return mfgcode != MFG_CODE ? I2_NO_TAG : find(flag, uid, eas, t);
}

static int out_of_range(unsigned char block, int num)
{
    return block + num > BLOCKS;
}

static int store(unsigned char *field, unsigned char locked, unsigned char value)
{
    if (locked)
        return LOCKED;
    *field = value;
    return reply(NULL, 0);
}

static int lock(unsigned char *locked)
{
    if (*locked)
        return ALREADY_LOCKED;
    *locked = 1;
    return reply(NULL, 0);
}

/* ---- URWI2_* (handle-based) ---- */

int URWI2_Initialize(int *ph)
{
    int i;

    /* the reader is held by the earlier open until that one is terminated */
    if (opened)
        return ERR_COMM_PIPE;
    memset(tags, 0, sizeof tags);
    for (i = 0; i < 2; i++) {
        static const unsigned char uid[8] = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x01, 0x04, 0xE0 };

        memcpy(tags[i].uid, uid, 8);
        tags[i].uid[0] = (unsigned char)(i + 1);
    }
    frame_length = 0;
    led_mode = leds = io_port = 0;
    opened = 1;
    *ph = ++handle;
    return 0;
}

int URWI2_Terminate(int h)
{
    OPEN(h);
    opened = 0;
    return 0;
}

int URWI2_GetRcvLength(int h)
{
    OPEN(h);
    return frame_length;
}

void URWI2_GetRcvbuff2(int h, unsigned char *buff)
{
    if (opened && h == handle && buff != NULL)
        memcpy(buff, frame, frame_length);
}

int URWI2_ReadVer(int h, char *lpVer)
{
    OPEN(h);
    strcpy(lpVer, "urwi2usb stand-in 1.0 (two ISO 15693 tags)");
    return 0;
}

int URWI2_Inventory(int h, unsigned char flag, unsigned char AFI, unsigned char masklen, const unsigned char *mask, unsigned char *lpResp)
{
    unsigned char data[9];
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = inventory(flag, AFI, masklen, mask, &t)) != 0)
        return rc;
    data[0] = t->dsfid;
    memcpy(data + 1, t->uid, 8);
    return reply(data, 9);
}

/* The tag sends no reply: the frame stays as it was */
int URWI2_StayQuiet(int h, unsigned char flag, const unsigned char *UID)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    t->state = QUIET;
    return 0;
}

int URWI2_ReadMultipleBlocks(int h, unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char num, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    if (out_of_range(block, num))
        return BLOCK_NOT_AVAILABLE;
    return reply(t->mem + block * BLOCK_SIZE, num * BLOCK_SIZE);
}

int URWI2_ReadSingleBlock(int h, unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char *lpResp)
{
    return URWI2_ReadMultipleBlocks(h, flag, UID, block, 1, lpResp);
}

int URWI2_WriteSingleBlock(int h, unsigned char flag, const unsigned char *UID, unsigned char block, const unsigned char *data, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if (data == NULL)
        return ERR_COMM_NACK;
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    if (out_of_range(block, 1))
        return BLOCK_NOT_AVAILABLE;
    if (t->locked[block])
        return LOCKED;
    memcpy(t->mem + block * BLOCK_SIZE, data, BLOCK_SIZE);
    return reply(NULL, 0);
}

int URWI2_LockBlock(int h, unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    if (out_of_range(block, 1))
        return BLOCK_NOT_AVAILABLE;
    return lock(&t->locked[block]);
}

int URWI2_GetMultipleBlockSecurityStatus(int h, unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char num, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    if (out_of_range(block, num))
        return BLOCK_NOT_AVAILABLE;
    return reply(t->locked + block, num);
}

int URWI2_Select(int h, unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int i, rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    for (i = 0; i < 2; i++)
        if (tags[i].state == SELECTED)
            tags[i].state = READY;
    t->state = SELECTED;
    return reply(NULL, 0);
}

int URWI2_ResetToReady(int h, unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    t->state = READY;
    return reply(NULL, 0);
}

int URWI2_WriteAFI(int h, unsigned char flag, const unsigned char *UID, unsigned char AFI, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    return store(&t->afi, t->afi_locked, AFI);
}

int URWI2_LockAFI(int h, unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    return lock(&t->afi_locked);
}

int URWI2_WriteDSFID(int h, unsigned char flag, const unsigned char *UID, unsigned char DSFID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    return store(&t->dsfid, t->dsfid_locked, DSFID);
}

int URWI2_LockDSFID(int h, unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    return lock(&t->dsfid_locked);
}

/* Info flags 0F (DSFID, AFI, memory size and IC reference follow), UID, DSFID, AFI, blocks - 1, block size - 1, IC reference */
int URWI2_GetSystemInformation(int h, unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    unsigned char data[14];
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = find(flag, UID, 0, &t)) != 0)
        return rc;
    data[0] = 0x0F;
    memcpy(data + 1, t->uid, 8);
    data[9] = t->dsfid;
    data[10] = t->afi;
    data[11] = BLOCKS - 1;
    data[12] = BLOCK_SIZE - 1;
    data[13] = 0x01;
    return reply(data, 14);
}

/* 0x11 reads the antenna IO port, any other value writes it */
int URWI2_Control(int h, unsigned char status, unsigned char *lpResp)
{
    OPEN(h);
    if (status != 0x11)
        io_port = status;
    return reader_reply(io_port);
}

int URWI2_InventoryRead(int h, unsigned char flag, unsigned char mfgcode, unsigned char AFI, unsigned char masklen, const unsigned char *mask, unsigned char block, unsigned char num, unsigned char *lpResp)
{
    unsigned char data[8 + BLOCKS * BLOCK_SIZE];
    tag *t;
    int rc;

    OPEN(h);
    if (mfgcode != MFG_CODE)
        return I2_NO_TAG;
    if ((rc = inventory(flag, AFI, masklen, mask, &t)) != 0)
        return rc;
    if (out_of_range(block, num))
        return BLOCK_NOT_AVAILABLE;
    memcpy(data, t->uid, 8);
    memcpy(data + 8, t->mem + block * BLOCK_SIZE, num * BLOCK_SIZE);
    return reply(data, 8 + num * BLOCK_SIZE);
}

int URWI2_SetEAS(int h, unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = custom(mfgcode, flag, UID, 0, &t)) != 0)
        return rc;
    return store(&t->eas, t->eas_locked, 1);
}

int URWI2_ResetEAS(int h, unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = custom(mfgcode, flag, UID, 0, &t)) != 0)
        return rc;
    return store(&t->eas, t->eas_locked, 0);
}

int URWI2_LockEAS(int h, unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = custom(mfgcode, flag, UID, 0, &t)) != 0)
        return rc;
    return lock(&t->eas_locked);
}

int URWI2_EASAlarm(int h, unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    tag *t;
    int rc;

    OPEN(h);
    if ((rc = custom(mfgcode, flag, UID, 1, &t)) != 0)
        return rc;
    return reply(NULL, 0);
}

int URWI2_LedMode(int h, unsigned char control)
{
    OPEN(h);
    led_mode = control;
    return reader_reply(led_mode);
}

/* LEDs: bit 2 READY, bit 1 GOOD, bit 0 BAD */
int URWI2_LedByteOut(int h, unsigned char Led)
{
    OPEN(h);
    leds = Led & 0x07;
    return reader_reply(leds);
}

int URWI2_LedBitOut(int h, unsigned char Led, unsigned char control)
{
    OPEN(h);
    if (Led > 2)
        return ERR_COMM_NACK;
    if (control)
        leds |= 1 << Led;
    else
        leds &= ~(1 << Led);
    return reader_reply(leds);
}

/* ---- UI2_*: the same commands on the reader that UI2_Initialize opened ---- */

int UI2_Initialize(void) { return URWI2_Initialize(&ui2_handle); }
int UI2_Terminate(void) { return URWI2_Terminate(ui2_handle); }
int UI2_GetRcvLength(void) { return URWI2_GetRcvLength(ui2_handle); }
void UI2_GetRcvbuff2(unsigned char *buff) { URWI2_GetRcvbuff2(ui2_handle, buff); }
int UI2_ReadVer(char *lpVer) { return URWI2_ReadVer(ui2_handle, lpVer); }

int UI2_Inventory(unsigned char flag, unsigned char AFI, unsigned char masklen, const unsigned char *mask, unsigned char *lpResp)
{
    return URWI2_Inventory(ui2_handle, flag, AFI, masklen, mask, lpResp);
}

int UI2_StayQuiet(unsigned char flag, const unsigned char *UID)
{
    return URWI2_StayQuiet(ui2_handle, flag, UID);
}

int UI2_ReadSingleBlock(unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char *lpResp)
{
    return URWI2_ReadSingleBlock(ui2_handle, flag, UID, block, lpResp);
}

int UI2_WriteSingleBlock(unsigned char flag, const unsigned char *UID, unsigned char block, const unsigned char *data, unsigned char *lpResp)
{
    return URWI2_WriteSingleBlock(ui2_handle, flag, UID, block, data, lpResp);
}

int UI2_LockBlock(unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char *lpResp)
{
    return URWI2_LockBlock(ui2_handle, flag, UID, block, lpResp);
}

int UI2_ReadMultipleBlocks(unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char num, unsigned char *lpResp)
{
    return URWI2_ReadMultipleBlocks(ui2_handle, flag, UID, block, num, lpResp);
}

int UI2_Select(unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_Select(ui2_handle, flag, UID, lpResp);
}

int UI2_ResetToReady(unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_ResetToReady(ui2_handle, flag, UID, lpResp);
}

int UI2_WriteAFI(unsigned char flag, const unsigned char *UID, unsigned char AFI, unsigned char *lpResp)
{
    return URWI2_WriteAFI(ui2_handle, flag, UID, AFI, lpResp);
}

int UI2_LockAFI(unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_LockAFI(ui2_handle, flag, UID, lpResp);
}

int UI2_WriteDSFID(unsigned char flag, const unsigned char *UID, unsigned char DSFID, unsigned char *lpResp)
{
    return URWI2_WriteDSFID(ui2_handle, flag, UID, DSFID, lpResp);
}

int UI2_LockDSFID(unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_LockDSFID(ui2_handle, flag, UID, lpResp);
}

int UI2_GetSystemInformation(unsigned char flag, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_GetSystemInformation(ui2_handle, flag, UID, lpResp);
}

int UI2_GetMultipleBlockSecurityStatus(unsigned char flag, const unsigned char *UID, unsigned char block, unsigned char num, unsigned char *lpResp)
{
    return URWI2_GetMultipleBlockSecurityStatus(ui2_handle, flag, UID, block, num, lpResp);
}

int UI2_Control(unsigned char status, unsigned char *lpResp)
{
    return URWI2_Control(ui2_handle, status, lpResp);
}

int UI2_InventoryRead(unsigned char flag, unsigned char mfgcode, unsigned char AFI, unsigned char masklen, const unsigned char *mask, unsigned char block, unsigned char num, unsigned char *lpResp)
{
    return URWI2_InventoryRead(ui2_handle, flag, mfgcode, AFI, masklen, mask, block, num, lpResp);
}

int UI2_SetEAS(unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_SetEAS(ui2_handle, flag, mfgcode, UID, lpResp);
}

int UI2_ResetEAS(unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_ResetEAS(ui2_handle, flag, mfgcode, UID, lpResp);
}

int UI2_LockEAS(unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_LockEAS(ui2_handle, flag, mfgcode, UID, lpResp);
}

int UI2_EASAlarm(unsigned char flag, unsigned char mfgcode, const unsigned char *UID, unsigned char *lpResp)
{
    return URWI2_EASAlarm(ui2_handle, flag, mfgcode, UID, lpResp);
}

int UI2_LedMode(unsigned char control) { return URWI2_LedMode(ui2_handle, control); }
int UI2_LedByteOut(unsigned char Led) { return URWI2_LedByteOut(ui2_handle, Led); }
int UI2_LedBitOut(unsigned char Led, unsigned char control) { return URWI2_LedBitOut(ui2_handle, Led, control); }
