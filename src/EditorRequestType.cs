namespace SolmeTix
{
    /// <summary> Тип запроса к редактору ввода данных. </summary>
    public enum EditorRequestType
    {
        /// <summary> Вид запроса по умолчанию. </summary>
        Default = 0,

        /// <summary> Выполнить фокус на следующий элемент ввода. </summary>
        NextFocus = 1,

        /// <summary> Выполнить поиск. </summary>
        Search = 2,

        /// <summary> Выполнить завершяющие действия. Например: скрыть клавиатуру, выполнить фокус выше, ...  </summary>
        Complete = 3,

        /// <summary> Выполнить действие продолжения ввода. Отличается от <see cref="NextFocus"/> тем, что 
        /// действие "продолжить ввод" не является завершающим. </summary>
        Continue = 4,

        /// <summary> Выполнить вызов отправки данных. </summary>
        Send = 5,
    }
}
