/*
 * Gives the currency table the same set of builders and interpreters as the other tables. Every
 * builder returns null, and every interpreter returns a new, empty Depart without reading the
 * reply. MakePacket chooses a builder by the scale's work type, so for currency it gives null for
 * any work type and leaves nResult as the caller set it.
 */
using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	public static class Currency
	{
		/// <summary>
		/// Like the other four builders below, this returns null and does not touch nResult.
		/// </summary>
		public static byte[] Make4Download(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			return btCommand;
		}

		public static byte[] Make4Upload(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			return btCommand;
		}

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
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Currency.cs
        public static byte[] Make4DeleteOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;
			return btCommand;
		}


        //## Opération : Interprete4Download
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Currency.cs
        public static ZaldetorLib.Scale.Data.IData Interprete4Download(int nLanguage, ZaldetorLib.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
		{
			// The reply buffer and size are not read, so the returned Depart holds only its
			// default values. The same holds for the upload and delete interpreters below.
			ZaldetorLib.Scale.Data.Structure.Depart csDepart = new ZaldetorLib.Scale.Data.Structure.Depart();
			return csDepart;
		}

		public static ZaldetorLib.Scale.Data.IData Interprete4Upload(int nLanguage, ZaldetorLib.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
		{
			ZaldetorLib.Scale.Data.Structure.Depart csDepart = new ZaldetorLib.Scale.Data.Structure.Depart();
			return csDepart;
		}

		public static ZaldetorLib.Scale.Data.IData Interprete4Delete(int nLanguage, ZaldetorLib.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
		{
			ZaldetorLib.Scale.Data.Structure.Depart csDepart = new ZaldetorLib.Scale.Data.Structure.Depart();
			return csDepart;
		}
        #endregion

		/// <summary>
		/// Picks the builder from the scale's work type; any other work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			// The direct cast throws InvalidCastException if the connection is not a ScaleDevice.
			switch (((ZaldetorLib.ScaleDevice)scaleConnect).WorkType)
			{
				case CommStateHandler.POPUP_DOWNLOAD:
					btCommand = Make4Download(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_UPLOAD:
					// A single upload and an all-upload use different builders: POPUP_UPLOAD goes
					// to Make4UploadOne and POPUP_ALLUPLOAD goes to Make4Upload.
					btCommand = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_ALLUPLOAD:
					btCommand = Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				case CommStateHandler.POPUP_DELETE:
					btCommand = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
				// The literal work type 5001 selects Make4Delete, while POPUP_DELETE selects
				// Make4DeleteOne.
				case 5001:
					btCommand = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
					break;
			}

			return btCommand;
		}
    }
}
