/*
 * Builds one fixed command for the download work type and encodes it with the language's code
 * page; every other work type gives null.
 */
using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	public static class RebootScale
	{
		public static byte[] Make4Download(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			string strCommand = "";

			// The command is a fixed literal that ignores sendData and has no LF appended, and
			// nResult is set to OK rather than DATA_SENDING.
			strCommand = "W89A0001,09L0001:..";
			btCommand = Language.GetBufferAsCodePage(strCommand, nLanguage);
			nResult = ZALDETORResult.OK;

			return btCommand;
		}

		/// <summary>
		/// Picks the builder from the scale's work type; any other work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			switch (((ZaldetorLib.ScaleDevice)scaleConnect).WorkType)
			{
				case CommStateHandler.POPUP_DOWNLOAD:
					btCommand = Make4Download(nLanguage, scaleConnect, sendData, ref nResult);
					break;
			}

			return btCommand;
		}
	}
}
