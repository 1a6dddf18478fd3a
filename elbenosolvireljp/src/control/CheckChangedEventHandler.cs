namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// 選択状態の変更イベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">選択状態の変更イベント</param>
	public delegate void CheckChangedEventHandler(object sender, CheckChangedEventArgs e);
}
