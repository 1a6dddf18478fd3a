namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// サイズの変更イベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">サイズの変更イベント</param>
	public delegate void ResizeEventHandler(object sender, ResizeEventArgs e);
}
