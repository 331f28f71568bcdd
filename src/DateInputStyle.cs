namespace SolmeTix
{
    /// <summary> Стиль контрола для выбора даты и времени. </summary>
    public enum DateInputStyle
    {
        /// <summary> Значение по умолчанию (платформо зависимое). </summary>
        Default,

        /// <summary> Колесики с элементами выбора. </summary>
        Wheel,

        /// <summary> Элемент для показа текущего значения. По клику нужно трансформируется к календарю и часам. </summary>
        Inline,

        /// <summary> Кнопка по нажатию на которую будет выполнятся трансформация <see cref="Inline"/> . </summary>
        Compact,

        /// <summary> Поле ввода с кнопкой вызываюшой диалог выбора. </summary>
        Input,
    }
}
