/*
 * Exception for library errors; Create<T> throws it when an item has the wrong type.
 */
using System;

namespace ObvoMex.Model
{
  public class LibraryException : Exception
  {
    public LibraryException(string message) : base(message)
    {
    }

    public LibraryException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}
