/*
 * Holds an operation's result and an error flag; SetError stores the message and raises the flag.
 */
using System;

namespace Ixsalin.Core
{
	public class AsyncResult<T> : IAsyncResult<T>
	{
		public void SetError(string error)
		{
			Error = error;
			HasError = true;
		}

		public T Result { get; set; }
		public bool HasError { get; private set; }
		public string Error { get; private set; }
	}
}
