namespace SolmeTix
{
    /// <summary> Командный контрол, вызов комнады может выполнятся асинхронно. </summary>
    public interface ICommandFrame : IFrame
    {
        /// <summary> Производит вызов команды. </summary>
        void Execute();
    }
}
