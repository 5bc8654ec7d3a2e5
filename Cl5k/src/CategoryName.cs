/*
 * Reads the scale's replies for category names, choosing what to do from the work type and work
 * data held on the ScaleDevice. RecvPacket is the entry point. Downloads and most uploads go to
 * Interprete4Download or Interprete4Upload, which return an empty Depart. An upload whose work
 * data is the keypad-control request goes to GetRecvData instead, which parses the reply and
 * writes the category into the keypad data held in the scale's TempData. An all-upload also moves
 * nCommState on through ChangeStateForUploadAll, and MakePacket builds nothing.
 */
using System;

using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;
using SerializeableKeyPad;

namespace Cl5k
{
	partial class CategoryName
	{
		public static Zaldetor.Scale.Data.IData RecvPacket(int nLanguage, byte[] btRecvBuffer, int nRecvSize, ref Zaldetor.IConnect scaleConnect, ref int nResult, ref int nCommState)
		{
			ZaldetorLib.Scale.Data.IData pData = null;
			
			int nTempState = 0;
			int nTempNextData = 0;

			// A connection that is not a ScaleDevice leaves both values at 0. The switch then
			// takes a branch only if a work-type constant equals 0; otherwise null is returned.
			Zaldetor.ScaleDevice scale = scaleConnect as Zaldetor.ScaleDevice;

			if (scale != null)
			{
				nTempState = scale.WorkType;
				nTempNextData = scale.WorkData;
			}

			switch (nTempState)
			{
				case CommStateHandler.POPUP_DOWNLOAD:
					pData = Interprete4Download(nLanguage, btRecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
					break;

				case CommStateHandler.POPUP_UPLOAD:
					// Only the keypad-control request is parsed into real data; every other upload
					// reply gives the empty record from Interprete4Upload.
					if (nTempNextData == CommStateHandler.CTRL_KEY_GET_KEYPAD_CTRL)
					{
						pData = GetRecvData(nLanguage, btRecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
					}
					else
					{
						pData = Interprete4Upload(nLanguage, btRecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
					}
					break;
				case CommStateHandler.POPUP_ALLUPLOAD:
					pData = Interprete4Upload(nLanguage, btRecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
					// The state moves on after the reply is read. The caller gets STATE_UPLOAD in
					// place of STATE_READY, or STATE_UPLOAD_EXIST_NEXT_SEND_DATA in place of
					// STATE_CONTINUE.
					nCommState = ChangeStateForUploadAll(nCommState);
					break;
				case CommStateHandler.POPUP_DELETE:
					// Delete replies produce no record, so pData stays null.
					break;
			}

			return pData;
		}

		/// <summary>
		/// The scale's replies to a category name download or upload are not read: each returns
		/// the empty record, as Picture's readers do.
		/// </summary>
		public static ZaldetorLib.Scale.Data.IData Interprete4Download(int nLanguage, byte[] btRecvBuffer, int nRecvSize, ref ZaldetorLib.IConnect scaleConnect, ref int nResult, ref int nCommState)
		{
			ZaldetorLib.Scale.Data.Structure.Depart structureDepart = new ZaldetorLib.Scale.Data.Structure.Depart();

			return structureDepart;
		}

		public static ZaldetorLib.Scale.Data.IData Interprete4Upload(int nLanguage, byte[] btRecvBuffer, int nRecvSize, ref ZaldetorLib.IConnect scaleConnect, ref int nResult, ref int nCommState)
		{
			ZaldetorLib.Scale.Data.Structure.Depart structureDepart = new ZaldetorLib.Scale.Data.Structure.Depart();

			return structureDepart;
		}

		/// <summary>
		/// Maps READY to UPLOAD and CONTINUE to UPLOAD_EXIST_NEXT_SEND_DATA; any other state is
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

		public static ZaldetorLib.Scale.Data.IData GetRecvData(int nLanguage, byte[] btNowBuffer, int nNowSize, ref ZaldetorLib.IConnect scaleConnect, ref int nResult, ref int nCommState)
		{
			SerializableCategoryData clTemp = null;
			
			// The direct cast throws InvalidCastException for a connection that is not a
			// ScaleDevice. The keypad data comes from the first TempData entry, so that entry must
			// already hold a KeyV2RecvData.
			Zaldetor.ScaleDevice scale = (Zaldetor.ScaleDevice)scaleConnect;

			KeyV2RecvData data = scale.TempData.arrData[0] as KeyV2RecvData;

			if (scale != null)
			{
				scale.ScaleInfo.GetModel();

                // The keypad type of the held data is passed to the parser along with the reply;
                // the parsed category comes back in clTemp.
                nResult = Key.GetCategoryRecvData(btNowBuffer, nNowSize, nLanguage, out clTemp, data.KeypadData.KeypadData.Type);

                if (nResult == ZALDETORResult.OK)
				{
					// Copies the four parsed fields onto the object GetCategory returns for the
					// parsed code, and the caller receives the keypad data rather than clTemp. On
					// a result other than OK nothing is copied and the data is returned as it was.
					SerializableCategoryData category = data.KeypadData.GetCategory((int)clTemp.Code);

					category.Code		= clTemp.Code;
					category.Name		= clTemp.Name;
					category.Use		= clTemp.Use;
					category.ImageName	= clTemp.ImageName;
				}
			}

			return data;
		}

		/// <summary>
		/// No packet of this kind is built here, so every work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}
	}
}
