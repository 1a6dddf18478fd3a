namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// 透明度の変更イベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">透明度の変更イベント</param>
	public delegate void AlphaChangedEventHandler(object sender, AlphaChangedEventArgs e);
}
