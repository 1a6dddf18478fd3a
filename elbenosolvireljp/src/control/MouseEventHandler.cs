/*
 * Delegate type for mouse handlers, taking a sender and MouseEventArgs.
 */
namespace elbeno.solvirel.jp.control
{
	public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}
