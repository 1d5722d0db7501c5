using System;

namespace MelbeNix
{
	/// <summary>
	/// Carries a message raised by a node context.
	/// </summary>
	public class NodeContextMessage : EventArgs
	{
		/// <summary>
		/// Both values are fixed at construction; message and argument may be null.
		/// </summary>
		public NodeContextMessage(string message, object arg)
		{
			Message = message;
			Argument = arg;
		}

		public string Message { get; private set; }

		public object Argument { get; private set; }
	}
}
