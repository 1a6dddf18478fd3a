/*
 * Scrolling text list control. Each added entry is kept as given and is also split into display
 * lines that fit the panel width. Only a window of those lines, starting at index, is drawn. Add
 * passes each entry to AddView, which wraps the text character by character using FontDraw
 * measurements and, while auto-scroll is on, moves the window forward as lines arrive. Draw paints
 * the pre-built background and frame, then the visible lines from top to bottom. The scrolling
 * methods move index only when the new window stays in range, and Index, Page and Count all count
 * wrapped lines, not added entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
  /// <summary>
  /// リストパネル
  /// ログなどのテキスト情報を表示用  要素とスクロールバー付き
  /// </summary>
  public class BasicListPanel : Control
  {
    protected Color foreColor;
    protected Color backColor;
    protected Color frameColor;

    protected Texture2D backTexture;
    protected Texture2D frameTexture;

    private Vector2 margin;
    private Vector2 viewArea;
    
    /// <summary>
    /// items holds the entries as they were added; view holds the wrapped lines that Draw, the
    /// scrolling methods and Count work on.
    /// </summary>
    private List<Entry> items;
    private List<Entry> view;

    private int lineHeight;
    /// <summary>
    /// index is the first visible line in view, and page is how many lines fit in the panel height.
    /// </summary>
    private int index;
    private int page;
    private bool autoScroll;

    public event EntryEventHandler InsertEntry;

    #region constructors
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name">パネルの名前</param>
    /// <param name="x">表示位置x</param>
    /// <param name="y">表示位置y</param>
    /// <param name="rect">コントロール領域</param>
    /// <param name="foreColor">要素の表示色</param>
    /// <param name="backColor">背景色</param>
    /// <param name="frameColor">枠の色</param>
    public BasicListPanel(string name, int x, int y, Rectangle rect, Color foreColor, Color backColor, Color frameColor)
    {
      this.name = name;
      this.position.X = x;
      this.position.Y = y;
      this.rectangle = rect;
      this.color = foreColor;
      this.backColor = backColor;
      this.frameColor = frameColor;
      Initalize();
    }
    #endregion

    public void Initalize()
    {
      items = new List<Entry>();
      view = new List<Entry>();
      margin = new Vector2(5.0f, 3.0f);
      autoScroll = true;

      // The usable text width is the panel width minus the left margin and another 15 pixels, so a
      // 200-wide panel wraps at 180.
      viewArea = new Vector2(rectangle.Width - margin.X - 15, rectangle.Height - margin.Y); 

      backTexture = SpriteGenerator.CreateFillSquare(rectangle.Width, rectangle.Height, backColor);
      frameTexture = SpriteGenerator.CreateSquare(rectangle.Width, rectangle.Height, frameColor);
      lineHeight = (int)FontDraw.GetSize("!").Y;
      // The cast applies to the height before the integer division: a height of 100 with a line
      // height of 16 gives (int)97 / 16 = 6 lines.
      page = (int)(rectangle.Height - margin.Y) / lineHeight;
    }

    /// <summary>
    /// 描画
    /// </summary>
    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Texture2D texture, Vector2 offset)
    {
      spriteBatch.Draw(backTexture, position + offset, color);
      spriteBatch.Draw(frameTexture, position + offset, color);

      Vector2 pos = position + margin;
      Vector2 loc = new Vector2(this.position.X + this.rectangle.Width, this.position.Y + this.rectangle.Height);
      pos += offset;
      loc += offset;
      //毎リフレッシュ描画します。
      for (int i = System.Math.Min(view.Count, index + page + 1), j = index; j < i; j++)
      {
        // Lines are drawn from index through index + page, capped at view.Count. Each next line
        // starts lineHeight below the Y that FontDraw.Draw returns, and loc passes the panel's
        // bottom-right corner to the call.
        pos.Y = FontDraw.Draw(view[j].Text, pos, loc, view[j].Color, true).Y + lineHeight;
      }
    }

    /// <summary>
    /// 要素を追加する
    /// </summary>
    /// <param name="item">追加する要素</param>
    public void Add(Entry item)
    {
      items.Add(item);
      AddView(item);

      // The event fires after the entry has been wrapped and scrolled, and it carries the original
      // unwrapped entry.
      if (InsertEntry != null)
      {
        InsertEntry.Invoke(this, new EntryEventArgs(item)); 
      }
    }

    /// <summary>
    /// 要素を削除
    /// </summary>
    public void Clear()
    {
      // The window returns to the top, and no event is raised.
      index = 0;
      view.Clear();
      items.Clear();
    }

    /// <summary>
    /// 新しい要素を表示用リストに追加する
    /// </summary>
    /// <param name="item">要素</param>
    private void AddView(Entry item)
    {
      //要素が表示領域に収まるかどうか
      if (viewArea.X > FontDraw.GetSize(item.Text).X)
      {
        // Text narrower than the usable width goes into view as the same Entry object; text
        // exactly as wide as the width takes the splitting path.
        view.Add(item);
      }
      else
      {
        float width = 0.0f;
        int l = 0;
        int c = 0;
        //要素を区切る
        for (int i = 0; i < item.Text.Length; i++)
        {
          Vector2 s = FontDraw.GetSize(item.Text[i]);

          // When the next character would pass the width, the run collected so far (c characters
          // from l) is emitted and that character starts the next run. With a width of 20 and
          // 8-pixel characters, "abcde" becomes "ab", "cd" and "e".
          if (viewArea.X < width + s.X)
          {
            //区切った文字列を表示用データに登録する
            view.Add(new Entry(item.Text.Substring(l, c), item.Color));
            l = i;
            c = 1;
            width = s.X;
            // Every emitted piece gets a scroll check, so one long entry can move the window by
            // several lines.
            doAutoScroll();
          }
          else
          {
            width += s.X;
            c++;
          }
        }

        //最後の部分を表示用データに登録する
        view.Add(new Entry(item.Text.Substring(l), item.Color));
      }
      doAutoScroll();
    }

    private void doAutoScroll()
    {
      if (!autoScroll)
      {
        return;
      }

      // Scrolling happens only when the view has just reached one line more than index + page.
      // With page 6 and index 0, the seventh line moves index to 1.
      if (view.Count == index + page + 1)
      {
        downScroll(1);
      }
    }

    #region アクセス
    /// <summary>
    /// 上方向へのスクロール
    /// </summary>
    public void upScroll(int amount)
    {
      // An amount that would take index below zero is ignored rather than clamped, so index 2 with
      // amount 3 stays at 2.
      if (index < 1)
        return;
      if (index - amount < 0)
        return;
      index -= amount;
    }

    /// <summary>
    /// 下方向へのスクロール
    /// </summary>
    public void downScroll(int amount)
    {
      // A move is refused if it would leave fewer than page lines after index. With view 20, page
      // 6 and index 13, an amount of 1 is accepted (14 + 6 = 20) but 2 is not.
      if (view.Count < index + amount + page)
        return;
      index += amount;
    }

    /// <summary>
    /// 特定のインデックスから表示するようにする
    /// </summary>
    public void setIndex(int index)
    {
      // Same range rule as downScroll, applied to an absolute index.
      if (view.Count < index + page)
        return;
      this.index = index;
    }

    /// <summary>
    /// 表示色の設定/取得
    /// </summary>
    public Color ForeColor { get { return color; } set { color = value; } }


    /// <summary>
    /// 自動スクロールの設定/取得
    /// </summary>
    public bool AutoScroll { get { return autoScroll; } set { autoScroll = value; } }

    /// <summary>
    /// 現在のインデックスの取得用
    /// </summary>
    public int Index { get { return index; } }

    /// <summary>
    /// 一画面内の列数の取得用
    /// </summary>
    public int Page { get { return page; } }

    /// <summary>
    /// 要素数の取得用
    /// </summary>
    public int Count { get { return view.Count; } }
    #endregion
  }
}
