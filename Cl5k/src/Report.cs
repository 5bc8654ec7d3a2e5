using System;

using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	public static class Report
	{
		private const int NETWORK_TYPE_NETWORK = 3;

		public static byte[] Make4UploadOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}

		public static byte[] Make4Delete(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}
        #region //## Publuc Method
        //## Opération : Make4DeleteOne
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Report.cs
        public static byte[] Make4DeleteOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			byte[] btTemp = null;

			string strSend = "";

			Report_delete csPendingData = (Report_delete)sendData;

			// Period type and part are each written as 2 hex digits. For example, 1 and 2 give
			// "C01F43,0102".
			strSend = string.Format("C01F43,{0:X2}{1:X2}", csPendingData.nPeriodType, csPendingData.nPart);
			btTemp = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strSend, nLanguage);
			btCommand = new byte[btTemp.Length + 1];
			Buffer.BlockCopy(btTemp, 0, btCommand, 0, btTemp.Length);
			btCommand[btTemp.Length] = ZaldetorLib.SpecialCharacter.LF;

			if (btCommand.Length > 0) nResult = ZALDETORResult.DATA_SENDING;
			else nResult = ZALDETORResult.TOTAL_DATA_SENDING_FAIL;

			return btCommand;
		}
        #endregion
        //## Opération : GetLengthOfValueByComma
        //## Paramètre : btRecvBuffer
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Report.cs
		private static void GetLengthOfValueByComma(int nOffset, byte[] btRecvBuffer, out int nLeftLength, out int nRightLength)
		{
			int nPos = 0;
			int nPosChar = 0;
			int nValueLength = 0;

			nLeftLength = 0;
			nRightLength = 0;

			if (nOffset >= 0)
			{
				if (btRecvBuffer.Length >= nOffset)
				{
					nValueLength = btRecvBuffer.Length - nOffset;

					if (btRecvBuffer.Length == nOffset + nValueLength)
					{
						// comma의 index를 구한다.
						nPosChar = Array.IndexOf(btRecvBuffer, (byte)44, nOffset, nValueLength);
						// comma index부터 부터 전자저울에서 보내준 데이터의 실제 길이를 구한다.
						nLeftLength = nPosChar - nOffset;

						nOffset += (nPosChar - nOffset);

						nValueLength = btRecvBuffer.Length - nOffset;

						// With no comma, the left length is negative and the dot is not looked for.
						if (nPosChar >= 0 && btRecvBuffer.Length == nOffset + nValueLength)
						{
							// 소숫점의 인덱스를 구한다.
							nPos = Array.IndexOf(btRecvBuffer, (byte)46, nOffset, nValueLength);
							// 소숫점 index부터 부터 전자저울에서 보내준 데이터의 실제 길이를 구한다.
							nRightLength = nPos - nPosChar - 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the distance from nOffset to the first dot (46), or a negative value when no dot
		/// is found.
		/// </summary>
		private static int GetLengthOfValueByDot(int nOffset, byte[] btRecvBuffer)
		{
			int nPos = 0;
			int nValueLength = 0;

			int nLength = 0;

			if (nOffset >= 0)
			{
				if (btRecvBuffer.Length >= nOffset)
				{
					nValueLength = btRecvBuffer.Length - nOffset;

					if (btRecvBuffer.Length == nOffset + nValueLength)
					{
						// 소숫점의 인덱스를 구한다.
						nPos = Array.IndexOf(btRecvBuffer, (byte)46, nOffset, nValueLength);
						// 소숫점 index부터 부터 전자저울에서 보내준 데이터의 실제 길이를 구한다.
						nLength = nPos - nOffset;
					}
				}
			}

			return nLength;
		}

		/// <summary>
		/// Picks the builder from the scale's work type; any other work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			switch (((ZaldetorLib.ScaleDevice)scaleConnect).WorkType)
			{
				case CommStateHandler.POPUP_UPLOAD:
					btCommand = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_DELETE:
					btCommand = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case 5001:
					btCommand = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
					break;
			}

			return btCommand;
		}
	}
}
