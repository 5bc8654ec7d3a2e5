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
		/// Same mapping as the other tables: READY becomes UPLOAD, CONTINUE becomes the next-data
		/// form, and all other states pass through.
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

	}
}
