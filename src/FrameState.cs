namespace SolmeTix
{
    /// <summary> Определяет состояния контрола </summary>
    public enum FrameState
    {
        /// <summary>
        /// Default is zero, so a field never assigned holds this value rather than a visible or
        /// invisible state.
        /// </summary>
        Default = 0,

        /// <summary> Видимый активный контрол </summary>
        VisibleEnabled = 1,

        /// <summary> Видимый неактивный контрол </summary>
        VisibleDisabled = 2,

        /// <summary> Невидимый контрол </summary>
        Invisible = 3
    }
}
