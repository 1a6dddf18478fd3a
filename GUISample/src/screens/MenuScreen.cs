using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.view;
using GUISample.forms;


namespace GUISample.screens{
    /// <summary>
    /// 　通常メニュー画面クラス
    /// 
    /// </summary>
    public class MenuScreen : BasicScreen{

       
        /// <summary>
        /// MenuScreenのコンストラクタ
        /// <param name="form">フォーム</param>
        /// </summary>
		public MenuScreen(BasicForm form) : base(form){
            // Starts fully transparent, replacing whatever alpha the base constructor set.
            alpha = 0;//α値を0にセットしなおす
		}
    }
}
