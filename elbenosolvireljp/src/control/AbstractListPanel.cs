/*
 * Defines the entry a list panel shows, an event argument that carries one entry, and the base
 * class for list panels. Add and Remove here only raise InsertEntry or DeleteEntry with the given
 * entry. Subclasses that store entries override them, and subscribers hear of a change only when
 * an override calls these base versions. Initialize routes the control's Resized event, once, to
 * the abstract resized, so each subclass can lay itself out again when its size changes. Clear and
 * the two scroll methods are left entirely to subclasses.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace elbeno.solvirel.jp.control
{
    public class EntryEventArgs : EventArgs
    {
        private Entry entry;

        public EntryEventArgs( Entry entry )
        {
            this.entry = entry;
        }
        public Entry Entry
        {
            get
            {
                return entry;
            }
        }
    }

    /// <summary>
    /// Plain holder of a text and a colour; the parameterless constructor leaves text null and
    /// color at its default value.
    /// </summary>
    public class Entry
    {
        protected string text;  //エントリー内に格納されている文字列
        protected Microsoft.Xna.Framework.Color color;

        public Entry()
        {
        }

        public Entry( string text, Microsoft.Xna.Framework.Color color )
        {
            this.text = text;
            this.color = color;
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public Microsoft.Xna.Framework.Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
    }
    public abstract class AbstractListPanel : Control
    {
        protected Color foreColor;
        private EntryEventHandler insertEntry;
        private EntryEventHandler deleteEntry;

        public event EntryEventHandler InsertEntry
        {
            add
            {
                insertEntry += value;
            }
            remove
            {
                insertEntry -= value;
            }
        }
        public event EntryEventHandler DeleteEntry
        {
            add
            {
                deleteEntry += value;
            }
            remove
            {
                deleteEntry -= value;
            }
        }
        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                foreColor = value;
            }
        }


        private bool initialized;
        public override void Initialize()
        {
            base.Initialize();
            if ( !initialized )
            {
                initialized = true;
                // Resized is raised by Control's Size, Width and Height setters, even when the
                // clamped size did not change.
                Resized += new ResizeEventHandler( resized );
            }
        }

        public virtual void Add( Entry item )
        {
            if ( insertEntry != null )
            {
                // Handlers receive the same Entry instance that was passed in, since Entry is a
                // class.
                insertEntry( this, new EntryEventArgs( item ) );
            }
        }

        /// <summary>
        /// Like Add, this removes nothing by itself; it only notifies subscribers.
        /// </summary>
        public virtual void Remove( Entry item )
        {
            if ( deleteEntry != null )
            {
                deleteEntry( this, new EntryEventArgs( item ) );
            }
        }

        //クリアメソッドは画面の表示をクリアする
        public abstract void Clear();

        //スクロール量を指定して、入力フォーカスの位置を移動
        public abstract void upScroll( int amount );

        /// <summary>
        /// Counterpart of upScroll, moving by amount in the other direction.
        /// </summary>
        public abstract void downScroll( int amount );

        protected abstract void resized( Object sender, ResizeEventArgs e );
    }
}
