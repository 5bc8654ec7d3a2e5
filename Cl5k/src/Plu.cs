/*
 * Builds the PLU delete command and holds helpers for reading PLU records. SetField stores one
 * decoded field into a Plu record by its field id, and three helpers count text chunks, measure
 * null-terminated runs and split byte arrays. The schema and user level are read from the
 * LibConfig singleton on each access. MakePacket routes only POPUP_DELETE, to Make4DeleteOne, and
 * gives null for every other work type.
 */
using System;
using System.Collections.Generic;

using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;
using SerializeableKeyPad;

namespace Cl5k
{
    //## Model : Classificateur d'objet
    //## Type : class
    //## Class Name : Plu
	public static class Plu
	{
		private const int SCALE_MAINVERSION_194 = 194;
		private const int SCALE_MAINVERSION_294 = 294;
		private const int SCALE_MAINVERSION_301 = 301;

		private const int SCALE_SUBVERSION_8 = 8;

		private const int SCALE_DATA_VERSION = 109;

		//# 2021.10.15: Max added.
		private const int CL5X_DIRECTING_MAX_FULL = 2100;
		/// <summary>
		/// Chunk size for GetDirectIngredientDivideCount: text up to the 2100-byte cap is counted
		/// in pieces of this many bytes.
		/// </summary>
		private const int CL5X_DIRECTING_MAX_ONLY_ING = 600;
		private const int CL5X_DIRECTING_MAX_ONLY_ING2 = 300;
		private const int DIRECTING_LENGTH = 300;


		/// <summary>
		/// Read through LibConfig.Instance on each access rather than cached, so a config change is
		/// seen on the next read.
		/// </summary>
		private static int UserLevel
		{
			get { return LibConfig.Instance.UserLevel; }
		}

        //## Attribut : PluSchema
		private static Dictionary<int, FieldInfo> PluSchema
		{
			// The PLU table schema, keyed by int, fetched from LibConfig on every access.
			get { return LibConfig.Instance.GetTableSchema(DataCtrl.ETable.Plu); }
		}

		/// <summary>
		/// READY becomes UPLOAD and CONTINUE becomes UPLOAD_EXIST_NEXT_SEND_DATA; other states are
		/// returned unchanged.
		/// </summary>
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
        //## Opération : Make4DeleteOne
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Plu.cs
		public static byte[] Make4DeleteOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			byte[] btTemp = null;

			byte[] btSendBuffer = new byte[4096];
			int nSendOffset = 0;
			string strSend = "";


			ZaldetorLib.Scale.Data.Structure.Plu csPlu = (ZaldetorLib.Scale.Data.Structure.Plu)sendData;

			// Both the department and the PLU number must be at least 1; otherwise the command is
			// null and nResult is SEND_DATA_ERROR.
			if (csPlu.nDepart < 1 || csPlu.nPLU < 1)
			{
				nResult = ZALDETORResult.SEND_DATA_ERROR;
				return btCommand;
			}

			// The department takes two hex digits and the PLU number six: department 1 and PLU
			// 1234 give "C43F13,010004D2", then LF.
			strSend = string.Format("C43F13,{0:X2}{1:X6}", csPlu.nDepart, csPlu.nPLU);
			btTemp = ZaldetorLib.Scale.Language.GetBufferAsCodePage(strSend, nLanguage);
			Buffer.BlockCopy(btTemp, 0, btSendBuffer, nSendOffset, btTemp.Length);
			nSendOffset += btTemp.Length;

			btSendBuffer[nSendOffset++] = ZaldetorLib.SpecialCharacter.LF;

			// The 4096-byte work buffer is trimmed to exactly the bytes written, so the returned
			// command carries no trailing zeros.
			btCommand = new byte[nSendOffset];
			Buffer.BlockCopy(btSendBuffer, 0, btCommand, 0, nSendOffset);

			if (btCommand.Length > 0) nResult = ZALDETORResult.DATA_SENDING;
			else nResult = ZALDETORResult.TOTAL_DATA_SENDING_FAIL;

