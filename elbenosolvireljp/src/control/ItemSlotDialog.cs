/*
 * Dialog whose body is a flow layout panel of equally sized item slots: the constructor places the
 * panel below the title, fills it with slotCount slots named by index, and then initializes again.
 * The shorter constructor passes the default frame regions and texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
    public class ItemSlotDialog : Dialog
    {
        private bool initialized;

        /// <summary>
        /// レイアウトパネルです。
        /// </summary>
        protected FlowLayoutPanel panel;

        /// <summary>
        /// アイテムスロットのサイズを取得または設定します。
        /// </summary>
        protected Point slotSize;

        /// <summary>
        /// アイテムスロットの数を取得または設定します。
        /// </summary>
        protected int slotCount;

        public ItemSlotDialog(string name, string text, Color foreColor, Rectangle rectangle, bool horizontalResize, bool verticalResize, bool enableClose, Point slotSize, int slotCount)
            : this(name, text, foreColor, rectangle, horizontalResize, verticalResize, enableClose, slotSize, slotCount, Dialog.OUTER, Dialog.INNER, ViewManager.DEFAULT_TEXTURE)
        {
        }

        public ItemSlotDialog(string name, string text, Color foreColor, Rectangle rectangle, bool horizontalResize, bool verticalResize, bool enableClose, Point slotSize, int slotCount, Rectangle outer, Rectangle inner, Texture2D texture)
            : base(name, text, foreColor, rectangle)
        {
            Rectangle rect;

            this.slotSize = slotSize;
            this.slotCount = slotCount;

            // The panel starts 18 pixels down, below the title, and ends at the dialog's bottom.
            rect = new Rectangle(0, 18, rectangle.Width, rectangle.Height - 18);
            this.panel = new FlowLayoutPanel("panel", rect);
            this.Add(this.panel);

            // A slotCount of zero or less leaves the panel empty.
            for (int i = 0; i < slotCount; i++)
            {
                // The panel keys its children by name, so each slot is numbered.
                this.panel.Add(new ItemSlot("slot_" + i, slotSize));
            }

            // Initialize already ran from Dialog's constructor; the guarded one-time work does not
            // repeat, though AbstractDialog still calls base.Initialize on each call.
            this.Initialize();

        }

        public override void Initialize()
        {
            base.Initialize();

            if (!initialized)
            {
                this.initialized = true;
            }
        }
    }
}
