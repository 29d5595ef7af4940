/*
 * Keeps the latest candidate strings from a recognizer for a view to bind to. Recognize passes
 * strokes to the recognizer and stores its result, and ClearAlternates puts back the shared empty
 * array. Both go through the Alternates setter, which raises PropertyChanged so bindings refresh.
 */
using System.ComponentModel;
using System.Windows.Ink;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.RecognizeControl
{
    /// <summary>
    /// 识别核心：持有识别器和当前的识别结果（候选字符串），供识别板绑定。
    /// </summary>
    public class RecognizationCore : INotifyPropertyChanged
    {
        private string[] _alternates = Constants.EmptyAlternates;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 当前使用的识别器。
        /// </summary>
        private readonly ICharactorRecognizer CurrentRecognizer = new DefaultRecognizer();

        /// <summary>
        /// 识别结果（候选字符串）。
        /// </summary>
        public string[] Alternates
        {
            get { return _alternates; }
            private set
            {
                _alternates = value;
                // This is raised on every assignment with no check for an equal value, so clearing
                // twice notifies twice.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Alternates)));
            }
        }

        /// <summary>
        /// 用当前识别器识别笔画集合，结果放入Alternates。
        /// </summary>
        public void Recognize(StrokeCollection strokes)
        {
            Alternates = CurrentRecognizer.Recognize(strokes);
        }

        /// <summary>
        /// 清除识别结果。
        /// </summary>
        public void ClearAlternates()
        {
            Alternates = Constants.EmptyAlternates;
        }
    }
}
