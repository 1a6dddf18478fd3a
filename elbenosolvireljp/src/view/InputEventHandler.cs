namespace elbeno.solvirel.jp.view
{
	/// <summary>
	/// 文字列の挿入イベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">文字列の挿入イベント</param>
	public delegate void InputEventHandler(object sender, StringEventArgs e);
}
