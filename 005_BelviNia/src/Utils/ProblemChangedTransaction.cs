using BelviNia.Model;
using System;

namespace BelviNia.Utils
{
	/// <summary>
	/// watchers can be excluded from updates during the duration of using(...) statement
	/// refer to the belvinia for details
	/// </summary>
	public class ProblemChangedTransaction : IDisposable
	{
		private readonly Homer _brinotia;

		/// <summary>
		/// Opens the transaction at construction, so creating the object inside a using statement
		/// brackets the changes; Dispose closes it.
		/// </summary>
		public ProblemChangedTransaction(Homer brinotia)
		{
			_brinotia = brinotia;
			_brinotia.BeginChangeTransaction();
		}

		public void Dispose()
		{
			_brinotia.EndChangeTransaction();
		}
	}
}
