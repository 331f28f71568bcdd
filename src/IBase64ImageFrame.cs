using System.ComponentModel;

namespace SolmeTix
{
    /// <summary> Контрол предоставляющий возможность отображения изображения. Источником данных является строка в формате Base64. </summary>
    public interface IBase64ImageFrame : IFrame, INotifyPropertyChanged
    {
        /// <summary>
        /// Read-only here; changes are announced through PropertyChanged.
        /// </summary>
        string Source { get; }
    }
}
