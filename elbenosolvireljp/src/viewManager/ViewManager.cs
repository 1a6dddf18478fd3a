/*
 * Game component that keeps forms by name and a list of screens, updates and draws those screens,
 * and renders the input-method composition text and candidate list. Initialize connects the
 * ImeControl events to the handlers below. These handlers store the clause, attribute and
 * candidate state that DrawText later draws, and they pass committed text and key presses to
 * activeForm, so a form must be made active before input arrives. Forms and screens added before
 * Initialize are loaded by LoadContent; ones added later are loaded on add. ChangeScreen marks the
 * last screen as Exiting, and its StateChange event then replaces every screen with the queued
 * one, or exits the game if none was queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.viewManager
{
  /// <summary>
  /// XNAを使ったGUIのViewカスタマイズクラス
  /// 
  /// Formの設定
  /// Screen:lockの設定
  /// をしてくれます。
  /// </summary>
  public class ViewManager : DrawableGameComponent
  {
    /// <summary>
    /// Keyed by form name; adding a second form with the same name throws from Dictionary.Add.
    /// </summary>
    private Dictionary<string, BasicForm> forms = new Dictionary<string, BasicForm>();
    /// <summary>
    /// Screens update and draw in list order, and ChangeScreen treats the last one as the front
    /// screen.
    /// </summary>
    private List<BasicScreen> screens = new List<BasicScreen>();
    /// <summary>
    /// Held between ChangeScreen and the StateChange callback; null at that point means the game
    /// exits.
    /// </summary>
    private BasicScreen nextScreen;
    private SpriteBatch spriteBatch;                             //使用するSpriteBatch
    private Texture2D texture;                                   //コントロールテクスチャ
    private Texture2D dummy;                                     //背景用ダミーテクスチャ
    private Texture2D[] texBack;                                 //候補文字列の背景用テクスチャ
    private Texture2D[] UnderLine;                               //下線用テクスチャ[0]は無変換用[1]は変換中の[2]は変換完了文字列
    private BasicForm activeForm;                                //現在アクティブのフォーム

    /// <summary>
    /// clause and attribute are parallel arrays: attribute[i] selects the underline texture for
    /// clause[i], and the value 1 marks the clause the candidate list is anchored to.
    /// </summary>
    private string[] clause;                                     //入力中の文字列
    private int[] attribute;                                     //文字属性列
    private string[] candidate;                                  //入力確定時の候補文字

    private int selection;                                       //選択候補

    private bool isInitialized;                                  //初期化フラグ

    /// <summary>
    /// Paging example: with selection 7, the list shows candidates 5 to 9 (or fewer if the list is
    /// shorter).
    /// </summary>
    private int page = 5;                                         //ページあたりの候補数

    private double blinkTimer;                                   //カーソル点滅タイミング計測用
    /// <summary>
    /// The cursor flips each time more than 600 ms pass, so one full blink takes about 1.2 s.
    /// </summary>
    private double cursorBlinkTiming = 600;                      //カーソルが点滅するタイミング(ms)
    private bool showCursor;                                     //カーソル表示
    private Vector2 center;                                      //画面の中心ベクトル

    /// <summary>
    /// Updated on every key release: true when no composition is pending.
    /// </summary>
    private bool inputConpulete;                                 //入力完了フラグ

    #region 取得・設定
    /// <summary>
    /// コントロールテクスチャの取得
    /// </summary>
    public Texture2D ControlTexture { get { return texture; } }

    /// <summary>
    /// SpriteBatch
    /// </summary>
    public SpriteBatch SpriteBatch { get { return spriteBatch; } }

    /// <summary>
    /// 入力完了したかどうか
    /// </summary>
    public bool IsInputComplete { get { return this.inputConpulete; } }

    /// <summary>
    /// 入力中の文字列
    /// </summary>
    public string[] Clause { get { return this.clause; } }
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ViewManager(Game game)
      : base(game)
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
      base.Initialize();

      // The IME hooks are bound to the game window, and their events are then routed to this
      // class.
      ImeControl.Initialize(this.Game.Window);

      ImeControl.InputtedText += new InputEventHandler(InputText);
      ImeControl.InputtingText += new InputEventHandler(InputClause);
      ImeControl.ChangeCandidate += new ConvertEventHandler(ChangeCandidate);
      ImeControl.KeyDown += new KeyEventHandler(KeyDown);
      ImeControl.KeyUp += new KeyEventHandler(KeyUp);

      // Integer halves of the viewport size; DrawText compares against the Y value to choose which
      // way the candidate list opens.
      center = new Vector2(this.GraphicsDevice.Viewport.Width / 2, this.GraphicsDevice.Viewport.Height / 2);

      // Set after base.Initialize, which in XNA runs LoadContent, so from here on AddForm and
      // AddScreen load content themselves.
      isInitialized = true;
    }

    /// <summary>
    /// 使用するテクスチャの読み込み
    /// </summary>
    protected override void LoadContent()
    {
      ContentManager content = this.Game.Content;

      this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
      // FontDraw and SpriteGenerator are set up before any texture is generated and before the
      // forms and screens load.
      FontDraw.Initalize(this.spriteBatch);

      SpriteGenerator.Initialize(this.GraphicsDevice, this.Game.Window.Handle);

      #region Control読み込み
      // If the control image fails to load, the message is logged, texture stays null and loading
      // continues.
      try
      {
        this.texture = content.Load<Texture2D>("control");
      }
      catch (Exception)
      {
        Console.WriteLine("コントロール用画像が読み込まれませんでした。");
      }
      #endregion

      #region テクスチャ生成
      // [0] lies behind composed clauses and the selected candidate, [1] behind the other
      // candidates; DrawText only uses part of each.
      texBack = new Texture2D[2];
      texBack[0] = SpriteGenerator.CreateFillSquare(1024, 1024, 200, 0, 0, 0);
      texBack[1] = SpriteGenerator.CreateFillSquare(1024, 1024, 130, 0, 0, 0);

      // Indexed by the IME attribute value. [3] reuses the [1] texture, so only three distinct
      // textures exist and three are disposed.
      UnderLine = new Texture2D[4];
      UnderLine[0] = SpriteGenerator.CreateLine(320, 1, Color.White, true);
      UnderLine[1] = SpriteGenerator.CreateLine(320, 3, Color.White, false);
      UnderLine[2] = SpriteGenerator.CreateLine(320, 1, Color.White, false);
      UnderLine[3] = UnderLine[1];

      dummy = SpriteGenerator.CreateFillSquare(640, 480, Color.White);
      #endregion

      // Loads the forms and screens that were added before Initialize.
      foreach (BasicForm f in forms.Values)
      {
        f.LoadContent();
      }

      foreach (BasicScreen s in screens)
      {
        s.LoadContent();
      }
    }

    /// <summary>
    /// コンテントの破棄
    /// </summary>
    protected override void UnloadContent()
    {
      foreach (BasicForm f in forms.Values)
      {
        f.UnloadContent();
      }

      foreach (BasicScreen s in screens)
      {
        s.UnloadContent();
      }

      // The generated textures and the SpriteBatch are made again by LoadContent; there is nothing
      // to release when it did not complete.
      if (isInitialized)
      {
        texBack[0].Dispose();
        texBack[1].Dispose();
        UnderLine[0].Dispose();
        UnderLine[1].Dispose();
        UnderLine[2].Dispose();
        dummy.Dispose();
        spriteBatch.Dispose();
      }
    }

    /// <summary>
    /// 更新処理
    /// 内包しているフォームの更新及びカーソルの点滅処理
    /// </summary>
    public override void Update(GameTime gameTime)
    {
      for (int i = 0; i < screens.Count; i++)
      {
        // Screens in the Exit state are removed during this pass, and i steps back so the element
        // that shifts into the slot is not skipped.
        if (screens[i].State == ScreenState.Exit)
        {
          RemoveScreen(screens[i]);
          i--;
          continue;
        }
        screens[i].Update(gameTime);
      }

      blinkTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
      if (blinkTimer > cursorBlinkTiming)
      {
        showCursor = !showCursor;
        blinkTimer = 0;
      }
    }

    public override void Draw(GameTime gameTime)
    {
      for (int i = 0; i < screens.Count; i++)
      {
        // Every state except Hidden is drawn, including Lock and Exiting.
        if (screens[i].State != ScreenState.Hidden)
        {
          screens[i].Draw(gameTime);
        }
      }
    }

    /// <summary>
    /// テキストの描画
    /// 入力中の文字列と入力確定前の候補リストを描画します
    /// </summary>
    public Vector2 DrawText(Vector2 pos, Color text, Color edit, Texture2D back)
    {
      // position advances past each clause and is returned, so the caller learns where the
      // composition ends and the caret sits. cpos stays at pos unless some clause has attribute 1.
      Vector2 position = pos;
      Vector2 cpos = pos;
      Vector2 lpos = pos;

      #region 入力中-変換文字列の描画
      //入力中の場合
      if (clause != null)
      {
        Rectangle r = new Rectangle();
        for (int i = 0; i < clause.Length; i++)
        {
          int a = attribute[i];
          lpos = position;
          Vector2 csize = FontDraw.GetSize(clause[i]);
          // The background is cut to the measured size of this clause through a source rectangle.
          spriteBatch.Draw(texBack[0], position, new Rectangle(0, 0, (int)csize.X, (int)csize.Y), Color.White);
          position = FontDraw.Draw(clause[i], position, edit);

          //下線用矩形を作成
          lpos.X += 1;
          // The underline sits 15 pixels below the clause top, one pixel in, and three pixels
          // shorter than the clause. A clause from x 100 to 160 gets a line from 101 that is 57
          // wide.
          lpos.Y += 15;
          r.Width = (int)(position.X - lpos.X - 2);
          r.Height = UnderLine[a].Height;
          spriteBatch.Draw(UnderLine[a], lpos, r, edit);

          //フォーカスのある文字列を基準にして候補一覧を表示します
          if (a == 1)
          {
            // If several clauses have attribute 1, the last one anchors the list.
            cpos = lpos;
          }
        }
      }

      //入力カーソルの表示
      if (showCursor)
      {
        lpos = position;
        lpos.X -= 1;

        // The caret takes the edit color while the IME is on, and the plain text color otherwise.
        if (ImeControl.Enabled)
        {
          FontDraw.Draw("|", lpos, edit);
        }
        else
        {
          FontDraw.Draw("|", lpos, text);
        }
      }
      #endregion

      int dir = 1;
      // An anchor below the screen center makes the list open upward (dir -1).
      if (center.Y < cpos.Y)
      {
        dir = -1;
      }

      #region 変換候補の描画
      //候補一覧の表示
      //下線のマージン
      if (candidate != null)
      {
        cpos.Y += dir * 4;

        // t rounds selection down to a multiple of page, and l caps the page at the list end. With
        // selection 7, page 5 and 8 candidates, rows 5 to 7 are shown.
        int t = (int)Math.Floor((float)selection / page) * page;      //表示する開始インデックス(ページの頭)
        int l = Math.Min(t + page, candidate.Length);                        //表示する最終インデックス(ページの終わり)

        //候補文字列から長い文字列をさがす
        int width = 0;

        // Width comes from every candidate, not just the current page, so the box keeps one width
        // while paging.
        foreach (string s in candidate)
        {
          float x = FontDraw.GetSize(s).X;
          if (width < x)
          {
            width = (int)x;
          }
        }

        width += 6;
        int height = 16;

        //カーソルの描画が画面外に行くので位置を修正
        if (dir < 0)
        {
          // For an upward list, cpos moves up by rows × 16 + 13, which together with the 4 above
          // puts 3 rows 65 pixels above the underline.
          cpos.Y -= ((l - t) * height + 13);
        }

        for (int i = t; i < l; i++)
        {
          // The selected row gets the darker texBack[0] and the edit color; other rows get
          // texBack[1] and the text color.
          if (i == selection)
          {
            spriteBatch.Draw(texBack[0], new Rectangle((int)cpos.X - 3, (int)cpos.Y, width, height), Color.White);
            FontDraw.Draw(candidate[i], cpos, edit);
          }
          else
          {
            spriteBatch.Draw(texBack[1], new Rectangle((int)cpos.X - 3, (int)cpos.Y, width, height), Color.White);
            FontDraw.Draw(candidate[i], cpos, text);
          }
          cpos.Y += height;
        }
      }
      #endregion
      return position;
    }

    /// <summary>
    /// アクティブフォームの切替
    /// </summary>
    /// <param name="formName">フォーム名</param>
    public void SetActiveForm(string formName)
    {
      // An unknown name throws KeyNotFoundException from the dictionary indexer.
      activeForm = forms[formName];
    }

    #region フォーム
    /// <summary>
    /// フォームの追加
    /// </summary>
    /// <param name="form">追加フォーム</param>
    public void AddForm(BasicForm form)
    {
      // Manager is set before LoadContent, so the form can reach this class while loading.
      form.Manager = this;
      if (isInitialized)
      {
        form.LoadContent();
      }
      // A duplicate name throws here, after the form has already loaded its content.
      forms.Add(form.Name, form);
    }

    /// <summary>
    /// フォームの削除
    /// </summary>
    /// <param name="name">フォーム名</param>
    public void RemoveForm(string name)
    {
      // An unknown name is ignored.
      if (!forms.ContainsKey(name))
      {
        return;
      }

      BasicForm f = forms[name];
      if (isInitialized)
      {
        f.UnloadContent();
      }
      forms.Remove(name);
    }

    /// <summary>
    /// フォームの削除
    /// </summary>
    /// <param name="form">フォーム</param>
    public void RemoveForm(BasicForm form)
    {
      if (isInitialized)
      {
        form.UnloadContent();
      }
      // Removal uses form.Name; if that name is absent, nothing is removed, but UnloadContent has
      // still run.
      forms.Remove(form.Name);
    }

    /// <summary>
    /// フォームの取得
    /// フォーム名からフォームオブジェクトを取得します。
    /// </summary>
    /// <param name="name">フォーム名</param>
    /// <returns>フォーム</returns>
    public BasicForm GetForm(string name)
    {
      // Returns null instead of throwing for an unknown name.
      if (!forms.ContainsKey(name))
      {
        return null;
      }
      return forms[name];
    }
    #endregion

    #region スクリーン
    /// <summary>
    /// スクリーンの追加
    /// </summary>
    public void AddScreen(BasicScreen screen)
    {
      screen.Manager = this;
      if (isInitialized)
      {
        screen.LoadContent();
      }
      // Appended last, so a new screen becomes the one that ChangeScreen replaces next.
      screens.Add(screen);
    }

    /// <summary>
    /// スクリーンの削除
    /// </summary>
    public void RemoveScreen(BasicScreen screen)
    {
      if (isInitialized)
      {
        screen.UnloadContent();
      }
      screens.Remove(screen);
    }

    /// <summary>
    /// 最前面のスクリーンを置き換える
    /// </summary>
    public void ChangeScreen(BasicScreen screen)
    {
      this.nextScreen = screen;
      // Throws ArgumentOutOfRangeException when no screen exists.
      BasicScreen fs = screens[screens.Count - 1];
      // The swap does not happen here: it runs in ScreenStateChanged when this screen raises
      // StateChange after being set to Exiting.
      fs.StateChange += new ScreenStateEventHandler(ScreenStateChanged);
      fs.State = ScreenState.Exiting;

      // With a null screen, activeForm is left as it is and the callback exits the game.
      if (screen != null)
      {
        this.activeForm = screen.Form;
      }
    }

    /// <summary>
    /// 全スクリーンのロック
    /// </summary>
    public void LockScreen()
    {
      for (int i = 0; i < screens.Count; i++)
      {
        BasicScreen s = screens[i];
        // ReleaseScreen later keeps only screens that have moved on to Lock; any still in Locking
        // are removed.
        s.State = ScreenState.Locking;
      }
    }

    /// <summary>
    /// スクリーンの解放
    /// </summary>
    public void ReleaseScreen()
    {
      // Removing a screen inside this forward loop shifts the next one into the current slot,
      // so the index steps back to visit it.
      for (int i = 0; i < screens.Count; i++)
      {
        BasicScreen s = screens[i];
        if (s.State == ScreenState.Lock)
        {
          // Locked screens restart at Entry.
          s.State = ScreenState.Entry;
        }
        else
        {
          RemoveScreen(s);
          i--;
        }
      }
    }

    /// <summary>
    /// スクリーンのリストを返す
    /// </summary>
    public BasicScreen[] GetScreens()
    {
      // Returns a copy, so adding or removing screens later does not change an array already
      // handed out.
      return screens.ToArray();
    }
    #endregion

    /// <summary>
    /// フィルターによるバックバッファの効果処理
    /// </summary>
    public void FadeBackBuffer(int alpha)
    {
      Viewport v = this.GraphicsDevice.Viewport;
      spriteBatch.Begin();
      // Covers the viewport in black with the given alpha. The int-to-byte cast wraps outside 0 to
      // 255 (for example 300 becomes 44). This call has its own Begin/End, so it cannot be called
      // while this spriteBatch is already begun.
      spriteBatch.Draw(dummy, new Rectangle(0, 0, v.Width, v.Height), new Color(0, 0, 0, (byte)alpha));
      spriteBatch.End();
    }

    #region Events
    /// <summary>
    /// 入力完了時の処理
    /// </summary>
    private void InputText(object sender, StringEventArgs e)
    {
      // Committed text ends the composition, so all three arrays are cleared before the text
      // reaches the active form.
      clause = null;
      candidate = null;
      attribute = null;
      activeForm.InsertText(e.Text);
    }

    /// <summary>
    /// 入力中の文字列
    /// </summary>
    private void InputClause(object sender, StringEventArgs e)
    {
      // A null field in the event keeps the previous value. A different array reference (compared
      // by reference, not by content) drops the current candidate list.
      if (e.Clause != null)
      {
        if (clause != e.Clause)
        {
          clause = e.Clause;
          candidate = null;
        }
      }

      if (e.Attribute != null)
      {
        if (attribute != e.Attribute)
        {
          attribute = e.Attribute;
          candidate = null;
        }
      }
    }

    /// <summary>
    /// 変換候補検出時の処理
    /// </summary>
    private void ChangeCandidate(object sender, ConversionEventArgs e)
    {
      candidate = e.Candidate;
      // The candidate list and the selection are always replaced together.
      selection = e.Selection;
    }

    /// <summary>
    /// キー押し時
    /// </summary>
    private void KeyDown(object sender, KeyEventArgs e)
    {
      activeForm.KeyDownHandle(e.KeyCode);
    }

    /// <summary>
    /// キー離し時
    /// </summary>
    private void KeyUp(object sender, KeyEventArgs e)
    {
      activeForm.KeyUpHandle(e.KeyCode);
      // Set after the form has handled the key, so it reflects the composition state at release
      // time.
      this.inputConpulete = (this.clause == null);
    }

    private void ScreenStateChanged(object sender, ScreenStateEventArgs e)
    {
      BasicScreen s = sender as BasicScreen;
      // Unsubscribed at once, so each ChangeScreen produces a single swap.
      s.StateChange -= new ScreenStateEventHandler(ScreenStateChanged);

      if (nextScreen == null)
      {
        this.Game.Exit();
        return;
      }
      // Every screen is unloaded, as RemoveScreen does, before the list is cleared.
      foreach (BasicScreen old in screens)
      {
        old.UnloadContent();
      }
      screens.Clear();

      // The new screen starts at Entry; AddScreen loads it if initialized and makes it the only
      // screen.
      nextScreen.State = ScreenState.Entry;
      AddScreen(nextScreen);
      nextScreen = null;
    }
    #endregion
  }
}
