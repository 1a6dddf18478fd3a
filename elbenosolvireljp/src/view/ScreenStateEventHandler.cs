namespace elbeno.solvirel.jp.view
{
	/// <summary>
	/// 画面管理状態の更新イベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">画面管理状態の更新イベント</param>
	public delegate void ScreenStateEventHandler(object sender, ScreenStateEventArgs e);
}
