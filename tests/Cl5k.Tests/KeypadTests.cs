/*
 * Drives keypad transfers end to end, with a ScaleDevice standing in for the connection. Scale
 * puts the data being moved in TempData.arrData[0]. Request asks LibCl5k for the next packet, and
 * Answer or AnswerInTwo hand the scale's reply to Key.RecvPacket; the tests then check its nResult
 * and nCommState. The device carries a transfer's progress between calls, so within a test each
 * request depends on the answers fed before it. Some tests set SendCountInOneStep themselves to
 * start a new kind of receive. KeyRecords rebuilds the key records the library is expected to
 * write, and AssertSameKeys compares keys field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Xunit;

using Key = Cl5k.Key;
using SerializeableKeyPad;
using Zaldetor;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;

namespace Cl5kTests
{
    /// <summary>
    /// Keypads through LibCl5k.GenerateSendData and Key.RecvPacket, the test playing the host:
    /// it keeps TempData.arrData[0] on the data being moved, sends what comes back and feeds the
    /// scale's answers to RecvPacket.
    /// </summary>
    public class KeypadTests
    {
        private const int CODE_PAGE = 949;

        /// <summary>
        /// Every keypad test sets WorkData to KEY and stores the data in arrData[0], where the
        /// library looks for the transfer in progress. The work type and that data decide which
        /// packet comes back.
        /// </summary>
        private static ScaleDevice Scale(int nWorkType, IData data)
        {
            ScaleDevice scale = new ScaleDevice(1, 7200) { WorkType = nWorkType, WorkData = (int)E_DATA_SCHEMA.KEY };
            scale.TempData.arrData[0] = data;
            return scale;
        }

        private static byte[] Request(ScaleDevice scale, IData data)
        {
            int nResult = 0;
            // A fresh LibCl5k is built for each request. The tests rely on the device passed in,
            // not on this object, to remember how far a transfer has got.
            return new LibCl5k(LibConfig.Instance).GenerateSendData(CODE_PAGE, scale, data, ref nResult);
        }

        private static int Answer(ScaleDevice scale, byte[] arrReply, out int nCommState)
        {
            // RecvPacket takes the connection by ref as an IConnect, so the device is passed
            // through a local of that interface type.
            IConnect connect = scale;
            int nResult = 0;
            // nCommState starts at 0 on every call, so a test that reads it afterwards sees only
            // what this reply set.
            nCommState = 0;
            Key.RecvPacket(CODE_PAGE, arrReply, arrReply.Length, ref connect, ref nResult, ref nCommState);
            return nResult;
        }

        /// <summary>
        /// Feeds the answer in two pieces, the first ending inside the body unless nSplit says
        /// where, and checks that the first only makes the host wait.
        /// </summary>
        private static int AnswerInTwo(ScaleDevice scale, byte[] arrReply, out int nCommState, int nSplit = 0)
        {
            // Cutting after ':' plus half of what follows puts the cut inside the body. For the
            // 27-byte frame W32F09,0101L0009: + P=04.Main + BCC, ':' is at index 16, so nSplit =
            // 16 + 1 + (27 - 16) / 2 = 22.
            if (nSplit == 0)
            {
                nSplit = Array.IndexOf(arrReply, (byte)':') + 1 + (arrReply.Length - Array.IndexOf(arrReply, (byte)':')) / 2;
            }

            // The first piece must return 8 and leave nCommState at 0. The device then holds those
            // bytes in its receive buffer, and the second call completes the reply.
            Assert.Equal(8, Answer(scale, arrReply.Take(nSplit).ToArray(), out nCommState));
            Assert.Equal(0, nCommState);

            return Answer(scale, arrReply.Skip(nSplit).ToArray(), out nCommState);
        }

        private static SerializableKeyData[] Keys(int nCount)
        {
            // Each key differs in its id, its value and the blue of its font colour. Key 0 has a
            // name that code page 949 encodes in more than one byte per character. Only keys 0 and
            // 64 carry a product number (1234 and 77), and the image-name requests later ask about
            // those two.
            return Enumerable.Range(0, nCount).Select(i => new SerializableKeyData((byte)i)
            {
                KeyType = 1,
                KeyValue = 100000 + i,
                FontSize = 2,
                KeySize = 1,
                FontColor = 3,
                BackGroundColor = 4,
                FontColorRGB = new SerializableColor { R = 10, G = 20, B = (byte)i },
                BackGroundColorRGB = new SerializableColor { R = 250, G = 128, B = 0 },
                SpeedKeyName = i == 0 ? "사과" : "Key " + i,
                ProductNo = i == 0 ? 1234u : (i == 64 ? 77u : 0u),
            }).ToArray();
        }

        /// <summary>
        /// The key records of a W11F answer for scale type 4: id, type, value, font size, key
        /// size, font and background colour, the two RGB triples, a 60-byte name and a 4-byte
        /// product number.
        /// </summary>
        private static byte[] KeyRecords(IEnumerable<SerializableKeyData> keys)
        {
            List<byte> listBytes = new List<byte>();

            foreach (SerializableKeyData key in keys)
            {
                // The name is zero-padded to 60 bytes. CopyTo throws if an encoded name is longer,
                // which none of the names in these tests are.
                byte[] arrName = new byte[60];
                Encoding.GetEncoding(CODE_PAGE).GetBytes(key.SpeedKeyName).CopyTo(arrName, 0);

                // Each record is 2 + 4 + 4 + 3 + 3 + 60 + 4 = 80 bytes, so 64 keys make 5120 bytes
                // (0x1400). BitConverter writes KeyValue and ProductNo in the machine's byte
                // order.
                listBytes.AddRange(new[] { key.KeyID, key.KeyType });
                listBytes.AddRange(BitConverter.GetBytes(key.KeyValue));
                listBytes.AddRange(new[] { key.FontSize, key.KeySize, key.FontColor, key.BackGroundColor });
                listBytes.AddRange(new[] { key.FontColorRGB.R, key.FontColorRGB.G, key.FontColorRGB.B });
                listBytes.AddRange(new[] { key.BackGroundColorRGB.R, key.BackGroundColorRGB.G, key.BackGroundColorRGB.B });
                listBytes.AddRange(arrName);
                listBytes.AddRange(BitConverter.GetBytes(key.ProductNo));
            }

            return listBytes.ToArray();
        }

        private static void AssertSameKeys(SerializableKeyData[] expected, SerializableKeyData[] actual, bool blProductNo)
        {
            Assert.Equal(expected.Length, actual.Length);

            for (int i = 0; i < expected.Length; i++)
            {
                SerializableKeyData a = expected[i], b = actual[i];
                Assert.Equal((a.KeyID, a.KeyType, a.KeyValue, a.FontSize, a.KeySize, a.FontColor, a.BackGroundColor), (b.KeyID, b.KeyType, b.KeyValue, b.FontSize, b.KeySize, b.FontColor, b.BackGroundColor));
                Assert.Equal((a.FontColorRGB, a.BackGroundColorRGB, a.SpeedKeyName), (b.FontColorRGB, b.BackGroundColorRGB, b.SpeedKeyName));
                // When blProductNo is false, the key read back must hold 0, because records for
                // scale type 2 carry no product number.
                Assert.Equal(blProductNo ? a.ProductNo : 0u, b.ProductNo);
            }
        }

        /// <summary>
        /// A keypad of type 8 with one category (code 1) holding one page (code 1) of 128 keys.
        /// </summary>
        private static SerializableKeypadData Keypad()
        {
            // CategoryData has two slots and PageData has sixty-four, but only the first of each
            // is filled; the rest stay null. Each key is also pointed back at its page, as the
            // receive test expects of keys it reads.
            SerializableKeypadData keypad = new SerializableKeypadData { Type = 8, CategoryData = new SerializableCategoryData[2] };
            SerializableCategoryData category = new SerializableCategoryData { Code = 1, Name = "Fruit", ImageName = "f.bmp", Keypad = keypad, PageData = new SerializeablePageData[64] };
            SerializeablePageData page = new SerializeablePageData { Code = 1, Name = "Main", Category = category, KeyData = Keys(128) };

            foreach (SerializableKeyData key in page.KeyData)
            {
                key.Page = page;
            }

            category.PageData[0] = page;
            keypad.CategoryData[0] = category;

            return keypad;
        }

        [Fact]
        public void SendGoesOutIn64KeySteps()
        {
            SerializableKeypadData keypad = Keypad();
            KeyV2KeyData keyData = new KeyV2KeyData(new SerializableKeypad(keypad));
            ScaleDevice scale = Scale(1000, keyData);
            byte[] arrKeys = KeyRecords(keypad.CategoryData[0].PageData[0].KeyData);
            byte[] arrOk = Bytes.Line("?A.W11F:O0001");
            int nCommState;

            // The first step carries keys 0 to 63, which is 5120 body bytes, hence L1400. In the
            // next request the four hex digits before 0040 move from 0000 to 0040, the 64 keys
            // already sent.
            Assert.Equal(Bytes.Frame("W11F0204080101,00000040L1400:", arrKeys.Take(5120).ToArray()), Request(scale, keyData));
            // An accepted first step returns 6, and the last step returns 1; nCommState is 1 both
            // times. The test makes the next request without touching SendCountInOneStep.
            Assert.Equal(6, Answer(scale, arrOk, out nCommState));
            Assert.Equal(1, nCommState);

            Assert.Equal(Bytes.Frame("W11F0204080101,00400040L1400:", arrKeys.Skip(5120).ToArray()), Request(scale, keyData));
            Assert.Equal(1, Answer(scale, arrOk, out nCommState));
            Assert.Equal(1, nCommState);

            // An E97 answer to a keypad step sets nCommState to -97.
            Answer(scale, Bytes.Line("?A.W11F:E97"), out nCommState);
            Assert.Equal(-97, nCommState);

            KeyV2SendData categories = new KeyV2SendData(3003, keypad.CategoryData[0]);
            // Work type 3003 sends a category and 3002 sends a page. In both bodies, the two
            // digits after P= and Q= equal the length of the text that follows (Fruit and f.bmp
            // are 5 bytes, Main is 4). The L field is the body length: 4 + 5 + 5 + 5 + 5 = 24 =
            // 0x18.
            Assert.Equal(Bytes.Frame("W32F08,001L0018:", "B=1.P=05.FruitQ=05.f.bmp"), Request(Scale(1000, categories), categories));

            KeyV2SendData pages = new KeyV2SendData(3002, keypad.CategoryData[0].PageData[0]);
            Assert.Equal(Bytes.Frame("W32F09,0101L0009:", "P=04.Main"), Request(Scale(1000, pages), pages));
        }

        [Fact]
        public void DeleteRemovesCategoriesAndPages()
        {
            // With work type 5000, a KeyV2SendData built with 3004 deletes one category and one
            // built with 3005 deletes one page; the code given ends the line as four digits. Work
            // type 5001 with 3006 deletes all categories. The 08 and 09 after the command match
            // those of the category and page frames.
            KeyV2SendData category = new KeyV2SendData(3004, 3);
            ScaleDevice scale = Scale(5000, category);
            int nCommState;

            Assert.Equal(Bytes.Line("C00F33,080003"), Request(scale, category));
            Answer(scale, Bytes.Line("?A.C00F33:O0001"), out nCommState);
            Assert.Equal(1, nCommState);

            KeyV2SendData page = new KeyV2SendData(3005, 2);
            Assert.Equal(Bytes.Line("C00F33,090002"), Request(Scale(5000, page), page));

            KeyV2SendData all = new KeyV2SendData(3006);
            scale = Scale(5001, all);
            Assert.Equal(Bytes.Line("C00F32,08"), Request(scale, all));
            Answer(scale, Bytes.Line("?A.C00F32:O0001"), out nCommState);
            Assert.Equal(1, nCommState);
        }

        [Fact]
        public void ReceiveReadsCategoriesPagesKeysAndImageNames()
        {
            // The keypad starts with empty slots; the received category, page and keys are stored
            // into it.
            SerializableKeypadData keypad = new SerializableKeypadData { Type = 8, CategoryData = new SerializableCategoryData[2] };
            KeyV2RecvData recv = new KeyV2RecvData(new SerializableKeypad(keypad));
            ScaleDevice scale = Scale(2000, recv);
            SerializableKeyData[] keys = Keys(128);
            int nCommState;

            // Categories: code 1 is there, code 2 is not. The first piece ends before the
            // header's ':'.
            Assert.Equal(Bytes.Line("R32F08,0001"), Request(scale, recv));
            Assert.Equal(1, AnswerInTwo(scale, Bytes.Frame("W32F08,001L0018:", "B=1.P=05.FruitQ=05.f.bmp"), out nCommState, 8));
            Assert.Equal(-101, nCommState);
            // The category request follows SendCountInOneStep, so after this increment the next
            // request asks for code 0002.
            scale.SendCountInOneStep++;
            Assert.Equal(Bytes.Line("R32F08,0002"), Request(scale, recv));
            // E82 ends the category list: nCommState becomes -99 and CategoryData[1] stays null.
            Answer(scale, Bytes.Ascii("W32:E82"), out nCommState);
            Assert.Equal(-99, nCommState);

            SerializableCategoryData category = keypad.CategoryData[0];
            // The reader fills Use and DepartmentNo as well as the code, name and image name
            // carried in the frame.
            Assert.Equal((1u, "Fruit", "f.bmp", true, 1), (category.Code, category.Name, category.ImageName, category.Use, category.DepartmentNo));
            Assert.Null(keypad.CategoryData[1]);

            // Pages: category 1 has page 1; the scale says when a category has no more.
            recv.CurrentDataType = KeyV2RecvData.ReceiveType.Page;
            // Starting from -1, the page requests run 0100, 0101, 0200 with no change made by the
            // test. A page frame moves on to the next page, and the first E82 moves on to the next
            // category with nCommState still -101. The E82 to 0200 gives -99.
            scale.SendCountInOneStep = -1;
            Assert.Equal(Bytes.Line("R33F09,0100"), Request(scale, recv));
            AnswerInTwo(scale, Bytes.Frame("W32F09,0101L0009:", "P=04.Main"), out nCommState);
            Assert.Equal(-101, nCommState);
            Assert.Equal(Bytes.Line("R33F09,0101"), Request(scale, recv));
            Answer(scale, Bytes.Ascii("W33:E82"), out nCommState);
            Assert.Equal(-101, nCommState);
            Assert.Equal(Bytes.Line("R33F09,0200"), Request(scale, recv));
            Answer(scale, Bytes.Ascii("W33:E82"), out nCommState);
            Assert.Equal(-99, nCommState);

            SerializeablePageData page = category.PageData[0];
            Assert.Equal((1u, "Main"), (page.Code, page.Name));

            // Keys: the 128-key page comes in 64-key steps, and a step past the end is refused.
            recv.CurrentDataType = KeyV2RecvData.ReceiveType.KeyPad;
            // The key requests advance by 0x40 per step (0000, 0040, 0080) without the test
            // changing the counter. Each 64-key answer returns 6, and the request past the 128
            // keys is answered with E82, giving -99.
            scale.SendCountInOneStep = 0;
            Assert.Equal(Bytes.Line("R11F0204080101,00000040"), Request(scale, recv));
            Assert.Equal(6, AnswerInTwo(scale, Bytes.Frame("W11F0204080101,00000040L1400:", KeyRecords(keys.Take(64))), out nCommState));
            Assert.Equal(-101, nCommState);
            Assert.Equal(Bytes.Line("R11F0204080101,00400040"), Request(scale, recv));
            Assert.Equal(6, AnswerInTwo(scale, Bytes.Frame("W11F0204080101,00400040L1400:", KeyRecords(keys.Skip(64))), out nCommState));
            Assert.Equal(Bytes.Line("R11F0204080101,00800040"), Request(scale, recv));
            Answer(scale, Bytes.Ascii("W11:E82"), out nCommState);
            Assert.Equal(-99, nCommState);

            AssertSameKeys(keys, page.KeyData, true);
            // Every received key must point back at the page that holds it.
            Assert.All(page.KeyData, key => Assert.Same(page, key.Page));

            // Image names of the PLUs on the keys.
            recv.CurrentDataType = KeyV2RecvData.ReceiveType.ImageName;
            // Only keys with a non-zero ProductNo are asked about. The PLU is written as six hex
            // digits, 1234 = 0004D2 and 77 = 00004D, followed by ,01. Here the test moves
            // SendCountInOneStep on itself.
            scale.SendCountInOneStep = 0;
            Assert.Equal(Bytes.Line("R02A0004D2,01"), Request(scale, recv));
            AnswerInTwo(scale, Bytes.Frame("W02A0004D2,01L000E:", "F=65.,05.a.bmp"), out nCommState);
            Assert.Equal(-101, nCommState);
            scale.SendCountInOneStep++;
            Assert.Equal(Bytes.Line("R02A00004D,01"), Request(scale, recv));
            AnswerInTwo(scale, Bytes.Frame("W02A00004D,01L000E:", "F=65.,05.b.bmp"), out nCommState);
            Assert.Equal(-99, nCommState);

            // Each answer adds one entry holding department 1, the PLU asked about, and the file
            // name taken from the frame.
            Assert.Equal(new[] { (1, 1234u, "a.bmp"), (1, 77u, "b.bmp") }, recv.ImageNameList.Select(i => ((int)i.nDepart, i.nPLU, i.strPictureFile)));
        }

        [Fact]
        public void KeysWrittenAndReadBackAreTheSame()
        {
            SerializableKeyData[] keys = Keys(64);
            // A 64-key packet for scale type 4 must read back to the same keys and the same header
            // values.
            byte[] arrPacket = Key.GetKeypadSendPacket(keys, 4, 8, CODE_PAGE, 1, 2, 0);

            Assert.Equal(1, Key.GetKeypadRecvData(arrPacket, arrPacket.Length, CODE_PAGE, out SerializableKeyData[] back, out int nVersion, out int nScaleType, out byte nKeyLayout, out int nCategoryCode, out int nPageCode));
            Assert.Equal((2, 4, 8, 1, 2), (nVersion, nScaleType, (int)nKeyLayout, nCategoryCode, nPageCode));
            AssertSameKeys(keys, back, true);

            // Scale type 2 carries no product number.
            keys = Keys(3);
            arrPacket = Key.GetKeypadSendPacket(keys, 2, 1, CODE_PAGE, 1, 2, 0);

            Assert.Equal(1, Key.GetKeypadRecvData(arrPacket, arrPacket.Length, CODE_PAGE, out back, out nVersion, out nScaleType, out nKeyLayout, out nCategoryCode, out nPageCode));
            // This counts the bytes after ':' less the final BCC: 3 keys of 76 bytes each, which
            // is the 80-byte record without its 4-byte product number.
            Assert.Equal(76 * 3, arrPacket.Length - Array.IndexOf(arrPacket, (byte)':') - 2);
            AssertSameKeys(keys, back, false);
        }

        [Fact]
        public void BadShortAndErrorAnswersAreTold()
        {
            byte[] arrPacket = Key.GetKeypadSendPacket(Keys(64), 4, 8, CODE_PAGE, 1, 1, 0);
            int nCommState;

            // A packet short by its last byte gives 8, and one with a changed BCC gives 0. The
            // category reader below behaves the same way.
            Assert.Equal(8, Key.GetKeypadRecvData(arrPacket, arrPacket.Length - 1, CODE_PAGE, out _, out _, out _, out _, out _, out _));
            arrPacket[arrPacket.Length - 1] ^= 0x5A;
            Assert.Equal(0, Key.GetKeypadRecvData(arrPacket, arrPacket.Length, CODE_PAGE, out _, out _, out _, out _, out _, out _));

            byte[] arrCategory = Bytes.Frame("W32F08,001L0018:", "B=1.P=05.FruitQ=05.f.bmp");
            Assert.Equal(8, Key.GetCategoryRecvData(arrCategory, arrCategory.Length - 1, CODE_PAGE, out _, 8));
            arrCategory[arrCategory.Length - 1] ^= 0x5A;
            Assert.Equal(0, Key.GetCategoryRecvData(arrCategory, arrCategory.Length, CODE_PAGE, out _, 8));

            // A download answer that has not reached its LF waits; error codes map to states.
            ScaleDevice scale = Scale(1000, new KeyV2KeyData(new SerializableKeypad(Keypad())));
            // With no LF yet, RecvPacket returns 8. The rest of the line then completes the reply,
            // which returns 1 and maps E82 to -95.
            Assert.Equal(8, Answer(scale, Bytes.Ascii("?A.W11F:E"), out nCommState));
            Assert.Equal(1, Answer(scale, Bytes.Line("82"), out nCommState));
            Assert.Equal(-95, nCommState);
            // EFE gives -254, the negated value of hex FE, and E05 gives 5. A reply with X in
            // place of O or E returns 1 and sets nCommState to -97.
            Answer(scale, Bytes.Line("?A.W11F:EFE"), out nCommState);
            Assert.Equal(-254, nCommState);
            Answer(scale, Bytes.Line("?A.W11F:E05"), out nCommState);
            Assert.Equal(5, nCommState);
            Assert.Equal(1, Answer(scale, Bytes.Line("?A.W11F:X"), out nCommState));
            Assert.Equal(-97, nCommState);
        }
    }
}
