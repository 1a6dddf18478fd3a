/*
 * Game component that owns the screen list, the named forms and the active form, and drives their
 * content loading, updates and drawing. It applies window size and full screen changes and tracks
 * FPS and cursor blinking. It also receives IME events, keeping the composition clauses, their
 * attributes and the candidate list, which DrawText renders at a text position. ChangeScreen and
 * ScreenStateChanged work as a pair: the current screen is set to exit, and once it reports a
 * later state, every screen is dropped and the next one is added, or the game ends.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.view
{
	/// <summary>
	/// 描画を行うコンポーネントです.
	/// </summary>
	public class ViewManager : DrawableGameComponent
	{
		#region 変数

		/// <summary>
		/// ゲーム本体
		/// </summary>
		private Game game;
		
		/// <summary>
		/// グラフィックデバイス管理
		/// </summary>
		private GraphicsDeviceManager graphics;
		
		/// <summary>
		/// 次画面
		/// </summary>
		private BasicScreen nextScreen;

		/// <summary>
		/// スプライトバッチ
		/// </summary>
		private SpriteBatch spriteBatch;

		/// <summary>
		/// デフォルトのテクスチャ
		/// </summary>
		private static Texture2D defaultTexture;

		/// <summary>
		/// 描画更新フラグ
		/// </summary>
		private bool viewSettingChanged = false;

		/// <summary>
		/// フル画面
		/// </summary>
		private bool fullScreen = false;
		
		/// <summary>
		/// Dummyテクスチャ
		/// </summary>
		private Texture2D dummy;
		
		/// <summary>
		/// あたり判定
		/// </summary>
		public static int Adsorption = 20;
		
		///<summary>
		/// フレームレート(FPS)
		/// </summary>
		public static string FPS = "計算中...";
		
		/// <summary>
		/// Underline textures indexed by IME clause attribute, built in LoadContent. Index 3 shares
		/// index 1's texture.
		/// </summary>
		Texture2D[] UnderLine;
		
		/// <summary>
		/// フォームリスト
		/// </summary>
		private Dictionary<string, BasicForm> forms = new Dictionary<string, BasicForm>();
		
		/// <summary>
		/// 画面リスト
		/// </summary>
		private List<BasicScreen> screens = new List<BasicScreen>();
		
		/// <summary>
		/// 選択中フォーム
		/// </summary>
		private BasicForm activeForm;
		
		/// <summary>
		/// 確定中文字列リスト
		/// </summary>
		private string[] clause;

		/// <summary>
		/// 確定中文字列属性リスト
		/// </summary>
		private int[] attribute;
		
		/// <summary>
		/// 変換候補リスト
		/// </summary>
		private string[] candidate;
		
		/// <summary>
		/// 変換候補選択位置
		/// </summary>
		private int selection;
		
		/// <summary>
		/// 変換候補の1ページ当たりの表示数
		/// </summary>
		private int page = 5;
		
		/// <summary>
		/// 初期化フラグ
		/// </summary>
		private bool isInitialized = false;
		
		/// <summary>
		/// 描画中心位置
		/// </summary>
		private Vector2 center;
		
		/// <summary>
		/// カーソル表示判断
		/// </summary>
		private bool showCursor = true;
		
		/// <summary>
		/// カーソル点滅時間(ms)
		/// </summary>
		private double cursorBlinkTiming = 600;
		
		/// <summary>
		/// 点滅用タイマ
		/// </summary>
		private double blinkTimer;
		
		/// <summary>
		/// 入力終了フラグ
		/// </summary>
		private bool inputConpulete;
		
		//描画領域
		static Rectangle viewArea = new Rectangle();
        
		//スレッドモデル(STA)判定
		protected bool isSTA;

		//フレームレート
		private int frame;
		/// <summary>
		/// Seconds accumulated toward the next FPS sample. The frame field counts Draw calls within
		/// that time.
		/// </summary>
		private double ftime;

		#endregion

		#region プロパティ

		/// <summary>
		/// デフォルトのテクスチャ
		/// </summary>
		public static Texture2D DEFAULT_TEXTURE
		{
			get { return defaultTexture; }
		}
		
		/// <summary>
		/// スプライトバッチを得ます.
		/// </summary>
		public SpriteBatch SpriteBatch
		{
			get { return spriteBatch; }
		}
		
		/// <summary>
		/// 入力終了フラグ
		/// </summary>
		public bool IsInputComplete
		{
			get { return inputConpulete; }
		}
		
		/// <summary>
		/// 確定中文字列を返します.
		/// </summary>
		public String [] Clause
		{
			get { return clause; }
		}
		
		/// <summary>
		/// ビューのサイズを変更します.
		/// </summary>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		public void SetViewSize(int width, int height)
		{
			// Only a real change marks the settings dirty. The back buffer is applied later, in
			// Update, rather than here.
			if (graphics.PreferredBackBufferWidth != width)
			{
				graphics.PreferredBackBufferWidth = width;
				viewSettingChanged = true;
			}
			
			if (graphics.PreferredBackBufferHeight != height)
			{
				graphics.PreferredBackBufferHeight = height;
				viewSettingChanged = true;
			}
			
			// Every screen's form gets the new size, even when the buffer size was already equal.
			foreach(BasicScreen screen in screens)
			{
				screen.Form.newSize = new Size(width,height);
			}
		}
		
		//描画領域を得ます
		public static Rectangle ViewArea
		{
			get{return viewArea;}
		}
		
		//描画領域の幅を得ます
		public static int ViewWidth
		{
			get{return viewArea.Width;}
		}
		
		//描画領域の高さを得ます
		public static int ViewHeight
		{
			get{return viewArea.Height;}
		}
		
		/// <summary>
		/// フルスクリーンモードの有効無効を取得を行います.
		/// </summary>
		public bool FullScreen
		{
			get { return fullScreen; }
			set
			{
				// ToggleFullScreen flips the mode, so it is called only when the requested value
				// differs from the tracked one. This keeps the two in step.
				if (fullScreen != value)
				{
					fullScreen = value;
					graphics.ToggleFullScreen();
				}
			}
		}
		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="game"> ゲーム本体</param>
		/// <param name="graphics"> グラフィックデバイス </param>
		public ViewManager(Game game, GraphicsDeviceManager graphics)
			: base(game)
		{	
			this.game = game;
			this.graphics = graphics;
			
			// Recorded once on the constructing thread. Clipboard paste is allowed only when this
			// thread is single-threaded apartment, which the Windows Forms clipboard needs.
			isSTA = (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA);
		}
		#endregion

		#region メソッド

		#region コンポーネント

		/// <summary>
		/// コンポーネントを初期化します。
		/// </summary>
		public override void Initialize()
		{	
			// In XNA's DrawableGameComponent, base.Initialize runs LoadContent. That is why forms
			// and screens added before this point are loaded by the loops there.
			base.Initialize();
			
			//IMEコントロールのイベントを設定
			ImeControl.Initialize(Game.Window);
			// Committed text, composition updates, candidate changes and key presses from the IME
			// all arrive through these handlers.
			ImeControl.InputtedText += new InputEventHandler(InputText);
			ImeControl.InputtingText += new InputEventHandler(InputClause);
			ImeControl.ChangeCandidate += new ConvertEventHandler(ChangeCandidate);
			ImeControl.KeyDown += new KeyEventHandler(KeyDown);
			ImeControl.KeyUp += new KeyEventHandler(KeyUp);
			
			int w,h;
			w = GraphicsDevice.Viewport.Width;
			h = GraphicsDevice.Viewport.Height;
			// The static view area and the centre start from the current viewport. Update
			// recomputes them after a resize.
			viewArea = new Rectangle(0,0,w,h);
			center = new Vector2(w/2,h/2);
			
			// From now on, AddForm and AddScreen load content immediately, and the remove methods
			// unload it.
			isInitialized = true;
		}
		#endregion

		#region コンテンツの読み込みや解放

		/// <summary>
		/// コンテンツを読み込みます。
		/// </summary>
		protected override void LoadContent()
		{	
			//コンテンツ管理
			ContentManager content = Game.Content;

			//描画関係
			spriteBatch = new SpriteBatch(GraphicsDevice);
			
			FontDraw.Initialize(spriteBatch);
			SpriteGenerator.Initialize(GraphicsDevice,Game.Window.Handle);
			
			// Any load failure only prints a message. Keys after the failing point are then not
			// applied, and the control rectangles keep their earlier values.
			try
			{
				defaultTexture = content.Load<Texture2D>("control");
				Dictionary<string, Rectangle> map = content.Load<Dictionary<string, Rectangle>>("controlMap");
				
				// Each rectangle is copied only if its key exists in the map, so a partial map
				// leaves the other controls' rectangles untouched.
				if (map.ContainsKey("Button.OUTER_PRESSED"))
				{
					Button.OUTER_PRESSED = map[ "Button.OUTER_PRESSED" ];
				}
				if (map.ContainsKey("Button.OUTER_RELEASE"))
				{
					Button.OUTER_RELEASE = map[ "Button.OUTER_RELEASE" ];
				}
				if (map.ContainsKey("Button.INNER_PRESSED"))
				{
					Button.INNER_PRESSED = map[ "Button.INNER_PRESSED" ];
				}
				if (map.ContainsKey("Button.INNER_RELEASE"))
				{
					Button.INNER_RELEASE = map[ "Button.INNER_RELEASE" ];
				}
				
				if (map.ContainsKey("CheckBox.OFF"))
				{
					CheckBox.OFF = map[ "CheckBox.OFF" ];
				}
				if (map.ContainsKey("CheckBox.ON"))
				{
					CheckBox.ON = map[ "CheckBox.ON" ];
				}
				
				if (map.ContainsKey("RadioButton.OFF"))
				{
					RadioButton.OFF = map[ "RadioButton.OFF" ];
				}
				if (map.ContainsKey("RadioButton.ON"))
				{
					RadioButton.ON = map[ "RadioButton.ON" ];
				}

				if (map.ContainsKey("Dialog.OUTER"))
				{
					Dialog.OUTER = map[ "Dialog.OUTER" ];
				}
				if (map.ContainsKey("Dialog.INNER"))
				{
					Dialog.INNER = map[ "Dialog.INNER" ];
				}

				if (map.ContainsKey("CloseButton.CLOSE_BUTTON"))
				{
					CloseButton.CLOSE_BUTTON = map[ "CloseButton.CLOSE_BUTTON" ];
				}

				if (map.ContainsKey("ListBox.OUTER"))
				{
					ListBox.OUTER = map[ "ListBox.OUTER" ];
				}
				if (map.ContainsKey("ListBox.INNER"))
				{
					ListBox.INNER = map[ "ListBox.INNER" ];
				}

				if (map.ContainsKey("UpButton.UP_PRESSED"))
				{
					UpButton.UP_PRESSED = map[ "UpButton.UP_PRESSED" ];
				}
				if (map.ContainsKey("UpButton.UP_RELEASE"))
				{
					UpButton.UP_RELEASE = map[ "UpButton.UP_RELEASE" ];
				}

				if (map.ContainsKey("DownButton.DOWN_PRESSED"))
				{
					DownButton.DOWN_PRESSED = map[ "DownButton.DOWN_PRESSED" ];
				}
				if (map.ContainsKey("DownButton.DOWN_RELEASE"))
				{
					DownButton.DOWN_RELEASE = map[ "DownButton.DOWN_RELEASE" ];
				}
				
				if (map.ContainsKey("PageButton.PAGE_RELEASE"))
				{
					PageButton.PAGE_RELEASE = map[ "PageButton.PAGE_RELEASE" ];
				}
				if (map.ContainsKey("PageButton.PAGE_PRESSED"))
				{
					PageButton.PAGE_PRESSED = map[ "PageButton.PAGE_PRESSED" ];
				}
				
				if (map.ContainsKey("Slider.OUTER_PRESSED"))
				{
					Slider.OUTER_PRESSED = map[ "Slider.OUTER_PRESSED" ];
				}
				if (map.ContainsKey("Slider.OUTER_RELEASE"))
				{
					Slider.OUTER_RELEASE = map[ "Slider.OUTER_RELEASE" ];
				}
				if (map.ContainsKey("Slider.INNER_PRESSED"))
				{
					Slider.INNER_PRESSED = map[ "Slider.INNER_PRESSED" ];
				}
				if (map.ContainsKey("Slider.INNER_RELEASE"))
				{
					Slider.INNER_RELEASE = map[ "Slider.INNER_RELEASE" ];
				}
				
				if (map.ContainsKey("TextBox.OUTER"))
				{
					TextBox.OUTER = map[ "TextBox.OUTER" ];
				}
				if (map.ContainsKey("TextBox.INNER"))
				{
					TextBox.INNER = map[ "TextBox.INNER" ];
				}
			}catch(Exception)
			{
				Console.WriteLine("コントロール用画像が読み込まれませんでした。");
			}
			
			// Indices 0 to 2 are 320 pixels wide with heights 1, 3 and 1. DrawText uses a source
			// rectangle to trim the drawn part to each clause's width.
			UnderLine = new Texture2D[4];
			UnderLine[0] = SpriteGenerator.CreateLine(320,1,Color.White,true);
			UnderLine[1] = SpriteGenerator.CreateLine(320,3,Color.White,false);
			UnderLine[2] = SpriteGenerator.CreateLine(320,1,Color.White,false);
			// Because index 3 reuses index 1's texture, UnloadContent disposes only the first
			// three entries.
			UnderLine[3] = UnderLine[1];
			
			// A white fill that FadeBackBuffer stretches over the viewport and tints.
			dummy = SpriteGenerator.CreateFillSquare(640,480,Color.White);
			
			// These catch up forms and screens that were registered before content existed.
			foreach(BasicForm form in forms.Values)
			{
				form.LoadContent();
			}
			
			foreach(BasicScreen screen in screens)
			{
				screen.LoadContent();
			}
		}
		
		/// <summary>
		/// コンテンツの解放を行います。
		/// </summary>
		protected override void UnloadContent()
		{
			// Forms and screens release their content before the shared textures and the sprite
			// batch they use are disposed.
			foreach(BasicForm form in forms.Values)
            {
                form.UnloadContent();
            }
			
			foreach(BasicScreen screen in screens)
			{
				screen.UnloadContent();
			}
			
			// The generated textures and the sprite batch are made again by LoadContent; there is
			// nothing to release when it did not complete.
			if (isInitialized)
			{
				UnderLine[0].Dispose();
				UnderLine[1].Dispose();
				UnderLine[2].Dispose();
				dummy.Dispose();
				spriteBatch.Dispose();
			}
		}
		#endregion
		
		//アクティブウィンドウかチェック
		public bool IsActiveWindow
		{
			get{ return game.IsActive; }
		}
		
		#region 更新や描画処理

		/// <summary>
		/// 更新を行います。
		/// </summary>
		/// <param name="gameTime"> ゲーム時間情報		</param>
		public override void Update( GameTime gameTime )
		{
			// Once more than a second has accumulated, the Draw count is published. A count of 61
			// or more shows the placeholder text instead of a number.
			ftime += gameTime.ElapsedGameTime.TotalSeconds;
			if(ftime>1.0)
			{
				if(frame>=61)
				{
					FPS = "計算中...";
				}
				else
				{
					FPS = frame.ToString();
				}
				// Subtracting rather than zeroing carries over the time past one second into the
				// next sample.
				ftime -= 1.0;
				frame = 0;
			}
			int h,w;
			
			//全画面取得
			for(int i=0;i<screens.Count;i++)
			{
				// Screens that reached Exit are unloaded and removed. The index steps back so the
				// next screen, which moves into this slot, is not skipped.
				if (screens[i].State == ScreenState.Exit)
				{
					//状態が退場の場合は削除
					RemoveScreen(screens[i]);
					i--;
					continue;
				}
				screens[i].Update(gameTime);
			}
			
			// The cursor visibility flips after more than 600 ms. Resetting to zero drops the
			// overshoot.
			blinkTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
			if (blinkTimer > cursorBlinkTiming)
			{
				showCursor = !showCursor;
				blinkTimer = 0;
			}
			
			if(viewSettingChanged == true)
			{
				viewSettingChanged = false;
				// Deferred resize from SetViewSize. The viewport is read after ApplyChanges so the
				// view area and centre use the new size.
				graphics.ApplyChanges();
				w = GraphicsDevice.Viewport.Width;
				h = GraphicsDevice.Viewport.Height;
				viewArea = new Rectangle(0,0,w,h);
				center = new Vector2(w/2,h/2);
			}
		}
		
		/// <summary>
		/// 描画を行います。
		/// </summary>
		/// <param name="gameTime"> ゲーム時間情報	</param>
		public override void Draw( GameTime gameTime )
		{
			// Counted per Draw call, which is what the FPS sample in Update reports.
			frame++;
			//画面取得	
			for(int i=0;i<screens.Count;i++)
			{
				// Screens are drawn in list order, so later entries appear over earlier ones.
				if(screens[i].State != ScreenState.Hidden)
				{
					//表示状態が非表示以外なら描画
					screens[i].Draw(gameTime);
				}
			}
		}
		#endregion

		/// <summary>
		/// IME入力テキストの描画を行います.
		/// </summary>
		/// <param name="pos">描画位置</param>
		/// <param name="text">入力カラー</param>
		/// <param name="edit">変換カラー</param>
		/// <param name="texBack">背景色</param>
		public Point DrawText(Point pos, Color text, Color edit,Texture2D texBack)
		{
			// Draws the IME composition starting at pos, followed by the blinking cursor and the
			// candidate list. The return value is the end of the composed text.
			Vector2 posCursor = new Vector2(pos.X, pos.Y);
			Vector2 posTemp;
			Vector2 posUnder = posCursor;
			Vector2 pointBase = posCursor;
			Rectangle dest;
			Size size;
			if (clause != null)
			{
				dest = new Rectangle();
				for (int i = 0; i < clause.Length; i++)
				{
					// attribute runs parallel to clause, and each value indexes UnderLine, so it
					// must lie between 0 and 3.
					int attr = attribute[i];
					posTemp = posCursor;
					
					size = FontDraw.GetSize(clause[i]);
					
					spriteBatch.Draw(texBack, posCursor, new Rectangle(0,0,size.Width,size.Height), Color.White);
					
					posCursor = FontDraw.Draw(clause[i], posCursor, edit);
					
					posTemp.X += 1;
					posTemp.Y += 15;
					
					// The underline starts one pixel right and 15 pixels below the clause. For a
					// clause drawn from x=100 to x=140, it starts at x=101 and is 40-1-2 = 37
					// pixels wide.
					dest.Width = (int)(posCursor.X - posTemp.X - 2);
					dest.Height = UnderLine[attr].Height;
					//アンダーライン描画
					spriteBatch.Draw(UnderLine[attr], posTemp, dest, edit);

					// The candidate list is anchored under the last clause with attribute 1, or at
					// pos if no clause has it.
					if (attr == 1)
					{
						posUnder = posTemp;
					}
				}
			}
			
			if (showCursor)
			{
				posTemp = posCursor;
				posTemp.X -= 1;
				// The cursor uses the edit colour while the IME is enabled and the plain text
				// colour otherwise. It sits one pixel left of the end of the composition.
				if (ImeControl.Enabled)
				{
					FontDraw.Draw("|", posTemp, edit);
				}
				else
				{
					FontDraw.Draw("|", posTemp, text);
				}
			}
			
            // When the anchor lies below the screen centre, the list is placed above it so it
            // stays on screen.
            int plus = 1;
			//+1 or -1
			if (center.Y < posUnder.Y)
			{
				plus = -1;
			}
			//候補をリストボックス
			if (candidate != null)
			{
                posUnder.Y += plus*4;
                
                // The page holding the selection is shown. With page 5, selection 7 and 8
                // candidates, before = 5 and after = min(10, 8) = 8, so items 5 to 7 are drawn.
                int before = (int)Math.Floor((float)selection/page)*page;
                
                int after = Math.Min(before + page, candidate.Length);
                
                int itemWidth = 0;
                
                int itemHeight = 16;
                
                // All candidates, not only the visible page, set the common width, so the box does
                // not change width between pages.
                foreach (var candi in candidate)
				{
					int width = FontDraw.GetSize(candi).Width;
					if (itemWidth < width)
					{
						itemWidth = width;
					}
				}
				
				itemWidth += 6;
				
				// When placed above, the list moves up by the full height of its rows plus 13.
				// Three rows move it 3*16+13 = 61 pixels, on top of the 4 pixels already
				// subtracted.
				if(plus<0)
				{
					posUnder.Y -= (after-before)*itemHeight+13;
				}
				
				//表示可能領域を取得
				for (int i = before; i < after; i++)
				{
					//選択された文字を変換カラーで描画
					if (i == selection)
					{
						spriteBatch.Draw(texBack, new Rectangle((int)posUnder.X-3, (int)posUnder.Y, itemWidth, itemHeight), Color.White);
						FontDraw.Draw(candidate[i], posUnder, edit);
					}
					else
					{
						spriteBatch.Draw(texBack, new Rectangle((int)posUnder.X-3, (int)posUnder.Y, itemWidth, itemHeight), Color.White);
						FontDraw.Draw(candidate[i], posUnder, text);
					}
					
					posUnder.Y += itemHeight;
				}
			}
			
			// Callers get the end of the composition, which is where the cursor was drawn.
			return new Point((int)posCursor.X, (int)posCursor.Y);
		}
		
		#region フォームの操作
		
		/// <summary>
		/// アクティブなフォームを変更します.
		/// </summary>
		public void SetActiveForm( String formName )
		{
			// An unknown name throws from the dictionary indexer.
			activeForm = forms[formName];
		}
		
		
		/// <summary>
		/// フォームを追加します.
		/// </summary>
		public void AddForm( BasicForm form )
		{
			form.Manager = this;
			// Before Initialize, content is left for LoadContent to load.
			if (isInitialized)
            {
                form.LoadContent();
            }
            // A duplicate name makes Add throw after the form's Manager has been set and its
            // content loaded.
            forms.Add( form.Name, form );
            
            // The first form added becomes active, so key and IME handlers have a target.
            if( activeForm == null )
            {
                activeForm = form;
            }
		}
		
		/// <summary>
		/// フォームを削除します.
		/// </summary>
		public void RemoveForm( String name )
		{
			// Unknown names are ignored rather than throwing.
			if(!forms.ContainsKey(name))
			{
				return;
			}
			
			BasicForm form = forms[name];
			if (isInitialized)
            {
                form.UnloadContent();
            }
            forms.Remove( name );
		}

		/// <summary>
		/// フォームを削除します.
		/// </summary>
		public void RemoveForm( BasicForm form )
		{
            if (isInitialized)
			{
				form.UnloadContent();
			}
            forms.Remove( form.Name );
		}

		/// <summary>
		/// フォーム取得
		/// </summary>
		public BasicForm GetForm( String name )
		{
			if(!forms.ContainsKey(name))
			{
				return null;
			}
			return forms[name];
		}
		#endregion
		
		#region 画面の操作
		
		/// <summary>
		/// 画面を追加します。
		/// </summary>
		/// <param name="screen"> 追加する画面	</param>
		public void AddScreen( BasicScreen screen )
		{
			screen.Manager = this;
			if (isInitialized)
            {
                screen.LoadContent();
            }
            
            screens.Add( screen );
		}
		
		/// <summary>
		/// 画面を削除します。
		/// </summary>
		/// <param name="screen"> 削除する画面	</param>
		public void RemoveScreen( BasicScreen screen )
		{
			if (isInitialized)
            {
                screen.UnloadContent();
            }
			
            screens.Remove( screen );
		}
		
		/// <summary>
		/// 画面を切り替えます。
		/// </summary>
		/// <param name="screen"> 切り替え先の画面	</param>
		public void ChangeScreen( BasicScreen screen )
		{
			nextScreen = screen;
			// The incoming screen's form inherits the current active form's pending size.
			if(activeForm != null && nextScreen!=null)
			{
				nextScreen.Form.newSize = activeForm.newSize;
			}
            // The last screen in the list is the one told to exit, so at least one screen must be
            // registered.
            BasicScreen current = screens[screens.Count - 1];
            // ScreenStateChanged completes the switch once this screen reports a state other than
            // Exiting or Locking.
            current.StateChange += new ScreenStateEventHandler(ScreenStateChanged);
            current.State = ScreenState.Exiting;
            if(screen!=null)
			{
				// Input is routed to the new screen's form straight away, before the old screen
				// has finished exiting.
				activeForm = screen.Form;
			}
		}
		
		/// <summary>
        /// 画面をロックします.
		/// </summary>
        public void LockScreen()
        {
            for (int i = 0; i < screens.Count; i++ )
            {
                BasicScreen current = screens[i];
                // Every screen is set to Locking. ReleaseScreen later keeps those that have
                // reached Lock.
                current.State = ScreenState.Locking;
            }
        }

        /// <summary>
        /// 画面のロックを解除します.
        /// </summary>
        public void ReleaseScreen()
        {
            for( int i = 0; i < screens.Count; i++ )
            {
                BasicScreen current = screens[i];
                // Locked screens return to Entry. Any other screen, such as one added while the
                // rest were locked, is unloaded and removed, and the index steps back for it.
                if(current.State == ScreenState.Lock)
                {
                    current.State = ScreenState.Entry;
                }
                else
                {
                    RemoveScreen(current);
                    i--;
                }
            }
        }

        public BasicScreen[] GetScreens()
        {
            // Returns a copy, so callers may add or remove screens while they iterate over the
            // result.
            return screens.ToArray();
        }
		
		#endregion
		
		#region 描画
		
		/// <summary>
		/// バックバッファをフェードアウトさせます.
		/// </summary>
        /// <param name="alpha">アルファ値</param>
		public void FadeBackBuffer(int alpha)
		{
			Viewport viewport = GraphicsDevice.Viewport;
			
			// Non-premultiplied blending uses the colour's alpha directly: 0 leaves the frame as
			// it is, and 255 paints it black.
			this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			// The 640x480 dummy texture is stretched to the whole viewport. The alpha is cast to a
			// byte, so values outside 0 to 255 wrap.
			this.spriteBatch.Draw(dummy, 
			                      new Rectangle(0, 0, viewport.Width, viewport.Height),
			                      new Color((byte)0, (byte)0, (byte)0, (byte)alpha));
			this.spriteBatch.End();
		}
		#endregion
		
		#region IME
		/// <summary>
        /// 入力時のイベントハンドラ
		/// </summary>
		private void InputText(Object sender, StringEventArgs e)
		{
			// Committing text ends the composition. Clauses, attributes and candidates are cleared
			// before the text goes to the active form.
			clause = null;
			candidate = null;
			attribute = null;
			activeForm.InsertText(e.Text);
		}
		
		/// <summary>
        /// 確定時のイベントハンドラ
		/// </summary>
		private void InputClause(Object sender, StringEventArgs e)
		{
			// A new clause or attribute array is stored only when its reference changes. Either
			// change drops the candidate list.
			if (e.Clause != null && clause != e.Clause)
			{
				clause = e.Clause;
				candidate = null;
			}
			if (e.Attribute != null && attribute != e.Attribute)
			{
				attribute = e.Attribute;
				candidate = null;
			}
		}
		
		/// <summary>
        /// 変換候補表示のイベントハンドラ
		/// </summary>
		private void ChangeCandidate(Object sender, ConversionEventArgs e)
		{
			// Both values are used by DrawText on its next call.
			candidate = e.Candidate;
			selection = e.Selection;
		}
		
		/// <summary>
        /// キー押下のイベントハンドラ
		/// </summary>
		private void KeyDown(Object sender, KeyEventArgs e)
		{
			//Ctr(KeyCode=17)
			if(e.KeyCode.ToString()=="17")
			{
				// The key code's string form is compared with "17". This sets the flag that allows
				// Ctrl+V paste below.
				PressedControl = true;
			}
			
			//STAかつCtrl+Vでペースト
			if ( (isSTA) && (PressedControl == true) && (e.KeyCode == Microsoft.Xna.Framework.Input.Keys.V) )
			{
				// Paste replaces the keystroke, so the active form never sees this V press.
				ClipboardPaste();
				return;
			}
			
			// Every other key press goes to the active form.
			activeForm.KeyDownHandle(e.KeyCode);
		}
		
		/// <summary>
		/// Set by KeyDown and cleared by KeyUp for the same key code.
		/// </summary>
		bool PressedControl;
		
		/// <summary>
        /// キー開放のイベントハンドラ
		/// </summary>
		private void KeyUp(Object sender, KeyEventArgs e)
		{
			//Ctr(KeyCode=17)
			if(e.KeyCode.ToString()=="17")
			{
				PressedControl = false;
			}
			
			activeForm.KeyUpHandle(e.KeyCode);
			// Input counts as complete once no composition is pending.
			inputConpulete = (clause == null);
		}
		#endregion

		/// <summary>
        /// 画面状態変更のイベントハンドラ
		/// </summary>
		private void ScreenStateChanged(Object sender, ScreenStateEventArgs e)
		{
            // Only a state reached after Exiting or Locking finishes the screen switch.
            if (e.State == ScreenState.Exiting || e.State == ScreenState.Locking )
            {
                return;
            }
            
            BasicScreen screen = sender as BasicScreen;
			// A new delegate with the same target and method compares equal, so this removes the
			// handler added in ChangeScreen.
			screen.StateChange -= new ScreenStateEventHandler(ScreenStateChanged);
            if (nextScreen == null)
            {
                // A null next screen means the switch was a request to quit. The game waits half a
                // second and then exits.
                Thread.Sleep(500);
                Game.Exit();
            }
            else
            {
                // All screens, locked ones included, are unloaded and dropped before the next
                // screen is added.
                foreach (BasicScreen old in screens)
                {
                    // Every screen is unloaded and dropped, locked ones included, before the next
                    // screen is added in Entry state.
                    old.UnloadContent();
                }
                screens.Clear();
                nextScreen.State = ScreenState.Entry;
                AddScreen(nextScreen);
                nextScreen = null;
            }
		}

        /// <summary>
		/// 
		/// クリップボードの内容を画面に貼り付けます.
		/// 
        /// </summary>
		void ClipboardPaste()
		{
			// The Windows Forms clipboard is used, which is why KeyDown checks isSTA first.
			if (System.Windows.Forms.Clipboard.ContainsText())
			{
				String text = System.Windows.Forms.Clipboard.GetText();
				// Line breaks are removed and each tab becomes two spaces, so the single-line text
				// input gets flat text.
				text = text.Replace("\r\n","");
				text = text.Replace("\t","  ");
				activeForm.InsertText(text);
			}
		}
		#endregion
	}
}
