using System;

using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;


namespace Cl5k
{
	class ScaleConfig
	{
		private int UserLevel;

		public ScaleConfig(int nUserLevel)
		{
			UserLevel = nUserLevel;
		}

		public byte[] Make4Upload(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}

		public byte[] Make4UploadOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}

		public byte[] Make4Delete(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}

		public byte[] Make4DeleteOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}

		/// <summary>
		/// On an empty reply, the result carries an error text and nNo 0, and nResult is left as
		/// the caller set it.
		/// </summary>
		public ZaldetorLib.Scale.Data.IData Interprete4Download(int nLanguage, ZaldetorLib.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
		{
			ZaldetorLib.Scale.Data.Structure.ScaleConfig csResult = new ZaldetorLib.Scale.Data.Structure.ScaleConfig();

			if (btRecvBuffer == null || nRecvSize == 0)
			{
				csResult.strName = string.Format("i00F40:E{0:D2}", Math.Abs(ZALDETORResult.MODEL_DATA_ERROR));
				csResult.nNo = 0;
				return csResult;
			}

			string strModel = "";
			int i = 0;

			int nOffset;
			
			// Collects the model text from the start of the payload up to LF or the end of the
			// reply; the bounds check runs before the byte is read.
			for (nOffset = RecvHandler.GetStartPosition(btRecvBuffer, nRecvSize); nOffset + i < nRecvSize && btRecvBuffer[nOffset + i] != SpecialCharacter.LF; i++)
			{
				if (nOffset + i >= nRecvSize) break; //2016.03.09 added to safe code

				strModel += (char)btRecvBuffer[nOffset + i];
			}

			i = 0;
			byte[] btData = null;
			string strData = "";
			// Looks for an "r=" marker followed by two hex digits, which are parsed into nNo. For
			// example, "r=1A" gives 26. The marker and its digits must lie inside the reply.
			while (i + 4 < nRecvSize)
			{
				i++;
				if (btRecvBuffer[i] == 'r' && btRecvBuffer[i + 1] == '=')
				{
					i += 2;

					btData = new byte[2];
					Buffer.BlockCopy(btRecvBuffer, i, btData, 0, 2);

					strData = Language.GetStringOfBuffer(btData);

					csResult.nNo = Convert.ToUInt16(strData, 16);

					i += 2;
				}
			}

			int nPos = RecvHandler.GetDataPosition(btRecvBuffer, nRecvSize);

			// nResult is set to OK only when the data position falls inside the reply; an 'E' at
			// that position means the scale reported an error. Otherwise nNo keeps the "r=" number.
			if (nPos < nRecvSize)
			{
				if (btRecvBuffer[nPos] != 'E')
				{
					csResult.strName = strModel;
				}
				else
				{
					csResult.strName = string.Format("i00F40:E{0:D2}", Math.Abs(ZALDETORResult.MODEL_DATA_ERROR));
					csResult.nNo = 0;
				}

				nResult = ZALDETORResult.OK;
			}

			return csResult;
		}

		public ZaldetorLib.Scale.Data.IData Interprete4Upload(int nLanguage, ZaldetorLib.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
		{
			ZaldetorLib.Scale.Data.Structure.ScaleConfig csResult = new ZaldetorLib.Scale.Data.Structure.ScaleConfig();

			return csResult;
		}

		public ZaldetorLib.Scale.Data.IData Interprete4Delete(int nLanguage, ZaldetorLib.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
		{
			ZaldetorLib.Scale.Data.Structure.ScaleConfig csResult = new ZaldetorLib.Scale.Data.Structure.ScaleConfig();

			return csResult;
		}
	}
}
