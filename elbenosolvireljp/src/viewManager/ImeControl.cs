/*
 * Delegates for the input-method events that ViewManager handles: text, conversion candidates and
 * keys.
 */
namespace elbeno.solvirel.jp.viewManager
{
  public delegate void InputEventHandler(object sender, StringEventArgs e);

  /// <summary>
  /// 変換候補が検出された場合の処理
  /// </summary>
  public delegate void ConvertEventHandler(object sender, ConversionEventArgs e);

  public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
