using System.Collections.Generic;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// Summary description for IContainer.
	/// </summary>
	public interface IContainer
	{
		/// <summary>
		/// Controls are keyed by name, so names must be unique within a container.
		/// </summary>
		Dictionary<string, Control> Controls
		{
			get;
		}

		void Add(Control control);

		void Remove(Control control);
		
		void Remove(string name);
	}
}
