namespace SolmeTix
{
    /// <summary> Кнопка. </summary>
    public interface IButtonFrame : ICommandFrame
    {
        /// <summary> Вызов по длинному клику. </summary>
        void LongClick();
    }
}
