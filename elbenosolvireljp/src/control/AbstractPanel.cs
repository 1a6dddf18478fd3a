/*
 * Base for container controls that keep named children in controls and their order in list. It
 * updates each child in that order, offset by the panel's own position. It also passes alpha
 * changes on to every child and folds them into the alpha byte of foreColor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace elbeno.solvirel.jp.control {
    /// <summary>
    /// 型破りな内包可能
    /// </summary>
    public abstract class AbstractPanel : Control , IContainer{
	protected List<string> list = new List<string>();
		
        protected Color foreColor;

	private bool initialized = false;
	
	public abstract void Add(Control control);
	public abstract void Remove(Control control);
	public abstract void Remove(string name);
		
        public override void Initialize () {
		base.Initialize();
		// The flag stops repeated Initialize calls from subscribing alphaChanged more than once.
		if (!initialized) {
			initialized = true;
		    	AlphaChanged += new AlphaChangedEventHandler(alphaChanged);
		}
        }

	/// <summary>
	/// Updates the children inside the panel, in the order they were added.
	/// </summary>
	public override void Update(GameTime gameTime, MouseState state, Point offset, Rectangle target) {
		base.Update(gameTime, state, offset, target);
		offset.X += X;
		offset.Y += Y;
		// Looping over a copy lets a child's update add or remove names without breaking the loop.
		foreach (string name in list.ToArray()) {
		    controls[name].Update(gameTime, state, offset, target);
		}
	}

        private void alphaChanged(object sender, AlphaChangedEventArgs e) {
		//アルファ値を制限 色を補正する
		byte a;
		if (e.Alpha > 100) {
		    a = 255;
		}else if (e.Alpha < 0) {
		    a = 0;
		}else {
		    // Maps a 0 to 100 percentage onto 0 to 255, so 50 gives 127.
		    a = (byte)(e.Alpha * 255 / 100);
		}
		foreColor = new Color(foreColor.R, foreColor.G, foreColor.B, a);
        	foreach(Control control in controls.Values){
        	    control.Alpha = e.Alpha;
        	}
        }
	
    }
}
