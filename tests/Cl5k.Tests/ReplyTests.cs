/*
 * Checks the static readers of reply text against hand-built replies: LibCl5k's header-field
 * readers, DateInfo and ScaleDate, and two VersionInfo helpers. ScaleDate wraps each reply, with
 * its LF, around a fresh device and hands back the status the reader maps into nCommState.
 */
using Xunit;

using Zaldetor;
using Zaldetor.Interpreter;
using Zaldetor.Scale;
using Zaldetor.Scale.Data.Structure;

namespace Cl5kTests
{
    /// <summary>
    /// The readers of the scale's replies: header fields, the date replies, and the version text
    /// helpers.
    /// </summary>
    public class ReplyTests
    {
        [Fact]
        public void HeaderFieldsAreReadFromTheReply()
        {
            byte[] arrReply = Bytes.Ascii("W32F08,001L0018:");

            // 32 comes from the digits after W and 8 from those after F. GetErrorCode gives -1
            // when there is no E field or the field has only one digit, and 99 when its two
            // characters are not hex. A reply too short to hold a command gives -1 for the command
            // as well.
            Assert.Equal(32, LibCl5k.GetCommand(arrReply));
            Assert.Equal(8, LibCl5k.GetSubCommand(arrReply));
            Assert.Equal(-1, LibCl5k.GetErrorCode(arrReply));
            Assert.Equal(82, LibCl5k.GetErrorCode(Bytes.Ascii("W32:E82")));
            Assert.Equal(99, LibCl5k.GetErrorCode(Bytes.Ascii("W32:EXY")));
            Assert.Equal(-1, LibCl5k.GetErrorCode(Bytes.Ascii("W32:E8")));
            Assert.Equal(-1, LibCl5k.GetCommand(Bytes.Ascii("W3")));
        }

        [Fact]
        public void DateInfoReadsTheTextOfAnAcceptedReply()
        {
            int nResult = 0;

            // 23 is the reply's length with its LF. The name is the text between ?A. and the LF,
            // nNo is 1 for an O reply and 0 for an E reply, and nResult becomes 1 either way. An
            // empty buffer leaves nResult as it was.
            DateInfo date = (DateInfo)Cl5k.DateInfo.Interprete4Download(949, null, Bytes.Line("?A.W45F11,1612131530:O"), 23, ref nResult);
            Assert.Equal((1, "W45F11,1612131530:O", 1), (date.nNo, date.strName, nResult));

            nResult = 0;
            date = (DateInfo)Cl5k.DateInfo.Interprete4Download(949, null, Bytes.Line("?A.W45F11:E97"), 14, ref nResult);
            Assert.Equal((0, "W45F11:E97", 1), (date.nNo, date.strName, nResult));

            nResult = 5;
            date = (DateInfo)Cl5k.DateInfo.Interprete4Download(949, null, new byte[0], 0, ref nResult);
            Assert.Equal((0, 5), (date.nNo, nResult));
        }

        private static DateInfo ScaleDate(string strReply, out int nCommState)
        {
            byte[] arrReply = Bytes.Line(strReply);
            IConnect scale = new ScaleDevice(1, 7200);
            int nResult = 0;
            nCommState = 0;

            return (DateInfo)Cl5k.ScaleDate.Interprete4Download(949, arrReply, arrReply.Length, ref scale, ref nResult, ref nCommState);
        }

        [Fact]
        public void ScaleDateMapsTheStatusOfTheReply()
        {
            int nCommState;

            // Codes after O or E map to E_STATE values. An E code with no mapping, such as 42,
            // passes through as the hex value 0x42 = 66, and a reply with neither letter gives
            // NO_CONFIG with nNo 0.
            DateInfo date = ScaleDate("?A.W45F01:O00", out nCommState);
            Assert.Equal((1, "W45F01:O00", 0), (date.nNo, date.strName, nCommState));
            ScaleDate("?A.W45F01:O97", out nCommState);
            Assert.Equal((int)E_STATE.STATE_NO_CONFIG, nCommState);
            ScaleDate("?A.W45F01:OFE", out nCommState);
            Assert.Equal((int)E_STATE.STATE_DEBUG, nCommState);

            date = ScaleDate("?A.W45F01:E01", out nCommState);
            Assert.Equal((0, "W45F01:E97", (int)E_STATE.STATE_TERM), (date.nNo, date.strName, nCommState));
            ScaleDate("?A.W45F01:E96", out nCommState);
            Assert.Equal((int)E_STATE.STATE_NO_SEARCH, nCommState);
            ScaleDate("?A.W45F01:E97", out nCommState);
            Assert.Equal((int)E_STATE.STATE_NO_CONFIG, nCommState);
            ScaleDate("?A.W45F01:E99", out nCommState);
            Assert.Equal((int)E_STATE.STATE_BACKUP_ERROR, nCommState);
            ScaleDate("?A.W45F01:E42", out nCommState);
            Assert.Equal(0x42, nCommState);

            date = ScaleDate("?A.W45F01:X", out nCommState);
            Assert.Equal((0, (int)E_STATE.STATE_NO_CONFIG), (date.nNo, nCommState));
        }

        [Fact]
        public void VersionTextHelpersReadHexAndDigitPairs()
        {
            // 'A' reads as 10. The text 3132 is read as the byte pairs 0x31 and 0x32, which are
            // the characters 1 and 2.
            Assert.Equal(10, Cl5k.VersionInfo.Char2HexInt((byte)'A'));
            Assert.Equal("12", Cl5k.VersionInfo.HexStrToIntStr("3132"));
        }
    }
}
