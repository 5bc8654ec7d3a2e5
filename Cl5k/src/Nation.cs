/*
 * Builds text commands for the nation table, one record at a time, keyed by the number nNo. Each
 * builder casts sendData to a Nation and rejects a number below 1 with SEND_DATA_ERROR and a null
 * command. Otherwise it writes the number in hex into a command encoded with the language's code
 * page. The download carries a length-prefixed name and a BCC byte, while the upload and delete
 * requests end in LF. MakePacket picks the builder from the scale's work type.
 */
using System;

using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	public static class Nation
	{
		private static int ChangeStateForUploadAll(int nCommState)
		{
			int nStateValue = nCommState;

			switch (nCommState)
			{
				case CommStateHandler.STATE_READY:
					nStateValue = CommStateHandler.STATE_UPLOAD;
					break;
				case CommStateHandler.STATE_CONTINUE:
					nStateValue = CommStateHandler.STATE_UPLOAD_EXIST_NEXT_SEND_DATA;
					break;
			}

			return nStateValue;
		}
		#region //## Publuc Method
		//## Opération : Make4Download
		//## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Nation.cs
		public static byte[] Make4Download(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			byte[] btNameSend = null;
			byte[] btNameTemp = null;

			byte[] btSendBuffer = new byte[4096];
			int nSendSize_Temp = 0;
			int nSendOffset = 0;

			string strNameSend = "";

			int nNameSize = 0;

			ZaldetorLib.Scale.Data.Structure.Nation csNation = (ZaldetorLib.Scale.Data.Structure.Nation)sendData;


			// A number below 1 is refused before any buffer is filled, so the caller gets null and
			// SEND_DATA_ERROR.
			if (csNation.nNo < 1)
			{
				nResult = ZALDETORResult.SEND_DATA_ERROR;
				return btCommand;
			}
			
			// A null or empty name writes no D= field, which leaves the payload empty; the BCC and
			// the header are still built.
			if (string.IsNullOrEmpty(csNation.strName) != true)
			{
				btNameTemp = ZaldetorLib.Scale.Language.GetBufferAsCodePage(csNation.strName, nLanguage);
				nNameSize = btNameTemp.Length;

				// The prefix gives the encoded name length in bytes as two hex digits. For
				// example, a name that encodes to 3 bytes gives "D=03.", and the 3 name bytes
				// follow it.
				strNameSend = string.Format("D={0:X2}.", nNameSize);
				btNameSend = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strNameSend, nLanguage);
				Buffer.BlockCopy(btNameSend, 0, btSendBuffer, nSendOffset, btNameSend.Length);
				nSendOffset += btNameSend.Length;

				Buffer.BlockCopy(btNameTemp, 0, btSendBuffer, nSendOffset, nNameSize);
				nSendOffset += nNameSize;
			}

			// The payload length is taken before the BCC byte is appended. The L field therefore
			// counts only the D= field and the name, and the BCC covers those same bytes.
			nSendSize_Temp = nSendOffset;
			btSendBuffer[nSendOffset] = ZaldetorLib.CHECKSUM.GetBcc(btSendBuffer, 0, nSendSize_Temp);
			nSendOffset++;

			// The header writes nNo as four hex digits and the payload length as three: nNo 26
			// with a 10-byte payload gives "W30F04,001AL00A:". After this line nSendSize_Temp
			// becomes the payload plus the BCC, so the copy below includes the BCC byte.
			strNameSend = string.Format("W30F04,{0:X4}L{1:X3}:", csNation.nNo, nSendSize_Temp);
			nSendSize_Temp = nSendOffset;
			nSendOffset = 0;

			btNameSend = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strNameSend, nLanguage);
			// btCommand is still null here, so it is sized to exactly the header plus the payload
			// plus the BCC; no LF is appended.
			if (btCommand == null) btCommand = new byte[nSendSize_Temp + btNameSend.Length];
			Buffer.BlockCopy(btNameSend, 0, btCommand, nSendOffset, btNameSend.Length);
			nSendOffset += btNameSend.Length;

			Buffer.BlockCopy(btSendBuffer, 0, btCommand, nSendOffset, nSendSize_Temp);
			nSendOffset += nSendSize_Temp;

			nResult = ZALDETORResult.OK;
			return btCommand;
		}
		//## Opération : Make4Upload
		//## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Nation.cs
		public static byte[] Make4Upload(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			byte[] btTemp = null;

			int nSendOffset = 0;
			string strSend = "";

			ZaldetorLib.Scale.Data.Structure.Nation csNation = (ZaldetorLib.Scale.Data.Structure.Nation)sendData;

			if (csNation.nNo < 1)
			{
				nResult = ZALDETORResult.SEND_DATA_ERROR;
				return btCommand;
			}


			// A read request for one record: nNo 26 gives "R31F04,001A" followed by LF.
			// Make4UploadOne builds the same bytes.
			strSend = string.Format("R31F04,{0:X4}", csNation.nNo);
			btTemp = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strSend, nLanguage);
			btCommand = new byte[btTemp.Length + 1];
			Buffer.BlockCopy(btTemp, 0, btCommand, nSendOffset, btTemp.Length);
			btCommand[btTemp.Length] = ZaldetorLib.SpecialCharacter.LF;

			// A built request reports DATA_SENDING, whereas Make4Download reports OK.
			if (btCommand.Length > 0) nResult = ZALDETORResult.DATA_SENDING;
			else nResult = ZALDETORResult.TOTAL_DATA_SENDING_FAIL;

			return btCommand;
		}
		//## Opération : Make4UploadOne
		//## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Nation.cs
		public static byte[] Make4UploadOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			byte[] btTemp = null;

			int nSendOffset = 0;
			string strSend = "";

			ZaldetorLib.Scale.Data.Structure.Nation csNation = (ZaldetorLib.Scale.Data.Structure.Nation)sendData;

			if (csNation.nNo < 1)
			{
				nResult = ZALDETORResult.SEND_DATA_ERROR;
				return btCommand;
			}

			// Identical to Make4Upload; only the work type decides which of the two MakePacket
			// calls.
			strSend = string.Format("R31F04,{0:X4}", csNation.nNo);
			btTemp = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strSend, nLanguage);
			btCommand = new byte[btTemp.Length + 1];
			Buffer.BlockCopy(btTemp, 0, btCommand, nSendOffset, btTemp.Length);
			btCommand[btTemp.Length] = ZaldetorLib.SpecialCharacter.LF;

			if (btCommand.Length > 0) nResult = ZALDETORResult.DATA_SENDING;
			else nResult = ZALDETORResult.TOTAL_DATA_SENDING_FAIL;

			return btCommand;
		}
		//## Opération : Make4DeleteOne
		//## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Nation.cs
		public static byte[] Make4DeleteOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			byte[] btTemp = null;

			int nSendOffset = 0;
			string strSend = "";


			ZaldetorLib.Scale.Data.Structure.Nation csNation = (ZaldetorLib.Scale.Data.Structure.Nation)sendData;

			if (csNation.nNo < 1)
			{
				nResult = ZALDETORResult.SEND_DATA_ERROR;
				return btCommand;
			}

			// The number follows a fixed "04" after the comma: nNo 300 gives "C41F31,04012C", then
			// LF.
			strSend = string.Format("C41F31,04{0:X4}", csNation.nNo);
			btTemp = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strSend, nLanguage);
			btCommand = new byte[btTemp.Length + 1];
			Buffer.BlockCopy(btTemp, 0, btCommand, nSendOffset, btTemp.Length);
			btCommand[btTemp.Length] = ZaldetorLib.SpecialCharacter.LF;

			if (btCommand.Length > 0) nResult = ZALDETORResult.DATA_SENDING;
			else nResult = ZALDETORResult.TOTAL_DATA_SENDING_FAIL;

			return btCommand;
		}
		#endregion

		/// <summary>
		/// Picks the builder from the scale's work type; any other work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			// The cast throws InvalidCastException if the connection is not a ScaleDevice.
			switch (((ZaldetorLib.ScaleDevice)scaleConnect).WorkType)
			{
				case CommStateHandler.POPUP_DOWNLOAD:
					btCommand = Make4Download(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_UPLOAD:
					btCommand = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_ALLUPLOAD:
					btCommand = Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_DELETE:
					btCommand = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
			}

			return btCommand;
		}
	}
}
