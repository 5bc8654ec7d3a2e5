/*
 * Checks that LibCl5k.GenerateSendData turns a work type, a data schema and a record into the
 * expected packet bytes and result code. Every case goes through Generate, which puts the work
 * type and schema on a fresh ScaleDevice and reads the result code back by ref. Work types 1000
 * write, 2000 and 2001 read, and 5000 and 5001 delete. Records numbered below one give a null
 * packet and an error code.
 */
using Xunit;

using Zaldetor;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;

namespace Cl5kTests
{
    /// <summary>
    /// LibCl5k.GenerateSendData: the write, read and delete packets of each direction.
    /// </summary>
    public class SendPacketTests
    {
        /// <summary>
        /// WorkType selects the direction and WorkData carries the schema as an int. nResult is
        /// zeroed because it is passed by ref, and an out parameter must be assigned before the
        /// call.
        /// </summary>
        private static byte[] Generate(int nWorkType, E_DATA_SCHEMA eKind, IData record, out int nResult)
        {
            ScaleDevice scale = new ScaleDevice(1, 7200) { WorkType = nWorkType, WorkData = (int)eKind };
            nResult = 0;

            return new LibCl5k(LibConfig.Instance).GenerateSendData(949, scale, record, ref nResult);
        }

        [Fact]
        public void DownloadWritesTheNationAndTheRebootCommand()
        {
            int nResult;

            // The nation number 2 appears as 0002. The 05 matches the five letters of Korea, and
            // L00A is hex for 10, the length of "D=05.Korea".
            Assert.Equal(Bytes.Frame("W30F04,0002L00A:", "D=05.Korea"), Generate(1000, E_DATA_SCHEMA.NATION, new Nation { nNo = 2, strName = "Korea" }, out nResult));
            Assert.Equal(ZALDETORResult.OK, nResult);

            // A default Nation is passed, and none of its fields appear in the expected bytes.
            Assert.Equal(Bytes.Ascii("W89A0001,09L0001:.."), Generate(1000, E_DATA_SCHEMA.SYSTEM_RESTART, new Nation(), out nResult));
            Assert.Equal(ZALDETORResult.OK, nResult);
        }

        [Fact]
        public void UploadAsksForTheNationTheVersionAndTheImageName()
        {
            int nResult;

            Assert.Equal(Bytes.Line("R31F04,0002"), Generate(2000, E_DATA_SCHEMA.NATION, new Nation { nNo = 2 }, out nResult));
            // Reads report DATA_SENDING where the download above reported OK.
            Assert.Equal(ZALDETORResult.DATA_SENDING, nResult);
            Assert.Equal(Bytes.Line("R31F04,0002"), Generate(2001, E_DATA_SCHEMA.NATION, new Nation { nNo = 2 }, out nResult));

            // 'R' 'V', four zero version bytes, ',', two zero bytes, "::", their sum and CR.
            VersionInfo version = new VersionInfo();
            version.SetSubData((int)PluRecord.DataType.CL5000);
            // The sum byte is 44 + 58 + 58 = 160, because the zero bytes add nothing and R and V
            // are left out of the sum.
            byte[] arrFrame = { (byte)'R', (byte)'V', 0, 0, 0, 0, (byte)',', 0, 0, (byte)':', (byte)':', (byte)(',' + ':' + ':'), 13 };
            Assert.Equal(arrFrame, Generate(2001, E_DATA_SCHEMA.VER_SERIAL, version, out nResult));
            // Changing the sub data from CL5000 to 5010 leaves the frame the same.
            version.SetSubData(5010);
            Assert.Equal(arrFrame, Generate(2001, E_DATA_SCHEMA.VER_SERIAL, version, out nResult));

            // PLU 1234 becomes 0004D2 in hex, followed by department 5 as 05.
            Assert.Equal(Bytes.Line("R02A0004D2,05"), Generate(2000, E_DATA_SCHEMA.IMAGE_NAME, new Plu_ImageName { nDepart = 5, nPLU = 1234 }, out nResult));
        }

        [Fact]
        public void DeleteRemovesOneRecordOrAllOfThem()
        {
            int nResult;

            // Department 5 becomes 05, and PLU 1234 becomes 0004D2.
            Assert.Equal(Bytes.Line("C43F13,050004D2"), Generate(5000, E_DATA_SCHEMA.LABEL_NO, new Plu { nDepart = 5, nPLU = 1234 }, out nResult));
            Assert.Equal(ZALDETORResult.DATA_SENDING, nResult);
            // Department 28 becomes 001C in hex.
            Assert.Equal(Bytes.Line("C41F21,01001C"), Generate(5000, E_DATA_SCHEMA.DEPARTMENT, new Depart { nNo = 28 }, out nResult));
            // Work type 5001 deletes all departments, so the record carries no number.
            Assert.Equal(Bytes.Line("C41F20,001"), Generate(5001, E_DATA_SCHEMA.DEPARTMENT, new Depart(), out nResult));
            Assert.Equal(Bytes.Line("C41F31,040002"), Generate(5000, E_DATA_SCHEMA.NATION, new Nation { nNo = 2 }, out nResult));

            E_DATA_SCHEMA[] arrTotals =
            {
                E_DATA_SCHEMA.SALETOTAL, E_DATA_SCHEMA.DEPTSALETOTAL, E_DATA_SCHEMA.ITEMSALETOTAL,
                E_DATA_SCHEMA.TAXSALETOTAL, E_DATA_SCHEMA.PERSONSALETOTAL, E_DATA_SCHEMA.GROUPSALETOTAL,
                E_DATA_SCHEMA.QTYSALETOTAL, E_DATA_SCHEMA.HOURSALETOTAL, E_DATA_SCHEMA.PLUSALETOTAL,
            };
            foreach (E_DATA_SCHEMA eTotal in arrTotals)
            {
                // All nine total schemas give the same packet: period 1 as 01 and part 12 as 0C.
                Assert.Equal(Bytes.Line("C01F43,010C"), Generate(5000, eTotal, new Report_delete { nPeriodType = 1, nPart = 12 }, out nResult));
            }
        }

        [Fact]
        public void ARecordNumberedBelowOneGivesNoPacket()
        {
            int nResult;

            Assert.Null(Generate(5000, E_DATA_SCHEMA.LABEL_NO, new Plu { nDepart = 0, nPLU = 1234 }, out nResult));
            Assert.Equal(ZALDETORResult.SEND_DATA_ERROR, nResult);
            Assert.Null(Generate(5000, E_DATA_SCHEMA.LABEL_NO, new Plu { nDepart = 5, nPLU = 0 }, out nResult));
            Assert.Equal(ZALDETORResult.SEND_DATA_ERROR, nResult);
            Assert.Null(Generate(1000, E_DATA_SCHEMA.NATION, new Nation { nNo = 0, strName = "Korea" }, out nResult));
            Assert.Equal(ZALDETORResult.SEND_DATA_ERROR, nResult);
            Assert.Null(Generate(2000, E_DATA_SCHEMA.NATION, new Nation { nNo = 0 }, out nResult));
            Assert.Equal(ZALDETORResult.SEND_DATA_ERROR, nResult);
            Assert.Null(Generate(5000, E_DATA_SCHEMA.DEPARTMENT, new Depart { nNo = 0 }, out nResult));
            // The department case is checked against the literal -1003 rather than a named result.
            Assert.Equal(-1003, nResult);
        }
    }
}
