/*
 * Replaces the game window's procedure to turn keyboard and IME messages into static events.
 * ImeControl.Initialize runs once; it installs HookProc and creates an Ime for the window handle.
 * HookProc passes every message to the previous procedure first. It then raises KeyDown and KeyUp,
 * InputtedText for printable characters and committed compositions, InputtingText with the current
 * clauses, and ChangeCandidate when the candidate list opens or changes. Ime fetches and releases
 * the window's input context around each imm32 read, and it associates a context of its own when
 * WM_IME_SETCONTEXT arrives with wParam 1.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework;
using elbeno.solvirel.jp.control;

namespace elbeno.solvirel.jp.view {
	#region プライベートクラス

	/// <summary>
	/// プライベートクラスです。使用不可能です。
	/// </summary>
	public class StringEventArgs : EventArgs {
		string text;
		string[] clause;
		/// <summary>
		/// Null when built from text alone, as for typed characters and for an empty composition.
		/// </summary>
		int[] attribute;

		public StringEventArgs(string text) {
			this.text = text;
		}

		public StringEventArgs(string text, string[] clause, int[] attribute) {
			this.text = text;
			this.clause = clause;
			this.attribute = attribute;
		}

		/// <summary>
		/// 変換中の文字列を取得します
		/// </summary>
		public string Text { get { return text; } }

		/// <summary>
		/// 変換節を取得します
		/// </summary>
		public string[] Clause { get { return clause; } }

		/// <summary>
		/// 文節ステータスを取得します
		/// </summary>
		public int[] Attribute { get { return attribute; } }
	}

	/// <summary>
	/// プライベートクラスです。使用不可能です。
	/// </summary>
	public class ConversionEventArgs : EventArgs {
		/// <summary>
		/// Candidates are kept in list order, and Selection is an index into them.
		/// </summary>
		private string[] candidate;
		private int select;
		private int countAll;		

		public ConversionEventArgs(string[] candidate, int select, int countAll) {
			this.candidate = candidate;
			this.select = select;
			this.countAll = countAll;
		}

		/// <summary>
		/// 変換候補を取得します
		/// </summary>
		public string[] Candidate { get { return this.candidate; } }

		/// <summary>
		/// 選択している変換候補の番号を取得します
		/// </summary>
		public int Selection { get { return this.select; } }

		/// <summary>
		/// 変換候補の数を取得します
		/// </summary>
		public int CountAll { get { return this.countAll; } }
	}

	/// <summary>
	/// プライベートクラスです。使用不可能です。
	/// </summary>
	public class KeyEventArgs : EventArgs {
		/// <summary>
		/// The raw message wParam cast to Keys, with no translation.
		/// </summary>
		private Microsoft.Xna.Framework.Input.Keys keyCode;

		public KeyEventArgs(Microsoft.Xna.Framework.Input.Keys keyCode) {
			this.keyCode = keyCode;
		}

		public Microsoft.Xna.Framework.Input.Keys KeyCode { get { return keyCode; } }
	}

	#endregion

	/// <summary>
	/// IMEによる文字入力を制御するクラスです。
	/// 入力受付コントロールを作成する際に必要となる処理
	/// </summary>
	public static class ImeControl {
		// プロシージャ再割り当て。埋め込む関数
		private delegate IntPtr WndProc( IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam );

		// プロセス関連
		[DllImport( "user32.dll" )]
		private static extern IntPtr CallWindowProc( IntPtr lpPrevWndFunc, IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam );


		// メッセージ
		private const int GWL_WNDPROC = -4;
		private const int DLGC_WANTALLKEYS = 0x0004;
		private const int WM_GETDLGCODE = 0x0087;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_CHAR = 0x0102;

		private const int WM_IME_STARTCOMPOSITION = 0x10D;
		private const int WM_IME_ENDCOMPOSITION = 0x10E;
		private const int WM_IME_COMPOSITION = 0x10F;
		private const int WM_IME_SETCONTEXT = 0x0281;
		private const int WM_IME_NOTIFY = 0x0282;

		private const int IMN_CHANGECANDIDATE = 0x0003;
		private const int IMN_OPENCANDIDATE = 0x0005;
		private const int IMN_SETOPENSTATUS = 0x0008;


		/// <summary>
		/// Every event is raised with a null sender.
		/// </summary>
		public static event InputEventHandler InputtedText;

		public static event InputEventHandler InputtingText;

		public static event ConvertEventHandler ChangeCandidate;

		public static event KeyEventHandler KeyDown;

		public static event KeyEventHandler KeyUp;

		// ウィンドウプロシージャ再割当て関連
		static bool initialized;
		/// <summary>
		/// The procedure installed before the hook; each message is passed to it.
		/// </summary>
		static IntPtr prevProc;
		/// <summary>
		/// Kept in a static field so that the delegate behind the native function pointer is not
		/// garbage-collected while the window uses it.
		/// </summary>
		static WndProc hookProc;

		// イベント処理関連
		static Ime ime;
		/// <summary>
		/// Starts false and flips on every IMN_SETOPENSTATUS notification; the IME itself is not
		/// queried.
		/// </summary>
		static bool enabled;
		

		/// <summary>
		/// IME制御ハンドラを初期化します。
		/// </summary>
		/// <param name="window">ゲームウィンドウ</param>
		public static void Initialize( Microsoft.Xna.Framework.GameWindow window ) {
			// Later calls return at once, even for another window.
			if( initialized ) return;
			hookProc = new WndProc(HookProc); //　再割り当てを行う
			// SetWindowLongPtr takes and returns pointer-sized values, so the procedures fit in a
			// 64-bit process as well.
			prevProc = SetWindowLongPtr( window.Handle, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(hookProc	) ); // 再割り当て！
			ime = new Ime( window.Handle ); // Imeの初期化
			// The flag is set last, after the hook and the Ime exist.
			initialized = true;
		}



		#region プライベートメソッド
		private static IntPtr HookProc( IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam ) {
			// Forwarding first lets the default handling run, and its return value is what goes
			// back; only WM_GETDLGCODE changes it.
			IntPtr result = CallWindowProc( prevProc, hWnd, msg, wParam, lParam );

			// 入力の制御
			int wp = wParam.ToInt32();
			int lp = lParam.ToInt32();

			switch( msg ) {
				case WM_GETDLGCODE:
					// Adds DLGC_WANTALLKEYS to the previous procedure's answer, so the window
					// receives all keys.
					result = (IntPtr)( result.ToInt32() | DLGC_WANTALLKEYS );
					break;

					// 入力判定
				case WM_KEYDOWN:
					if( KeyDown != null ) {
						KeyDown( null, new KeyEventArgs( (Microsoft.Xna.Framework.Input.Keys)wp )  );
					}
					break;
				case WM_KEYUP:
					if( KeyUp != null ) {
						KeyUp( null, new KeyEventArgs( (Microsoft.Xna.Framework.Input.Keys)wp ) );
					}
					break;

				case WM_CHAR:
					{
						InputTextProcess( wp, lp );
						break;
					}

				case WM_IME_SETCONTEXT:
					if( wp == 1 ) {
						// wParam 1 means the window is active, and the context is attached again
						// on each such message.
						ime.AssociateContext();
					}
					break;

				case WM_IME_ENDCOMPOSITION:
					// A composition that ends with no result string produces an empty
					// InputtedText.
					if( ime.Inputted().Length == 0 && InputtedText != null ) {
						InputtedText( null, new StringEventArgs( string.Empty ) );
					}
					break;

				case WM_IME_COMPOSITION:
					// On the message that commits text, the result is raised before the
					// in-progress text.
					if( ime.CompleteCheck( lp ) && InputtedText != null ) { // 入力完了(完成された文字列を取得できるのはここのみ)
						InputtedText( null, new StringEventArgs( ime.Inputted() ) );
					}
					// Raised on every composition message, including the one that commits.
					if( InputtingText != null )
						InputtingText( null, ime.Input() ); // 入力中
					break;

				case WM_IME_NOTIFY:
					switch( wp ) {
						case IMN_SETOPENSTATUS: // IMEのステータスが変更された時
							enabled = !enabled;
							break;

						case IMN_OPENCANDIDATE: // 変換候補が開かれた
						case IMN_CHANGECANDIDATE: // ユーザが変換候補を変えた
							if( ChangeCandidate != null )
								ChangeCandidate( null, ime.ConversionCandidate() );
							return result;
					}
					break;
			}

			return result;
		}

		private static void InputTextProcess( int wp, int lp ) {
			// Characters are dropped when nothing listens or when lParam is exactly 1.
			if( InputtedText == null || lp == 1 )
				return;

			// 入力可能な文字コードか判定
			if( wp < 32 || 126 < wp )
				return;

			// Only codes 32 to 126 get here, so 65 becomes "A" while 31 or 200 is dropped.
			InputTextProcess( ( (char)wp ).ToString() ); // 文字を追加
		}

		private static void InputTextProcess( string text ) {
			// Also reached from InputTextProcess(int, int), which has already checked for
			// listeners.
			if( InputtedText == null )
				return;

			InputtedText( null, new StringEventArgs( text ) );
		}
		#endregion

		#region プロパティ

		public static bool Enabled { get { return enabled; } }
		#endregion

		#region DLL関連宣言
		// ウィンドウプロシージャを変更または置き換える
		[DllImport( "user32.dll" )]
		private static extern IntPtr SetWindowLongPtr( IntPtr hWnd, int nIndex, IntPtr dwNewLong );
		#endregion
	}

	/// <summary>
	/// IMEの入力コンテキスト(imm32.dll)から入力中の文字列や変換候補を取得するクラスです。
	/// </summary>
	public class Ime {
		private const int GCS_COMPSTR = 0x0008;
		private const int GCS_COMPATTR = 0x0010;
		private const int GCS_COMPCLAUSE = 0x0020;
		private const int GCS_RESULTSTR = 0x0800;

		// ウィンドウと入力コンテキスト
		private IntPtr hWnd;
		private IntPtr context;

		/// <summary>
		/// This window handle is used for every context fetch and for the association.
		/// </summary>
		public Ime( IntPtr hWnd ) {
			this.hWnd = hWnd;
		}

		/// <summary>
		/// ウィンドウに入力コンテキストを関連付けます。
		/// </summary>
		public void AssociateContext() {
			// The game window has no context of its own, so one is made on first use and kept.
			if( context == IntPtr.Zero ) {
				// Created on the first activation and reused on later ones.
				context = ImmCreateContext();
			}
			ImmAssociateContext( hWnd, context );
		}

		/// <summary>
		/// WM_IME_COMPOSITION が確定した文字列を持つか判定します。
		/// </summary>
		public bool CompleteCheck( int lParam ) {
			// Tests only the GCS_RESULTSTR flag in the message's lParam.
			return ( lParam & GCS_RESULTSTR ) != 0;
		}

		/// <summary>
		/// 確定した文字列を取得します。
		/// </summary>
		public string Inputted() {
			// The buffer holds UTF-16, so an empty buffer decodes to an empty string.
			return Encoding.Unicode.GetString( GetCompositionString( GCS_RESULTSTR ) );
		}

		/// <summary>
		/// 入力中の文字列を文節ごとの文字列と属性(0～3)で取得します。
		/// </summary>
		public StringEventArgs Input() {
			string text = Encoding.Unicode.GetString( GetCompositionString( GCS_COMPSTR ) );
			byte[] attr = GetCompositionString( GCS_COMPATTR );
			byte[] offsets = GetCompositionString( GCS_COMPCLAUSE );

			// With nothing in composition there are no clauses, so the manager keeps none.
			if( text.Length == 0 || offsets.Length < 8 ) {
				// Clause and attribute stay null, so listeners get only the text.
				return new StringEventArgs( text, null, null );
			}

			// The clause data lists character offsets from 0 to the text length; each clause takes
			// the attribute of its first character.
			int count = offsets.Length / 4 - 1;
			// Offset bytes holding 0, 2 and 5 give two clauses, text[0..2) and text[2..5); attr
			// holds one byte per character.
			string[] clause = new string[count];
			int[] attribute = new int[count];
			for( int i = 0; i < count; i++ ) {
				int start = BitConverter.ToInt32( offsets, i * 4 );
				int end = BitConverter.ToInt32( offsets, i * 4 + 4 );
				clause[i] = text.Substring( start, end - start );
				// A clause whose start lies past the attribute data gets attribute 0.
				attribute[i] = start < attr.Length ? attr[start] : 0;
			}
			return new StringEventArgs( text, clause, attribute );
		}

		/// <summary>
		/// 変換候補の一覧と選択位置を取得します。
		/// </summary>
		public ConversionEventArgs ConversionCandidate() {
			IntPtr himc = ImmGetContext( hWnd );
			try {
				// A first call with no buffer returns the size in bytes that the list needs.
				int size = ImmGetCandidateListW( himc, 0, null, 0 );
				if( size <= 0 ) {
					return new ConversionEventArgs( null, 0, 0 );
				}
				// The buffer is sized to the reported byte count, then filled by the second call.
				byte[] data = new byte[size];
				ImmGetCandidateListW( himc, 0, data, size );

				// CANDIDATELIST: size, style, count, selection, page start, page size, then the
				// offset of each zero-terminated candidate.
				int count = BitConverter.ToInt32( data, 8 );
				int selection = BitConverter.ToInt32( data, 12 );
				string[] candidate = new string[count];
				for( int i = 0; i < count; i++ ) {
					int start = BitConverter.ToInt32( data, 24 + i * 4 );
					int end = start;
					// Scans two-byte units up to a zero unit or the end of the buffer: a candidate
					// "ab" at byte 40 stops at 44 and decodes four bytes.
					while( end + 1 < size && ( data[end] != 0 || data[end + 1] != 0 ) ) {
						end += 2;
					}
					// Decodes the bytes from start up to the terminator, leaving the terminator
					// out.
					candidate[i] = Encoding.Unicode.GetString( data, start, end - start );
				}
				return new ConversionEventArgs( candidate, selection, count );
			} finally {
				// Released in finally, so an exception while reading does not leave the context
				// held.
				ImmReleaseContext( hWnd, himc );
			}
		}

		private byte[] GetCompositionString( int index ) {
			IntPtr himc = ImmGetContext( hWnd );
			try {
				int size = ImmGetCompositionStringW( himc, index, null, 0 );
				// A negative size, which is the error result, yields an empty array.
				byte[] data = new byte[Math.Max( size, 0 )];
				if( size > 0 ) {
					ImmGetCompositionStringW( himc, index, data, size );
				}
				return data;
			} finally {
				ImmReleaseContext( hWnd, himc );
			}
		}

		#region DLL関連宣言
		[DllImport( "imm32.dll" )]
		private static extern IntPtr ImmCreateContext();

		[DllImport( "imm32.dll" )]
		private static extern IntPtr ImmAssociateContext( IntPtr hWnd, IntPtr hIMC );

		[DllImport( "imm32.dll" )]
		private static extern IntPtr ImmGetContext( IntPtr hWnd );

		[DllImport( "imm32.dll" )]
		private static extern bool ImmReleaseContext( IntPtr hWnd, IntPtr hIMC );

		[DllImport( "imm32.dll" )]
		private static extern int ImmGetCompositionStringW( IntPtr hIMC, int dwIndex, byte[] lpBuf, int dwBufLen );

		[DllImport( "imm32.dll" )]
		private static extern int ImmGetCandidateListW( IntPtr hIMC, int deIndex, byte[] lpCandList, int dwBufLen );
		#endregion
	}
}
