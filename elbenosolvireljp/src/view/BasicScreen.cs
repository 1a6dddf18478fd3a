/*
 * Screen state machine that fades its form in and out. Update steps alpha by fadeSpeed on each
 * call in Entry, Exiting or Locking, and runs the form only while Active. It then compares the
 * state with the one from the previous call to raise StateChange, and to reactivate the form, once
 * per transition. Draw draws the form and then has the manager fade the back buffer by alpha,
 * which falls to 0 on entry and rises on exit or lock.
 */
using System;
using Microsoft.Xna.Framework;

namespace elbeno.solvirel.jp.view {
    /// <summary>
    /// Carries the new state to StateChange handlers.
    /// </summary>
    public class ScreenStateEventArgs:EventArgs{
        private ScreenState state;
        public ScreenStateEventArgs(ScreenState state) {
            this.state = state;
        }
        public ScreenState State{
            get{return state;}
        }
    }
    public class BasicScreen
    {
        private ScreenState state;
        private ViewManager manager;
        //全画面共通のFormをやめてScreenごとに違うFormを用いる
	private BasicForm form;
        public event ScreenStateEventHandler StateChange;
        public ScreenState State {
            get { return state; }
            // The setter only stores the state; the change is noticed and announced on the next
            // Update.
            internal set { state = value;}
        }
        public ViewManager Manager {
            get { return manager; }
            internal set { manager = value; }
        }
        public BasicForm Form{
            get{ return form; }
            set{ form = value; }
        }
	/// <summary>
	/// Starting at Exit means the first Update announces any other state.
	/// </summary>
	private ScreenState prevState = ScreenState.Exit;
	
	protected int alpha = 255;
        private int fadeSpeed = 5;
        public BasicScreen(BasicForm form) {
            this.form = form;
        }
        public virtual void LoadContent() { }
        public virtual void UnloadContent(){ }
        public virtual void Update(GameTime gameTime)
        {
            switch(state){
                case ScreenState.Entry:{
                    // Starting at 255, 51 calls bring alpha to 0, and the 52nd clamps it and
                    // switches to Active.
                    alpha -= fadeSpeed;
                    if (alpha < 0) {
                        alpha = 0;
                        state = ScreenState.Active;
                    }
                    break;
                }
                case ScreenState.Active:{
                    if (form != null) {
                        form.Update(gameTime);
                    }
                    break;
                }
                case ScreenState.Exiting:{
                    alpha += fadeSpeed;
                    if (alpha > 255) {
                        alpha = 255;
                        state = ScreenState.Exit;
                    }
                    break;
                }
                case ScreenState.Locking: {
                    alpha += fadeSpeed;
                    // Locking dims only part way: from 0, alpha reaches 130 after 26 calls, and
                    // the 27th clamps it and switches to Lock.
                    if (alpha > 130) {
                        alpha = 130;
                        state = ScreenState.Lock;
                    }
                    break;
                }
            }
            // This runs after the switch, so a transition made above is announced in the same
            // Update.
            if (prevState != state) {
                //画面状態が変化した時に呼び出されるイベント
                if (StateChange != null) {
                    StateChange(this, new ScreenStateEventArgs(state));
                }
                switch (state) {
                    case ScreenState.Entry: {
                        if (form != null) {
                            form.Activate();
                        }
                        break;
                    }
                    case ScreenState.Active: {
                        if (form != null) {
                            form.Activate();
                        }
                        break;
                    }
                }
                prevState = state;
            }
        }
        public virtual void Draw(GameTime gameTime){
            if (form != null) {
                form.Draw(gameTime);
            }
            // manager must be assigned before the first Draw.
            manager.FadeBackBuffer(alpha);
        }
    }
}
