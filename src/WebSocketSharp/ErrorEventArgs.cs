using System;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents the event data for the <see cref="WebSocket.OnError"/> event.
  /// </summary>
  /// <remarks>
  /// If you would like to get the error message, you should access
  /// the <see cref="ErrorEventArgs.Message"/> property.
  /// </remarks>
  public class ErrorEventArgs : EventArgs
  {
    #region Internal Constructors

    /// <summary>
    /// Only created inside the library. The message is stored as given.
    /// </summary>
    internal ErrorEventArgs (string message)
    {
      Message = message;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the error message.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that represents the error message if any.
    /// </value>
    public string Message {
      get;
      // The private setter keeps Message fixed after construction.
      private set;
    }
    #endregion
  }
}