			return btCommand;
		}
        #endregion
        //## Opération : SetField
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Plu.cs
		private static int SetField(int nCountry, int nLanguage, int nId, int nType, int nSize, int nScaleModel, byte[] btValue, ref ZaldetorLib.Scale.Data.Structure.Plu clResult)
		{
			int nResult = 0;

			// Each id sets one member, with the integer from LibConfig.GetInteager cast to that
			// member's type. Ids with no case, such as 2 or 7, leave the record unchanged. Names
			// and the direct ingredient text are decoded through GetUnicodStringOfBuffer with the
			// language. The prefix, extended barcode and picture file are decoded through
			// GetStringOfBuffer.
			switch(nId)
			{
				case 1:  clResult.nDepart						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 3:
					// Only for Korea does the model matter. A CL7200 reads the prefix as text; any
					// other model formats its integer value as a string, so 25 becomes "25". Every
					// other country reads the prefix as text.
					switch (nCountry)
					{
						case LanguageCode.KOREA:
							if (nScaleModel == (int)PluRecord.DataType.CL7200)
								clResult.strPrefix = Language.GetStringOfBuffer(btValue); 
							else
								clResult.strPrefix = string.Format("{0}", LibConfig.GetInteager(nType, nSize, btValue));;
							break;
						default: 
							clResult.strPrefix = Language.GetStringOfBuffer(btValue); 
							break;
					}
					break;
				case 4:  clResult.nPLUType						 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 5:  clResult.nWeightUnit					 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 6:  clResult.nUnitPrice					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 8:  clResult.nTaxNo						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 9:  clResult.nGroup						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				// The eight names are spread over ids 10, 30 and 31 for names 1 to 3, and ids 92
				// to 96 for names 4 to 8.
				case 10: clResult.strName1						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 11: clResult.nItemCode						 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 12: clResult.nTareNo						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 13: clResult.nTare							 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 14: clResult.nPieces						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 15: clResult.nQuatSymbol					 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 16: clResult.nSellDate						 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 17: clResult.nSellTime						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 18: clResult.nPackDate						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 19: clResult.nPackTime						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 20: clResult.nProduceDate					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 22: clResult.nCookDate						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 23: clResult.nTareLimit					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 24: clResult.nPerTare						 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 25: clResult.nIngredient					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 26: clResult.nPriceType					 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 30: clResult.strName2						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 31: clResult.strName3						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 35: clResult.nTraceability					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 36: clResult.nPicture						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				// Font sizes 1 to 8 sit at the consecutive ids 39 to 46.
				case 39: clResult.nNameFontSize1				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 40: clResult.nNameFontSize2				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 41: clResult.nNameFontSize3				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 42: clResult.nNameFontSize4				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 43: clResult.nNameFontSize5				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 44: clResult.nNameFontSize6				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 45: clResult.nNameFontSize7				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 46: clResult.nNameFontSize8				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 49: clResult.strBarcodeEx					 = Language.GetStringOfBuffer(btValue, nLanguage); break;
				case 50: clResult.nBonus						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 51: clResult.nTraceItemFlag				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 55: clResult.nOrigin						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 60: clResult.nLinkPLUCount					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 61: clResult.nLinkPLUDept1					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 62: clResult.nLinkPLUDept2					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 64: clResult.nCouplePLUDept				 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 65: clResult.nLinkPLUNo1					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 66: clResult.nLinkPLUNo2					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 68: clResult.nCouplePLUNo					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				// Case order does not matter in a switch, so listing 71 before 70 and 69 has no
				// effect.
				case 71: clResult.nRefPLUNo						 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 70: clResult.nNutrifact					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 69: clResult.nRefPLUDept					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 76: clResult.nSellByDateFlag				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 77: clResult.nSellByTimeFlag				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 78: clResult.nPackedDateFlag				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 79: clResult.nPackedTimeFlag				 = (byte)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 80: clResult.nLabel1						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 81: clResult.nLabel2						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 85: clResult.nBarcode1						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 86: clResult.nBarcode2						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 90: clResult.nSaleMSG						 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 91: clResult.nSpecialPrice					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 92: clResult.strName4						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 93: clResult.strName5						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 94: clResult.strName6						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 95: clResult.strName7						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 96: clResult.strName8						 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				// nDirectSize and strDirectIngredient are stored separately; setting one does not
				// change the other.
				case 98: clResult.nDirectSize					 = (ushort)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 99: clResult.strDirectIngredient			 = Language.GetUnicodStringOfBuffer(btValue, nLanguage); break;
				case 100: clResult.nFixWeight					 = (uint)LibConfig.GetInteager(nType, nSize, btValue);; break;
				case 101: clResult.strPictureFile				 = Language.GetStringOfBuffer(btValue, nLanguage); break;
			}

			// The result is OK for every id, known or not, so a caller cannot detect an unmapped
			// id from it.
			nResult = ZALDETORResult.OK;

			return nResult;
		}


