using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.view;
using GUISample;
using Microsoft.Xna.Framework;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>
    /// One game for the whole run, started as Program starts it and stepped frame by frame on a
    /// thread of its own (the library keeps one graphics device per process). The mouse is the X
    /// server's pointer, moved with xdotool; keys are SDL events, as a keyboard makes them.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;

        public Game1 Game { get; private set; }
        public ViewManager Manager { get; private set; }

        /// <summary>The screen the game showed first, once it had faded in and run a second more.</summary>
        public BasicScreen FirstScreen { get; private set; }
        public ScreenState FirstState { get; private set; }
        public Rectangle FirstView { get; private set; }

        public GameFixture()
        {
            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Run(() =>
            {
                Game = new Game1();
                Game.RunOneFrame();
                Manager = Game.Components.OfType<ViewManager>().Single();
            });
            Until(() => Manager.GetScreens().Single().State == ScreenState.Active);
            Frames(70);
            Run(() => { FirstScreen = Manager.GetScreens().Single(); FirstState = FirstScreen.State; FirstView = ViewManager.ViewArea; });
        }

        /// <summary>Runs on the game's thread and returns what the function returns.</summary>
        public T Run<T>(Func<T> function)
        {
            var result = new TaskCompletionSource<T>();
            work.Add(() =>
            {
                try { result.SetResult(function()); }
                catch (Exception e) { result.SetException(e); }
            });
            try { return result.Task.Result; }
            catch (AggregateException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        public void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Runs frames as the game's loop does: the window's events are taken in, then a tick.</summary>
        public void Frames(int count) => Run(() =>
        {
            for (int i = 0; i < count; i++)
            {
                SDL_PumpEvents();
                SDL_FlushEvents(0, uint.MaxValue);
                Game.RunOneFrame();
            }
        });

        /// <summary>Runs frames until the condition holds, failing after a few seconds.</summary>
        public void Until(Func<bool> condition)
        {
            for (int i = 0; i < 600; i++)
            {
                if (Run(condition)) return;
                Frames(1);
            }
            Assert.Fail("condition not reached");
        }

        /// <summary>Shows the screen as the only one, its form taking the keys, once it has faded in.</summary>
        public void Show(BasicScreen screen)
        {
            Run(() =>
            {
                foreach (BasicScreen old in Manager.GetScreens()) Manager.RemoveScreen(old);
                if (Manager.GetForm(screen.Form.Name) == null) Manager.AddForm(screen.Form);
                Manager.SetActiveForm(screen.Form.Name);
                Manager.AddScreen(screen);
            });
            Until(() => screen.State == ScreenState.Active);
        }

        /// <summary>Shows a form of the test's own, made on the game's thread.</summary>
        public T Show<T>(Func<T> form) where T : BasicForm
        {
            T made = Run(form);
            Show(new BasicScreen(made));
            return made;
        }

        public T Form<T>(string name) where T : BasicForm => (T)Manager.GetForm(name);

        /// <summary>The control of that name in the form, at any depth.</summary>
        /// <remarks>Between runs the game's thread waits, so the test's thread may read the controls.</remarks>
        public T Find<T>(BasicForm form, string name) where T : Control => (T)Find(form.Controls, name);

        private static Control Find(IEnumerable<Control> controls, string name)
        {
            foreach (Control control in controls)
            {
                if (control.Name == name) return control;
                Control inner = control.Controls == null ? null : Find(control.Controls.Values, name);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>The centre of the last control in the window, through the containers before it.</summary>
        public static Point Center(params Control[] path)
        {
            Point p = Point.Zero;
            foreach (Control c in path.Take(path.Length - 1)) p += new Point(c.X + c.Margin.Left, c.Y + c.Margin.Top);
            Control last = path.Last();
            return p + new Point(last.X + last.Width / 2, last.Y + last.Height / 2);
        }

        #region mouse

        public void MoveTo(int x, int y)
        {
            Rectangle window = Run(() => Game.Window.ClientBounds);
            // The last step is relative: only relative motion reaches the game as raw motion on Xvfb.
            Xdotool($"mousemove {window.X + x - 1} {window.Y + y} mousemove_relative 1 0");
            Frames(1);
        }

        public void Press() { Xdotool("mousedown 1"); Frames(1); }

        public void Release() { Xdotool("mouseup 1"); Frames(1); }

        public void MoveTo(Point p) => MoveTo(p.X, p.Y);

        public void Click(Point p) { MoveTo(p); Press(); Release(); }

        /// <summary>Presses at one place, moves to the other in steps and releases there.</summary>
        public void Drag(Point from, Point to)
        {
            MoveTo(from);
            Press();
            for (int i = 1; i <= 4; i++) MoveTo(from + new Point((to.X - from.X) * i / 4, (to.Y - from.Y) * i / 4));
            Release();
        }

        private static void Xdotool(string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }

        #endregion

        #region keyboard

        private const string SDL = "libSDL2-2.0.so.0";
        private const uint SDL_KEYDOWN = 0x300, SDL_KEYUP = 0x301, SDL_TEXTINPUT = 0x303;
        public const int BACKSPACE = 8, RETURN = 13, DELETE = 127, RIGHT = 0x4000004F, LEFT = 0x40000050;

        [DllImport(SDL)] private static extern int SDL_PushEvent(byte[] e);
        [DllImport(SDL)] private static extern void SDL_PumpEvents();
        [DllImport(SDL)] private static extern void SDL_FlushEvents(uint min, uint max);
        [DllImport(SDL)] private static extern uint SDL_GetWindowID(IntPtr window);

        /// <summary>Presses and releases a key (an SDL key code).</summary>
        public void Key(int sym)
        {
            Run(() => { KeyEvent(SDL_KEYDOWN, sym); KeyEvent(SDL_KEYUP, sym); });
            Frames(1);
        }

        /// <summary>Types each character as its key going down, the text it makes, and the key going up.</summary>
        public void Type(string text)
        {
            Run(() =>
            {
                foreach (char c in text)
                {
                    KeyEvent(SDL_KEYDOWN, char.ToLowerInvariant(c));
                    byte[] e = Event(SDL_TEXTINPUT);
                    Encoding.UTF8.GetBytes(c.ToString()).CopyTo(e, 12);
                    SDL_PushEvent(e);
                    KeyEvent(SDL_KEYUP, char.ToLowerInvariant(c));
                }
            });
            Frames(1);
        }

        private void KeyEvent(uint type, int sym)
        {
            byte[] e = Event(type);
            e[12] = (byte)(type == SDL_KEYDOWN ? 1 : 0);
            BitConverter.GetBytes(4).CopyTo(e, 16);     // scan code
            BitConverter.GetBytes(sym).CopyTo(e, 20);
            SDL_PushEvent(e);
        }

        private byte[] Event(uint type)
        {
            byte[] e = new byte[56];
            BitConverter.GetBytes(type).CopyTo(e, 0);
            BitConverter.GetBytes(SDL_GetWindowID(Game.Window.Handle)).CopyTo(e, 8);
            return e;
        }

        #endregion

        public void Dispose()
        {
            work.CompleteAdding();
            thread.Join();
        }
    }

    /// <summary>A form of the test's own: the controls it is given, and a count of its activations.</summary>
    public class TestForm : BasicForm
    {
        private static int count;
        public int Activations;

        public TestForm(params Control[] controls) : base("test" + count++)
        {
            foreach (Control control in controls) Add(control);
        }

        public override void Activate() { Activations++; base.Activate(); }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
