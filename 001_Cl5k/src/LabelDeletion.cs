using Zaldetor;
using Zaldetor.Scale;
using DataCtrl;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;
using ZaldetorLib = Zaldetor;

namespace Cl5k
{
	/// <summary>
	/// A class with no members.
	/// </summary>
	public static class LabelDeletion
	{
	}
}
