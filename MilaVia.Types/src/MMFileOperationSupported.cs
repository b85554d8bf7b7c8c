namespace MilaVia.Types
{
    /// <summary>
    /// Возможные доступные операции с резульатами работы :
    /// </summary>
    /// <remarks>
    ///   Используется для SRC , TXT  файлов
    /// </remarks>
    public enum MMFileOperationSupported
    {
        operation_OpenSave,
        operation_Save,
        operation_Open
    }
}
