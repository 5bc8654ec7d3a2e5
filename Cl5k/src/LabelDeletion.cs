using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	/// <summary>
	/// Holds only MakePacket, which builds nothing.
	/// </summary>
	public static class LabelDeletion
	{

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
