namespace elbeno.solvirel.jp.viewManager
{
  /// <summary>
  /// ゲーム画面の状態が変化する時のイベントハンドル
  /// </summary>
  public delegate void ScreenStateEventHandler(object sender, ScreenStateEventArgs e);

  /// <summary>
  /// ゲーム画面の状態
  /// </summary>
  public enum ScreenState
  {
    /// <summary>
    /// 初期状態
    /// </summary>
    Entry,

    /// <summary>
    /// アクティブ状態
    /// </summary>
    Active,

    /// <summary>
    /// 画面が終了する時の状態
    /// </summary>
    Exiting,

    /// <summary>
    /// 終了状態
    /// </summary>
    Exit,

    /// <summary>
    /// 設けられている全てのゲーム画面がロックされる時の状態
    /// </summary>
    Locking,

    /// <summary>
    /// ロック状態
    /// </summary>
    Lock,

    /// <summary>
    /// ゲーム画面が有効になる状態
    /// </summary>
    Foward,

    /// <summary>
    /// 不活性状態
    /// </summary>
    Hidden
  }
}
