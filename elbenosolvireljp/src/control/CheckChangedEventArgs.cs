/*
 * Carries the new checked state of a check box to CheckChenged handlers.
 */
using System;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// チェック状態の変更に関する情報を持つクラスです.
	/// </summary>
	public class CheckChangedEventArgs : EventArgs
	{
		private bool check;
		public CheckChangedEventArgs(bool check)
		{
			this.check = check;
		}

		public bool Check
		{
			get { return check; }
		}
	}
}
