namespace elbeno.solvirel.jp.view
{
	/// <summary>
	/// キーイベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">キーイベントの情報</param>
	public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
