/*
 * Game component that, in LoadContent, loads an item map from names to rectangles and an item
 * texture into static fields shared by every instance. CreateItem looks a name up in that map and
 * builds an ItemButton with the next sequential ID and that name's rectangle. CreateItem needs
 * LoadContent to have run first, because before that itemMap is null and the lookup throws a
 * NullReferenceException.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.control;

namespace elbeno.solvirel.jp.item
{
	/// <summary>
	/// アイテム管理クラス
	/// </summary>
	public class ItemManager : DrawableGameComponent
	{
		protected static Texture2D texture;
		protected static Dictionary<string, Microsoft.Xna.Framework.Rectangle> itemMap;
		
		/// <summary>
		/// Static counter shared by all created items; its first ID is 0.
		/// </summary>
		private static ulong nextId;
		
		#region プロパティ
		
		/// <summary>
		/// 登録アイテムテクスチャ
		/// </summary>
		public static Texture2D Texture
		{
			get
			{
				return texture;
			}
		}

		/// <summary>
		/// 登録アイテムマップ
		/// </summary>
		public static Dictionary<string, Microsoft.Xna.Framework.Rectangle> ItemMap
		{
			get
			{
				return itemMap;
			}
		}
		
		#endregion
		
		#region コンストラクタ・デストラクタ

		/// <summary>
		/// アイテム管理クラスのコンストラクタ
		/// </summary>
		/// <param name="game">ゲーム</param>
		public ItemManager(Game game) : base(game)
		{
		}

		#endregion
		
		#region メソッド

		/// <summary>
		/// テクスチャ、XMLファイルの読み込み
		/// </summary>
		protected override void LoadContent()
		{
			ContentManager content = Game.Content;
			// Both assets are loaded through the game's ContentManager under the names "itemMap"
			// and "item".
			itemMap = content.Load<Dictionary<string, Microsoft.Xna.Framework.Rectangle>>("itemMap");
			texture = content.Load<Texture2D>("item");
		}

		/// <summary>
		/// アイテム番号を取得する
		/// </summary>
		/// <returns>取得した番号</returns>
		/// <remarks>取得できる値は 0 から 18446744073709551615 で、
		/// 取得した値から 1 増加する。
		/// 終端まで到達したら 0 に戻ってくる。</remarks>
		private static ulong GetID()
		{
			return nextId++;
		}
		
		/// <summary>
		/// コントロールの作成
		/// </summary>
		/// <param name="name">作成するアイテムのID</param>
		/// <returns>作成したアイテム
		/// 該当するIDのアイテムが存在しないときはnullを返す</returns>
		public static ItemButton CreateItem(string name)
		{
			if (!itemMap.ContainsKey(name))
			{
				return null;
			}
			
			// An ID is used only when the name exists, so unknown names do not advance the
			// counter. The first two successful calls get IDs 0 and 1.
			ulong id = nextId++;
			
			return new ItemButton(id, name, itemMap[name]);
		}

		#endregion
	}
}
