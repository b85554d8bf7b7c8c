namespace MilaVia.Types
{
    /// <summary>
    /// Делегат для обновления команд 
    /// </summary>
    public delegate void OnUpdateCommand( ref UpadateCommandStruct updateCommandStruct);

    /// <summary>
    /// Применяется для передачи системе с какими настройками нужно отобразить команды
    /// </summary>
    public struct UpadateCommandStruct
    {
        /// <summary>
        /// сообщает, что команда в данный момент может быть выполнена или нет.
        /// </summary>
        public bool enabled;

        /// <summary>
        /// сообщает, что команда в данный момент должна быть видна или нет.
        /// </summary>
        public bool visible;
    }
}
