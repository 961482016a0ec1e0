/*
 * Tests each reader job through xUnit theories that run once per wrapper, URWI2 and URWI2_ME,
 * calling both through dynamic so one test body serves both types. Every test opens the reader
 * with Open, calls jobs with ISO 15693 request flags and one of the fixed UIDs, checks the return
 * code and the reply frame trimmed by Data, and ends with Terminate. Within a test, earlier
 * writes, locks and selects set what later calls see, so the order of steps matters. LastFrame
 * reads back whatever GetRcvbuff holds after a call.
 */
using RALSABEX;
using Xunit;

// The stand-in driver (stubs/) is one reader for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALSABEX.Tests
{
    /// <summary>
    /// One test a job, each run through both wrappers, URWI2 and URWI2_ME, on the stand-in reader
    /// with its two tags.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The first byte holds the UID's lowest bits: TagA's 0x01 has bit 0 set and TagB's 0x02
        /// has it clear, which is what lets a 1-bit inventory mask pick one tag.
        /// </summary>
        static readonly byte[] TagA = { 0x01, 0x00, 0x00, 0x00, 0x00, 0x01, 0x04, 0xE0 };
        static readonly byte[] TagB = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01, 0x04, 0xE0 };
        /// <summary>
        /// No tag in the field answers to this UID, so addressed requests to it return 1 with a
        /// null frame.
        /// </summary>
        static readonly byte[] NotInField = { 0x03, 0x00, 0x00, 0x00, 0x00, 0x01, 0x04, 0xE0 };

        // ISO 15693 request flags: high data rate, with address, select, or inventory (one slot) and AFI
        const byte Addressed = 0x22, Selected = 0x12, InventoryFlags = 0x26, InventoryWithAfi = 0x36;
        /// <summary>
        /// Equals the byte next to 0xE0 at the top of each UID; InventoryRead and the EAS jobs pass
        /// it as the manufacturer code.
        /// </summary>
        const byte MfgCode = 0x04;

        /// <summary>
        /// Each theory runs once per name, and Open turns the name into the wrapper.
        /// </summary>
        public static TheoryData<string> Wrappers => new TheoryData<string> { "URWI2", "URWI2_ME" };

        /// <summary>
        /// Returning dynamic lets every test call the same method names on either type.
        /// </summary>
        static dynamic Open(string wrapper)
        {
            // The cast to object gives the conditional one type, since the two branches construct
            // unrelated classes.
            dynamic reader = wrapper == "URWI2" ? new URWI2() : (object)new URWI2_ME();
            Assert.Equal(0, (int)reader.Initialize());
            return reader;
        }

        /// <summary>A tag's reply frame without its response flags in front and its CRC behind.</summary>
        static byte[] Data(byte[] frame) => frame[1..^2];

        /// <summary>
        /// An out argument through dynamic needs a typed local declared first, as here.
        /// </summary>
        static byte[] LastFrame(dynamic reader)
        {
            byte[] frame;
            reader.GetRcvbuff(out frame);
            return frame;
        }

        /// <summary>
        /// -111 is the code both for a second Initialize while the reader is held and for any job
        /// after Terminate.
        /// </summary>
        [Theory, MemberData(nameof(Wrappers))]
        public void Connect(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            // A second open fails while the reader is held, and the first connection goes on.
            Assert.Equal(-111, (int)reader.Initialize());
            Assert.Equal(0, (int)reader.ReadSingleBlock(Addressed, TagA, 0, out resp));
            reader.Terminate();
            Assert.Equal(-111, (int)reader.ReadSingleBlock(Addressed, TagA, 0, out resp));
            // A job on a closed reader sets its out frame to null.
            Assert.Null(resp);
            Assert.Equal(0, (int)reader.Initialize());
            Assert.Equal(0, (int)reader.ReadSingleBlock(Addressed, TagA, 0, out resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void ReadVer(string wrapper)
        {
            dynamic reader = Open(wrapper);
            string version = "";
            Assert.Equal(0, (int)reader.ReadVer(ref version));
            Assert.NotEmpty(version);
            reader.Terminate();
            string kept = "kept";
            // On a closed reader ReadVer fails and leaves the ref argument as it was.
            Assert.NotEqual(0, (int)reader.ReadVer(ref kept));
            Assert.Equal("kept", kept);
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void InventoryAndStayQuiet(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            // Unmasked with one slot, both tags answer and the call returns 3.
            Assert.Equal(3, (int)reader.Inventory(InventoryFlags, 0, 0, null, out resp));
            Assert.Equal(0, (int)reader.Inventory(InventoryFlags, 0, 1, new byte[] { 0x00 }, out resp));
            // Data leaves the DSFID byte followed by the 8-byte UID, so [1..] is the UID alone;
            // mask bit 0 clear selects TagB.
            Assert.Equal(TagB, Data(resp)[1..]);
            Assert.Equal(0, (int)reader.Inventory(InventoryFlags, 0, 1, new byte[] { 0x01 }, out resp));
            Assert.Equal(TagA, Data(resp)[1..]);
            // Once TagA stays quiet, an unmasked inventory meets only TagB and succeeds.
            Assert.Equal(0, (int)reader.StayQuiet(Addressed, TagA));
            Assert.Equal(0, (int)reader.Inventory(InventoryFlags, 0, 0, null, out resp));
            Assert.Equal(TagB, Data(resp)[1..]);
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void WriteAndReadBlocks(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.WriteSingleBlock(Addressed, TagA, 0, new byte[] { 1, 2, 3, 4 }, out resp));
            Assert.Equal(0, (int)reader.WriteSingleBlock(Addressed, TagA, 1, new byte[] { 5, 6, 7, 8 }, out resp));
            Assert.Equal(0, (int)reader.ReadSingleBlock(Addressed, TagA, 1, out resp));
            // Blocks are 4 bytes, so block 1 reads back exactly the second write.
            Assert.Equal(new byte[] { 5, 6, 7, 8 }, Data(resp));
            // Arguments 0 and 2 return 8 bytes, blocks 0 and 1 in order.
            Assert.Equal(0, (int)reader.ReadMultipleBlocks(Addressed, TagA, 0, 2, out resp));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, Data(resp));
            Assert.Equal(0, (int)reader.ReadSingleBlock(Addressed, TagB, 0, out resp));
            // TagB's block 0 was never written and reads as four zero bytes.
            Assert.Equal(new byte[4], Data(resp));
            Assert.Equal(1, (int)reader.ReadSingleBlock(Addressed, NotInField, 0, out resp));
            Assert.Null(resp);
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void LockBlock(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.LockBlock(Addressed, TagA, 3, out resp));
            // 0x12 is the ISO 15693 error code for writing a locked block.
            Assert.Equal(0x12, (int)reader.WriteSingleBlock(Addressed, TagA, 3, new byte[] { 9, 9, 9, 9 }, out resp));
            Assert.Equal(0, (int)reader.GetMultipleBlockSecurityStatus(Addressed, TagA, 2, 3, out resp));
            // Three status bytes starting at block 2; only the middle one, block 3's, has its lock
            // bit set.
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00 }, Data(resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void SelectAndResetToReady(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.Select(Addressed, TagB, out resp));
            // Selected flags with a null UID address whichever tag is selected; after the info
            // flags byte, bytes 1 to 8 are that tag's UID.
            Assert.Equal(0, (int)reader.GetSystemInformation(Selected, null, out resp));
            Assert.Equal(TagB, Data(resp)[1..9]);
            Assert.Equal(0, (int)reader.ResetToReady(Addressed, TagB, out resp));
            // After ResetToReady no tag is selected, so the same request gets no answer and
            // returns 1.
            Assert.Equal(1, (int)reader.GetSystemInformation(Selected, null, out resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Afi(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.WriteAFI(Addressed, TagA, 0x07, out resp));
            // The AFI flag in the request limits the inventory to tags whose AFI is 0x07, and only
            // TagA was given that value here.
            Assert.Equal(0, (int)reader.Inventory(InventoryWithAfi, 0x07, 0, null, out resp));
            Assert.Equal(TagA, Data(resp)[1..]);
            Assert.Equal(0, (int)reader.LockAFI(Addressed, TagA, out resp));
            // After LockAFI a new AFI is refused with the locked error 0x12.
            Assert.Equal(0x12, (int)reader.WriteAFI(Addressed, TagA, 0x08, out resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void DsfidAndSystemInformation(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.WriteAFI(Addressed, TagB, 0x07, out resp));
            Assert.Equal(0, (int)reader.WriteDSFID(Addressed, TagB, 0x5A, out resp));
            Assert.Equal(0, (int)reader.GetSystemInformation(Addressed, TagB, out resp));
            byte[] info = Data(resp);
            Assert.Equal(TagB, info[1..9]);
            // After the UID come the DSFID and then the AFI, matching the two writes above.
            Assert.Equal(new byte[] { 0x5A, 0x07 }, info[9..11]);
            Assert.Equal(0, (int)reader.LockDSFID(Addressed, TagB, out resp));
            Assert.Equal(0x12, (int)reader.WriteDSFID(Addressed, TagB, 0x5B, out resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Control(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.Control(0x5A, out resp));
            Assert.Equal(0, (int)reader.Control(0x11, out resp));
            // The 0x11 call answers with one byte holding the 0x5A sent by the call before it.
            Assert.Equal(new byte[] { 0x5A }, resp);
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void InventoryRead(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.WriteSingleBlock(Addressed, TagA, 0, new byte[] { 1, 2, 3, 4 }, out resp));
            Assert.Equal(0, (int)reader.WriteSingleBlock(Addressed, TagA, 1, new byte[] { 5, 6, 7, 8 }, out resp));
            // Mask 0x01 over one bit picks TagA, and the reply carries its UID followed by blocks
            // 0 and 1.
            Assert.Equal(0, (int)reader.InventoryRead(InventoryFlags, MfgCode, 0, 1, new byte[] { 0x01 }, 0, 2, out resp));
            Assert.Equal(TagA, Data(resp)[..8]);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, Data(resp)[8..]);
            // With 0x07 in place of MfgCode no tag answers and the call returns 1.
            Assert.Equal(1, (int)reader.InventoryRead(InventoryFlags, 0x07, 0, 1, new byte[] { 0x01 }, 0, 2, out resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Eas(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp;
            Assert.Equal(0, (int)reader.SetEAS(Addressed, MfgCode, TagA, out resp));
            // EASAlarm returns 0 while EAS is set and 1, no answer, after ResetEAS.
            Assert.Equal(0, (int)reader.EASAlarm(Addressed, MfgCode, TagA, out resp));
            Assert.Equal(0, (int)reader.ResetEAS(Addressed, MfgCode, TagA, out resp));
            Assert.Equal(1, (int)reader.EASAlarm(Addressed, MfgCode, TagA, out resp));
            Assert.Equal(0, (int)reader.LockEAS(Addressed, MfgCode, TagA, out resp));
            // Once EAS is locked, SetEAS is refused with 0x12.
            Assert.Equal(0x12, (int)reader.SetEAS(Addressed, MfgCode, TagA, out resp));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Leds(string wrapper)
        {
            dynamic reader = Open(wrapper);
            Assert.Equal(0, (int)reader.LedMode(1));
            // The first argument drives bit 2 and the third bit 0: true, false, true gives 0x05.
            Assert.Equal(0, (int)reader.LedByte(true, false, true));
            Assert.Equal(new byte[] { 0x05 }, LastFrame(reader));
            // LedBitOut(1, 1) sets bit 1 on top of 0x05, giving 0x07; LedBitOut(2, 0) then clears
            // bit 2, giving 0x03.
            Assert.Equal(0, (int)reader.LedBitOut(1, 1));
            Assert.Equal(new byte[] { 0x07 }, LastFrame(reader));
            Assert.Equal(0, (int)reader.LedBitOut(2, 0));
            Assert.Equal(new byte[] { 0x03 }, LastFrame(reader));
            // READY and BAD alike above: this one tells them apart
            Assert.Equal(0, (int)reader.LedByte(true, true, false));
            // True, true, false gives 0x06, bits 2 and 1, confirming the argument order worked out
            // above.
            Assert.Equal(new byte[] { 0x06 }, LastFrame(reader));
            reader.Terminate();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void GetRcvbuffKeepsLastSuccessfulFrame(string wrapper)
        {
            dynamic reader = Open(wrapper);
            byte[] resp, failed;
            Assert.Equal(0, (int)reader.ReadSingleBlock(Addressed, TagA, 0, out resp));
            // Block 28 fails with 0x10, and GetRcvbuff still holds the frame of the earlier
            // successful read.
            Assert.Equal(0x10, (int)reader.ReadSingleBlock(Addressed, TagA, 28, out failed));
            Assert.Equal(resp, LastFrame(reader));
            reader.Terminate();
        }
    }
}
