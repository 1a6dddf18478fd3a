namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// リストボックスの要素の更新イベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">リストボックスの要素の更新イベント</param>
	public delegate void EntryEventHandler(object sender, EntryEventArgs e);
}
