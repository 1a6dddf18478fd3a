/*
 * Vertical scroll bar that sits on the right edge of the given rectangle and is as wide as the up
 * button. A draggable slider sits between an up and a down button, and two page buttons fill the
 * gaps above and below the slider. Callers subscribe through the write-only handler properties,
 * read Amount, and size the slider with setRate. After each change to the slider's size or
 * position, the page buttons are refitted so that clicks above or below the slider land on a page
 * button.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
    public class SliderBar : Control {
        public Slider slider;
	public UpButton up;
	public DownButton down;
	public PageButton pageUp;
	public PageButton pageDown;
		
        #region EventHandler
	/// <summary>
	/// Each setter only adds a handler and never removes one, so assigning twice leaves both
	/// subscribed.
	/// </summary>
	public MouseEventHandler Drag{
		set{
			slider.MouseDrag += new MouseEventHandler(value);
		}
	}
		
	public MouseEventHandler Up{
		set{
			up.MouseLeftDown += new MouseEventHandler(value);
			up.RepeatButton += new MouseEventHandler(value);
		}
	}
		
	public MouseEventHandler Down{
		set{
			down.MouseLeftDown += new MouseEventHandler(value);
			down.RepeatButton += new MouseEventHandler(value);
		}
	}
		
	public MouseEventHandler PageUp{
		set{
			pageUp.MouseLeftDown += new MouseEventHandler(value);
			pageUp.RepeatButton += new MouseEventHandler(value);
		}
	}
		
	public MouseEventHandler PageDown{
		set{
			pageDown.MouseLeftDown += new MouseEventHandler(value);
			pageDown.RepeatButton += new MouseEventHandler(value);
		}
	}
        #endregion
		
	public SliderBar(string name, Rectangle rect){
		this.name = name;
		this.dstRect = new Rectangle[1];
		this.srcRect = new Rectangle[1];
		int uplen    = UpButton.UP_PRESSED.Width;
		int uphigh   = UpButton.UP_PRESSED.Height;
		int downhigh = DownButton.DOWN_PRESSED.Height;
		int height   = rect.Height;
		// The bar hugs the right edge: a 300-wide rect with a 16-wide up button puts it at x 284.
		int x        = rect.Width - uplen;
		dstRect[0]   = new Rectangle(x, 0, uplen, height);
		rectangle    = dstRect[0];
		// The slider track starts below the up button and ends above the down button: a height of
		// 200 with 16-pixel buttons gives a 168-pixel slider at y 16.
		slider       = new Slider(
				"slider",
				new Rectangle(0, uphigh, uplen, height - uphigh - downhigh));
		up           = new UpButton();
		down         = new DownButton(height - uphigh);
		pageUp       = new PageButton("pageUp", new Point(0, uphigh));
		pageDown     = new PageButton("pageDown", new Point(0, height - uphigh));
		
		controls     = new Dictionary<string, Control>();
		controls.Add(slider.Name, slider);
		controls.Add(up.Name, up);
		controls.Add(down.Name, down);
		controls.Add(pageUp.Name, pageUp);
		controls.Add(pageDown.Name, pageDown);
		
		AlphaChanged += new AlphaChangedEventHandler(alphaChanged);
		Resized += new ResizeEventHandler(resized);
		// Subscribed here so the page buttons follow the slider during a drag; handlers later
		// assigned through Drag are added after this one and run after it.
		slider.MouseDrag += new MouseEventHandler(slider_MouseDrag);
		Initialize();
	}
        private void slider_MouseDrag(object sender, MouseEventArgs e) {
		pageUp.Height = slider.Y - up.Height;
		pageDown.Y = slider.Rectangle.Bottom;
		pageDown.Height = Height - slider.Rectangle.Bottom - down.Height;
        }

        private void resized(object sender, ResizeEventArgs e){
		down.Y += e.DiffHeight;
		// The slider's range, its limit and its own height all grow by the same amount as the bar,
		// and then the page buttons are refitted.
		slider.range.Height += e.DiffHeight;
		slider.limitHeight += e.DiffHeight;
		slider.Height += e.DiffHeight;
		ajustHeight();
	}
		
	public float Amount {
		get {
		    return slider.Amount;
		}
	}
		
	public void setAmount(float amount){
		// Moving the slider changes the gaps, so the page buttons are refitted right after.
		slider.setAmount(amount);
		ajustHeight();
	}
	
	public void setRate(float value){
		// The track height leaves out both buttons: with a 168-pixel track, a value of 0.5 gives
		// an 84-pixel slider.
		float height = rectangle.Height - up.Height - down.Height;
		slider.Height = (int) (height * value);
		ajustHeight();
	}
	
	public void Clear(){
		slider.setAmount(0);
		// Resets to a slider that fills the whole track, which leaves no room for either page
		// button.
		slider.Height = rectangle.Height - up.Height - down.Height;
		pageUp.Height = 0;
		pageDown.Height = 0;
	}
	
	public override void Update(GameTime gameTime,
        				   MouseState state,
        				   Point offset,
        				   Rectangle target)
	{
	    base.Update(gameTime, state, offset, target);
	    offset.X += X;
	    offset.Y += Y;
		
	    //子供たちを更新していく
	    foreach (Control control in controls.Values) {
		if(control.Form == null) {
		    control.Form = Form;
		}
				
		// Only the child's top-left corner is tested against the bar's size.
		if (control.X <= Width && control.Y <= Height) {
		    control.Update(gameTime, state, offset, target);
		}
	    }
	}
		
	public void alphaChanged(object sender, AlphaChangedEventArgs e) {
            foreach (Control control in controls.Values) {
		control.Alpha = e.Alpha;
	    }
        }
		
	private void ajustHeight(){
		// pageUp runs from the bottom of the up button to the top of the slider, so a slider at y
		// 50 with a 16-pixel up button gives 34. pageDown runs from the slider's bottom to the
		// down button.
		pageUp.Height = slider.Y - up.Height;
		pageDown.Y = slider.Rectangle.Bottom;
		pageDown.Height = Height - slider.Rectangle.Bottom - down.Height;
	}
    }
}
