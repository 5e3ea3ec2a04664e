using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// 게임 종료 팝업 정보
	/// </summary>
	[Serializable]
	public class QuitOutput
	{
		/// <summary>
		/// Image and link for the popup shown when quitting the game.
		/// </summary>
		public string ImageUrl;
		public string LinkUrl;
	}
}
