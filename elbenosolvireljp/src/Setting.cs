namespace elbeno.solvirel.jp
{
	/// <summary>
	/// 操作のタイミング設定(ミリ秒)
	/// </summary>
	public static class Setting
	{
		/// <summary>
		/// ダブルクリックとみなす二回の開放の間隔
		/// </summary>
		public const double DOUBLE_CLICK_TIMING = 500;

		/// <summary>
		/// ボタンを押し続けてから長押しイベントが始まるまでの時間
		/// </summary>
		public const double BUTTON_DOWN_REPEAT_START = 500;

		/// <summary>
		/// 長押しイベントの間隔
		/// </summary>
		public const double BUTTON_DOWN_REPEAT_TIMING = 100;
	}
}
