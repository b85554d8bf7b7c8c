/*
 * Holds one log entry: a name, message text, an optional file name, a type and the time it was
 * created. Only Name and MessageType can change after construction. The copy constructor carries
 * over the source's timestamp instead of taking a new one.
 */
using System;
using MilaVia.Types;

namespace MilaVia.Classes
{
  public class MMLogMessage
  {
    private readonly string _fileName;

    private readonly string _message;

    private string _name;

    /// <summary>
    /// Constructors that take no type leave the entry as Info.
    /// </summary>
    private MMLogMessageType _messageType = MMLogMessageType.Info;

    /// <summary>
    /// Captured when the object is built, through this initializer.
    /// </summary>
    private readonly DateTime _TimeStamp = DateTime.Now;

    public MMLogMessage(MMLogMessage message)
    {
      _name = message.Name;
      _message = message.Message;
      _fileName = message.FileName;
      _messageType = message.MessageType;
      _TimeStamp = message.TimeStamp;
    }

    public MMLogMessage(string name, string message, string fileName, MMLogMessageType messageType)
    {
      _name = name;
      _message = message;
      _fileName = fileName;
      _messageType = messageType;
    }

    public MMLogMessage(string name, string message, string fileName)
    {
      _name = name;
      _message = message;
      _fileName = fileName;
    }

    public MMLogMessage(string name, string message)
    {
      _name = name;
      _message = message;
    }

    public MMLogMessage(string name, string message, MMLogMessageType messageType)
    {
      _name = name;
      _message = message;
      _messageType = messageType;
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public string Message
    {
      get { return _message; }
    }

    public string FileName
    {
      get { return _fileName; }
    }

    public DateTime TimeStamp
    {
      get { return _TimeStamp; }
    }

    public MMLogMessageType MessageType
    {
      get { return _messageType; }
      set { _messageType = value; }
    }

    /// <summary>
    /// Formats the text with string.Format and leaves FileName null. For example, format {0} of {1}
    /// with arguments 3 and 5 gives 3 of 5.
    /// </summary>
    public static MMLogMessage CreateFormattedLogMessage(string name, MMLogMessageType messageType, string format, params object[] args)
    {
      string message = string.Format(format, args);
      return new MMLogMessage(name, message, messageType);
    }
  }
}
