namespace elbeno.solvirel.jp.view
{
	/// <summary>
	/// 文字列のコンバートイベントのデリゲートクラス
	/// </summary>
	/// <param name="sender">イベント発生源</param>
	/// <param name="e">文字列のコンバートイベント</param>
	public delegate void ConvertEventHandler(object sender, ConversionEventArgs e);
}
