/*
 * Contract for IME text controls: text access, insertion, two deletions, and cursor movement.
 */
namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// IMEを使用するコントロールのインターフェース
	/// </summary>
	public interface IEnableIME
	{
		string Text
		{
			get;
			set;
		}
		
		void InsertText(string text);
		void RemoveText();
		void DeleteText();
		void MoveCorsor(int amount);
	}
}