        //## Opération : GetDirectIngredientDivideCount
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Plu.cs
		private static int GetDirectIngredientDivideCount(int nDirectSize)
		{
			int nTotalDivideCount = 0;

			int nLangDataSize = nDirectSize;
			
			//# In case of setting over max : Data loss by setting limit size 2100byte
			if (nLangDataSize > CL5X_DIRECTING_MAX_FULL)
			{
				nLangDataSize = CL5X_DIRECTING_MAX_FULL;
			}
			// Divides by 600 and rounds up. 1300 bytes give 2 with remainder 100, so 3. 2500 is
			// first capped to 2100, which gives 3 with remainder 300, so 4. 0 gives 0.
			nTotalDivideCount = nLangDataSize / CL5X_DIRECTING_MAX_ONLY_ING;			
			if ((nLangDataSize % CL5X_DIRECTING_MAX_ONLY_ING) != 0) nTotalDivideCount++;

			return nTotalDivideCount;
		}
		//2016.06.10: add to color
		private static int GetStrLenByNull(byte[] arrData, int nStart, int nEnd)
		{
			int nCount = 0;
			byte v = 0;

			// Counts bytes from nStart up to but not including nEnd and stops at the first zero:
			// {0x41,0x42,0x00,0x43} from 0 to 4 gives 2. nEnd must not exceed the array length.
			for (int i = nStart; i < nEnd; i++)
			{
				v = arrData[i];

				if (v == 0x00)
				{
					break;
				}
				else
				{
					nCount++;
				}
			}
			return nCount;
		}
		//## Opération : ByteArrySplit
		//## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Plu.cs
		private static byte[][] ByteArrySplit(byte[] btArryDirectText, byte btValue)
		{
			List<byte[]> ByteSplit = new List<byte[]>();

			List<byte> DirectText = new List<byte>();

			// Each separator closes the current piece and is dropped. Two separators in a row give
			// an empty piece, and a leading separator gives an empty first piece.
			foreach (byte t in btArryDirectText)
			{
				if (t == btValue)
				{
					ByteSplit.Add(DirectText.ToArray());
					DirectText.Clear();
				}
				else
				{
					DirectText.Add(t);
				}
			}

			// A trailing separator adds no empty last piece, so splitting {1,0,2,0} on 0 gives [1]
			// and [2]; an empty input gives an empty array.
			if (DirectText.Count > 0)
			{
				ByteSplit.Add(DirectText.ToArray());
			}

			return ByteSplit.ToArray();
		}


		/// <summary>
		/// Picks the builder from the scale's work type; any other work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			// The cast throws InvalidCastException when the connection is not a ScaleDevice.
			switch (((ZaldetorLib.ScaleDevice)scaleConnect).WorkType)
			{
				case CommStateHandler.POPUP_DELETE:
					btCommand = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
			}

			return btCommand;
		}
	}
}
