/*
 * Handles the cutting table, for which only a single upload is routed. MakePacket sends
 * POPUP_UPLOAD to Make4UploadOne, which returns null, so no command is built for any work type.
 */
using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	public static class Cutting
	{
		/// <summary>
		/// READY becomes UPLOAD and CONTINUE becomes UPLOAD_EXIST_NEXT_SEND_DATA; other states pass
		/// through unchanged.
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
        //## Opération : Make4UploadOne
        //## File Patch : I:\13.3.0_GlobalRelease\DataTransferAPI_130\DataTransferAPI\ScaleComm\Scale\Cutting.cs
        public static byte[] Make4UploadOne(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			return btCommand;
		}
        #endregion

		/// <summary>
		/// Picks the builder from the scale's work type; any other work type gives null.
		/// </summary>
		public static byte[] MakePacket(int nLanguage, ZaldetorLib.IConnect scaleConnect, ZaldetorLib.Scale.Data.IData sendData, ref int nResult)
		{
			byte[] btCommand = null;

			// The cast throws InvalidCastException when the connection is not a ScaleDevice, even
			// though every branch ends in null.
			switch (((ZaldetorLib.ScaleDevice)scaleConnect).WorkType)
			{
				case CommStateHandler.POPUP_UPLOAD:
					btCommand = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
					break;
			}

			return btCommand;
		}
    }
}
