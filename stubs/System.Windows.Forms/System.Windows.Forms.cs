// Stand-in for the few Windows Forms members the library calls (TextRenderer, TextFormatFlags,
// Clipboard). Windows Forms cannot be loaded beside MonoGame off Windows, so text is measured and
// drawn with System.Drawing and the clipboard is read through SDL2, the game window's own library.
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
	/// <summary>
	/// Text layout flags; only the ones the library passes.
	/// </summary>
	[Flags]
	public enum TextFormatFlags
	{
		Default = 0,
		NoPrefix = 0x800,
		NoPadding = 0x10000000
	}

	/// <summary>
	/// Measures and draws text with System.Drawing.
	/// </summary>
	public static class TextRenderer
	{
		public static Size MeasureText(Graphics dc, string text, Font font, Size proposedSize, TextFormatFlags flags)
		{
			using (StringFormat format = CreateFormat(flags))
			{
				SizeF size = dc.MeasureString(text, font, PointF.Empty, format);
				return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
			}
		}

		public static void DrawText(Graphics dc, string text, Font font, Point pt, Color foreColor, TextFormatFlags flags)
		{
			using (StringFormat format = CreateFormat(flags))
			using (Brush brush = new SolidBrush(foreColor))
			{
				dc.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				dc.DrawString(text, font, brush, pt, format);
			}
		}

		/// <summary>
		/// NoPadding drops the space around the text, NoPrefix keeps '&amp;' as it is; spaces are
		/// measured like any other character.
		/// </summary>
		private static StringFormat CreateFormat(TextFormatFlags flags)
		{
			StringFormat format = new StringFormat((flags & TextFormatFlags.NoPadding) != 0 ? StringFormat.GenericTypographic : StringFormat.GenericDefault);
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			format.HotkeyPrefix = (flags & TextFormatFlags.NoPrefix) != 0 ? HotkeyPrefix.None : HotkeyPrefix.Show;
			return format;
		}
	}

	/// <summary>
	/// Reads the clipboard through SDL2.
	/// </summary>
	public static class Clipboard
	{
		private const string SDL = "libSDL2-2.0.so.0";

		[DllImport(SDL)]
		private static extern int SDL_HasClipboardText();

		[DllImport(SDL)]
		private static extern IntPtr SDL_GetClipboardText();

		[DllImport(SDL)]
		private static extern void SDL_free(IntPtr memory);

		public static bool ContainsText()
		{
			return SDL_HasClipboardText() != 0;
		}

		public static string GetText()
		{
			IntPtr text = SDL_GetClipboardText();
			try
			{
				return Marshal.PtrToStringUTF8(text) ?? string.Empty;
			}
			finally
			{
				SDL_free(text);
			}
		}
	}
}
