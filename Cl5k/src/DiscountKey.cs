/*
 * Holds the shared all-upload state step and a MakePacket that returns null for every input
 * without reading the connection.
 */
using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;


namespace Cl5k
{
	public static class DiscountKey
	{
		/// <summary>
		/// READY becomes UPLOAD and CONTINUE becomes UPLOAD_EXIST_NEXT_SEND_DATA; other states are
		/// returned as given.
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
