// The library's example: find the two tags in the field, write 4 bytes of text into block 0 of
// the first one found and read them back, through URWI2_ME.
using System;
using System.Text;
using RALSABEX;

if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project example -- <text, 4 bytes written to block 0 of a tag>");
    return;
}

var reader = new URWI2_ME();
Show("Initialize", reader.Initialize(), null);

string version = "";
Show("ReadVer", reader.ReadVer(ref version), null);
Console.WriteLine("  version: " + version);

// Unmasked, both tags answer and collide: a 1-bit mask on the UID's lowest bit finds each alone.
byte[] first = null;
for (byte bit = 0; bit < 2; bit++)
{
    int rc = reader.Inventory(0x26, 0, 1, new[] { bit }, out byte[] resp);
    Show($"Inventory mask {bit:X2}", rc, resp);
    if (rc == 0)
    {
        byte[] uid = resp[2..10];
        Console.WriteLine("  UID " + Hex(uid));
        first ??= uid;
    }
}

byte[] data = Encoding.UTF8.GetBytes(args[0]);
Array.Resize(ref data, 4);
Show("WriteSingleBlock 0", reader.WriteSingleBlock(0x22, first, 0, data, out byte[] written), written);
Show("ReadSingleBlock 0", reader.ReadSingleBlock(0x22, first, 0, out byte[] read), read);
if (read != null)
    Console.WriteLine("  block 0: " + Hex(read[1..5]));

int led = reader.LedByte(false, true, false);
reader.GetRcvbuff(out byte[] leds);
Show("LedByte", led, leds);
reader.Terminate();
Console.WriteLine("Terminate");

static void Show(string step, int rc, byte[] frame)
{
    string name = Enum.IsDefined(typeof(URWI2_ME.URWI2Status), rc) ? " " + (URWI2_ME.URWI2Status)rc : "";
    Console.WriteLine($"{step}: {rc}{name}" + (frame != null ? "  frame " + Hex(frame) : ""));
}

static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace('-', ' ');
