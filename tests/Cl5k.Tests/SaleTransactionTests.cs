/*
 * Builds sale packets as a scale would send them, reads them with
 * LibCl5kServer.InterpreteRecvData, and checks the typed record and the answer GenerateSendData
 * builds for it. SaleV1Start and SaleV4Start write the fields shared by two families of protocols,
 * and each test appends its own protocol's tail. SalePacket wraps the record after a tagged
 * header, with its length and BCC. AssertAnswer compares the answer byte for byte except for this
 * machine's address, which it checks only for shape. The last test covers packets and records that
 * give null or a zero return.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Xunit;

using Zaldetor.Interpreter;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;

namespace Cl5kTests
{
    /// <summary>
    /// LibCl5kServer: a sale packet from the scale read into its record, and the answer to it.
    /// </summary>
    public class SaleTransactionTests
    {
        /// <summary>
        /// The header fields are read back as follows: ^=0A gives ScaleID 10, *=01 gives
        /// DepartmentID 1 and $=1 gives ScaleLock 1. &amp;= is kept as the text C0A8010A. with its
        /// dot, @=0BB9 gives Port 3001, ?=2 gives ServiceType 2, and T=01F4 gives TailNumber 500.
        /// HEADER_V3 differs only in C=05, the clerk that protocol 33 reports.
        /// </summary>
        private const string HEADER = "^=0A.*=01.$=1.&=C0A8010A.@=0BB9.?=2.C=00.T=01F4.";
        private const string HEADER_V3 = "^=0A.*=01.$=1.&=C0A8010A.@=0BB9.?=2.C=05.T=01F4.";

        /// <summary>
        /// 'i', command 00, kind 070, the protocol, the length, ':', the tagged header, the sale
        /// record, and the XOR of everything after ':'.
        /// </summary>
        private static byte[] SalePacket(string strProtocol, string strHeader, byte[] arrRecord)
        {
            byte[] arrBody = Bytes.Ascii(strHeader).Concat(arrRecord).ToArray();

            // The length is the body's byte count as three hex digits, and the XOR covers only the
            // body after ':'.
            return Bytes.Frame(string.Format("i00F070,{0}L{1:X3}:", strProtocol, arrBody.Length), arrBody);
        }

        private static BinaryWriter Record()
        {
            // BinaryWriter writes every uint and ushort low byte first, the order in which the
            // reader takes the record fields.
            return new BinaryWriter(new MemoryStream());
        }

        private static byte[] ToArray(BinaryWriter writer)
        {
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        /// <summary>
        /// The sale fields every protocol shares, in the order of protocols 03 and 33: type, scale
        /// id, serial, status (label and override), PLU type, department, PLU, group, clerk, code,
        /// weight, quantity, pieces, unit price, total, discount.
        /// </summary>
        private static BinaryWriter SaleV1Start()
        {
            BinaryWriter writer = Record();
            // Status 0x30 sets two bits, which read back as nStatusLabel 1 and nStatusOverride 1
            // with nStatusVoid 0. These fields come to 6 + 4 + 2 + 4 + 4 + 2 + 2 + 4 + 4 + 4 = 36
            // bytes.
            writer.Write(new byte[] { 1, 10, 7, 0x30, 1, 1 });
            writer.Write(1234u);
            writer.Write(new byte[] { 3, 5 });
            writer.Write(99u);
            writer.Write(1500u);
            writer.Write((ushort)1);
            writer.Write((ushort)0);
            writer.Write(2000u);
            writer.Write(3000u);
            writer.Write(100u);
            return writer;
        }

        /// <summary>
        /// Protocols 40 and 09 start with type, scale id, PLU type, department, PLU, code, weight,
        /// quantity, pieces, unit price, total, discount and the counter.
        /// </summary>
        private static BinaryWriter SaleV4Start()
        {
            BinaryWriter writer = Record();
            // These fields are also 36 bytes: 4 + 4 + 4 + 4 + 2 + 2 + 4 + 4 + 4 + 4. There is no
            // serial, status, group or clerk at the front, and the counter comes at the end.
            writer.Write(new byte[] { 1, 10, 1, 1 });
            writer.Write(1234u);
            writer.Write(99u);
            writer.Write(1500u);
            writer.Write((ushort)1);
            writer.Write((ushort)0);
            writer.Write(2000u);
            writer.Write(3000u);
            writer.Write(100u);
            writer.Write(42u);
            return writer;
        }

        private static IData Read(byte[] arrPacket, out int nReturn)
        {
            return new LibCl5kServer().InterpreteRecvData(arrPacket, out nReturn);
        }

        /// <summary>
        /// The answer frame echoes the header with this machine's IPv4 address as 8 hex digits,
        /// and carries its body's length and XOR.
        /// </summary>
        private static byte[] AssertAnswer(IData record, string strClerk)
        {
            byte[] arrAnswer = new LibCl5kServer().GenerateSendData(ref record, out int nReturn);
            // The address starts at byte 31. Before it come 15 bytes (i00F070,02L, three length
            // digits and ':') and then the 16 bytes of ^=0A.*=01.$=1.&=. It is 8 hex digits and a
            // dot, 9 bytes in all.
            string strIP = Encoding.ASCII.GetString(arrAnswer, 31, 9);
            // The answer repeats the sale's header fields under protocol 02 in place of the sale's
            // own protocol; strClerk is the part that differs between protocols.
            string strBody = "^=0A.*=01.$=1.&=" + strIP + "@=0BB9.?=2." + strClerk + "T=01F4.";

            Assert.Equal(1, nReturn);
            Assert.Matches(new Regex("^[0-9A-F]{8}\\.$"), strIP);
            Assert.Equal(Bytes.Frame(string.Format("i00F070,02L{0:X3}:", strBody.Length), strBody), arrAnswer);

            return arrAnswer;
        }

        [Fact]
        public void Protocol03SaleIsReadAndAnswered()
        {
            // The 20 bytes written here bring the record to the 56 bytes of protocol 03.
            BinaryWriter writer = SaleV1Start();
            writer.Write((ushort)1000);             // weight unit
            writer.Write(42u);                      // counter
            writer.Write(new byte[] { 1, 2 });      // tax type, tax number
            writer.Write(50u);                      // tax
            writer.Write(77u);                      // ticket
            writer.Write((ushort)1);                // status 2
            writer.Write((ushort)8);                // credit customer

            IData data = Read(SalePacket("03", HEADER, ToArray(writer)), out int nReturn);

            TransactionRecordV01 sale = Assert.IsType<TransactionRecordV01>(data);
            Assert.Equal(1, nReturn);
            // GetSubData gives the protocol digits read as hex: 03 is 3 here, and in the other
            // tests 33 is 51, 40 is 64 and 09 is 9.
            Assert.Equal(3, sale.GetSubData());
            Assert.Equal((10, 1, 1, 3001, 2, 0x1F4), (sale.ScaleID, sale.DepartmentID, sale.ScaleLock, sale.Port, sale.ServiceType, sale.TailNumber));
            Assert.Equal("C0A8010A.", Encoding.ASCII.GetString(sale.EthernetIP));
            Assert.Equal((1234u, 1500u, 2000u, 3000u, 100u, 42u), (sale.nPLU, sale.nWeight, sale.nUnitPrice, sale.nVolume, sale.nDiscountVolume, sale.nTransactionCounter));
            Assert.Equal((7, 3, 5, 99u, 1000, 50u, 77u, 1, 8), ((int)sale.bSerialNo, (int)sale.bGroup, (int)sale.bClerk, sale.nCode, (int)sale.nWeightUnit, sale.nTax, sale.nTicketNumber, (int)sale.nStatus2, (int)sale.nCreditCustomerNo));
            Assert.Equal((1, 1, 0), (sale.nStatusLabel, sale.nStatusOverride, sale.nStatusVoid));

            // 69 = 15 header bytes + 53 body bytes + 1 BCC, where the body is 16 + 9 + 7 + 4 + 10
            // + 7 bytes.
            Assert.Equal(69, AssertAnswer(data, "C=00.#=01.").Length);
        }

        [Fact]
        public void Protocol33SaleIsReadAndAnsweredWithItsClerk()
        {
            BinaryWriter writer = SaleV1Start();
            writer.Write((ushort)1000);
            writer.Write(42u);
            writer.Write(new byte[] { 1, 2 });
            writer.Write(50u);
            writer.Write(77u);
            // Where protocol 03 has a ushort status, protocol 33 has two single bytes. After the
            // credit customer it adds the sale date, the overridden price and a 40-byte name.
            writer.Write(new byte[] { 1, 4 });      // status 2, individual number index
            writer.Write((ushort)8);
            writer.Write(new byte[] { 26, 12, 13 });  // sale date
            writer.Write(1800u);                    // overridden price
            writer.Write(Encoding.ASCII.GetBytes("BEEF".PadRight(40, '\0')));

            byte[] arrRecord = ToArray(writer);
            IData data = Read(SalePacket("33", HEADER_V3, arrRecord), out int nReturn);

            TransactionRecordV03 sale = Assert.IsType<TransactionRecordV03>(data);
            Assert.Equal(1, nReturn);
            Assert.Equal(51, sale.GetSubData());
            Assert.Equal((10, 5, 0x1F4), (sale.ScaleID, sale.Clerk, sale.TailNumber));
            Assert.Equal((1234u, 1500u, 2000u, 3000u), (sale.nPLU, sale.nWeight, sale.nUnitPrice, sale.nVolume));
            Assert.Equal((1, 4, 8, 1800u), ((int)sale.nStatus2, (int)sale.bIndividualNoIndex, (int)sale.nCreditCustomerNo, sale.nOverriddenPrice));
            Assert.Equal(new byte[] { 26, 12, 13 }, sale.bArrSaleDate);
            Assert.Equal("BEEF", Encoding.ASCII.GetString(sale.bArrName1).TrimEnd('\0'));

            // The answer to a protocol-33 sale carries the header's C=05. and no #= field.
            AssertAnswer(data, "C=05.");

            // The header may carry a data number after the tail number; the record follows it.
            TransactionRecordV03 numbered = Assert.IsType<TransactionRecordV03>(Read(SalePacket("33", HEADER_V3 + "N=05.", arrRecord), out nReturn));
            // The record bytes are the same as before, so every field must match the first read,
            // and DataNumber comes from N=05.
            Assert.Equal(1, nReturn);
            Assert.Equal((5, 5, 0x1F4), (numbered.DataNumber, numbered.Clerk, numbered.TailNumber));
            Assert.Equal((1234u, 1500u, 2000u, 3000u, 1800u), (numbered.nPLU, numbered.nWeight, numbered.nUnitPrice, numbered.nVolume, numbered.nOverriddenPrice));
            Assert.Equal("BEEF", Encoding.ASCII.GetString(numbered.bArrName1).TrimEnd('\0'));
        }

        [Fact]
        public void Protocol40SaleIsReadAndAnswered()
        {
            BinaryWriter writer = SaleV4Start();
            writer.Write(Encoding.ASCII.GetBytes("20"));            // prefix
            // Status 0x04 reads back as nStatusVoid 1 with nStatusLabel 0.
            writer.Write((byte)0x04);                               // status: void
            writer.Write(new byte[] { 26, 12, 13, 9, 30, 0 });      // system date
            writer.Write(new byte[] { 26, 12, 13 });                // sale date
            writer.Write(Encoding.ASCII.GetBytes("2001234015004".PadRight(20, '\0')));
            writer.Write(Encoding.ASCII.GetBytes("002012345678".PadRight(20, '\0')));
            writer.Write(new byte[] { 6, 0 });                      // slaughter house, reserved
            writer.Write(Encoding.ASCII.GetBytes("PORK".PadRight(40, '\0')));

            IData data = Read(SalePacket("40", HEADER, ToArray(writer)), out int nReturn);

            TransactionRecordV04 sale = Assert.IsType<TransactionRecordV04>(data);
            Assert.Equal(1, nReturn);
            Assert.Equal(64, sale.GetSubData());
            Assert.Equal((10, 0x1F4), (sale.ScaleID, sale.TailNumber));
            Assert.Equal((1234u, 99u, 1500u, 2000u, 3000u, 42u), (sale.nPLU, sale.nCode, sale.nWeight, sale.nUnitPrice, sale.nVolume, sale.nTransactionCounter));
            Assert.Equal((1, 0, 6), (sale.nStatusVoid, sale.nStatusLabel, (int)sale.bSlaughterHouseNo));
            Assert.Equal("20", Encoding.ASCII.GetString(sale.bArrPrefix));
            Assert.Equal(new byte[] { 26, 12, 13, 9, 30, 0 }, sale.bArrSystemDate);
            Assert.Equal("2001234015004", Encoding.ASCII.GetString(sale.bArrBarCodeData).TrimEnd('\0'));
            Assert.Equal("002012345678", Encoding.ASCII.GetString(sale.bArrIndividualNo).TrimEnd('\0'));
            Assert.Equal("PORK", Encoding.ASCII.GetString(sale.bArrName1).TrimEnd('\0'));

            AssertAnswer(data, "C=00.#=01.");
        }

        [Fact]
        public void Protocol09SaleIsReadAndAnswered()
        {
            BinaryWriter writer = SaleV4Start();
            writer.Write((ushort)77);                               // ticket
            // Status 0x01 reads back as nStatusNegative 1.
            writer.Write((byte)0x01);                               // status: negative
            writer.Write(new byte[] { 26, 12, 13, 9, 30, 0 });
            writer.Write(new byte[] { 26, 12, 13 });
            writer.Write(Encoding.ASCII.GetBytes("2001234015004".PadRight(20, '\0')));
            writer.Write(Encoding.ASCII.GetBytes("002012345678".PadRight(20, '\0')));
            writer.Write(new byte[] { 2, 5 });                      // ticket sale order, clerk
            writer.Write(Encoding.ASCII.GetBytes("PORK".PadRight(40, '\0')));

            IData data = Read(SalePacket("09", HEADER, ToArray(writer)), out int nReturn);

            TransactionRecordV09 sale = Assert.IsType<TransactionRecordV09>(data);
            Assert.Equal(1, nReturn);
            Assert.Equal(9, sale.GetSubData());
            Assert.Equal((1234u, 1500u, 2000u, 3000u), (sale.nPLU, sale.nWeight, sale.nUnitPrice, sale.nVolume));
            Assert.Equal((77, 1, 2, 5), ((int)sale.nTicketNumber, sale.nStatusNegative, (int)sale.bTicketSaleOrder, (int)sale.bClerk));
            Assert.Equal("002012345678", Encoding.ASCII.GetString(sale.bArrIndividualNo).TrimEnd('\0'));
            Assert.Equal("PORK", Encoding.ASCII.GetString(sale.bArrName1).TrimEnd('\0'));

            AssertAnswer(data, "C=00.#=01.");
        }

        [Fact]
        public void APacketThatCannotBeReadOrAnsweredGivesNull()
        {
            int nReturn;
            byte[] arrRecord = new byte[56];

            byte[] arrBadBcc = SalePacket("03", HEADER, arrRecord);
            // Flipping every bit of the BCC makes the check fail, and the packet gives null.
            arrBadBcc[arrBadBcc.Length - 1] ^= 0xFF;
            Assert.Null(Read(arrBadBcc, out nReturn));

            // Protocols 35 and 22 give null with nReturn 0, even though the packets are otherwise
            // well formed.
            Assert.Null(Read(SalePacket("35", HEADER, arrRecord), out nReturn));
            Assert.Equal(0, nReturn);
            Assert.Null(Read(SalePacket("22", HEADER, arrRecord), out nReturn));
            Assert.Equal(0, nReturn);

            // A packet cut short in its header, or that lacks a field's marker, gives null too.
            Assert.Null(Read(Bytes.Ascii("i0"), out nReturn));
            Assert.Null(Read(Bytes.Ascii("i00F07"), out nReturn));
            Assert.Null(Read(Bytes.Ascii("i00F070,03"), out nReturn));

            // A record too short for its protocol is read for its header only.
            TransactionRecordV01 sale = Assert.IsType<TransactionRecordV01>(Read(SalePacket("03", HEADER, new byte[54]), out nReturn));
            // 54 bytes is two short of the 56 that protocol 03 needs, so nReturn is 0 while header
            // fields such as ScaleID are still set.
            Assert.Equal(0, nReturn);
            Assert.Equal(10, sale.ScaleID);

            // A Nation record gets no answer: GenerateSendData gives null and sets nReturn to 0.
            IData other = new Nation { nNo = 2 };
            Assert.Null(new LibCl5kServer().GenerateSendData(ref other, out nReturn));
            Assert.Equal(0, nReturn);
        }
    }
}
