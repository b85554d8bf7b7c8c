namespace MilaVia.Types
{
    /// <summary>
    /// Типы сообщений для лога
    /// </summary>
    public enum MMLogMessageType
    {
        Unkown,
        Info,
        Warning,
        Error,
        Error_Debug 

    }
}
