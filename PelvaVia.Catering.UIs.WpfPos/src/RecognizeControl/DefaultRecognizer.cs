/*
 * Implements the recognizer interface by handing every stroke in the collection, unchanged, to a
 * WPF InkAnalyzer tagged with the Simplified Chinese language id and marked as handwriting. It
 * then returns the recognized string of each analysis alternate. Null or empty input and a failed
 * analysis both yield the shared empty array.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.RecognizeControl
{
    /// <summary>
    /// 缺省的字符串识别器。
    /// 该识别器使用微软默认的识别方式，识别比较出色的对象是单个的字符识别，
    /// 对于整个字符串的识别不是很理想。
    /// </summary>
    public class DefaultRecognizer : ICharactorRecognizer
    {
        #region ICharactorRecognizer 成员

        /// <summary>
        /// 识别器名称。
        /// </summary>
        public string Name
        {
            get
            {
                return "缺省识别器";
            }
        }

        /// <summary>
        /// 识别组合InkCanvas中StrokeCollection对象。
        /// </summary>
        /// <param name="strokes">需要识别的StrokeCollection。</param>
        /// <returns>返回识别出的字符串列表</returns>
        public string[] Recognize(StrokeCollection strokes)
        {
            // The shared Constants.EmptyAlternates instance is returned here and on failure, so
            // callers must not write into the returned array.
            if (strokes == null || strokes.Count == 0)
            {
                return Constants.EmptyAlternates;
            }

            InkAnalyzer analyzer = new InkAnalyzer();
            analyzer.AddStrokes(strokes, Constants.ChsLanguageId);
            // Marking the strokes as Writing makes the analyzer treat them as handwriting instead
            // of classifying them itself.
            analyzer.SetStrokesType(strokes, StrokeType.Writing);

            if (analyzer.Analyze().Successful)
            {
                string[] alternates = analyzer.GetAlternates().OfType<AnalysisAlternate>().Select(x => x.RecognizedString).ToArray();
                // The analyzer is disposed on both the success and failure paths before returning.
                analyzer.Dispose();
                return alternates;
            }
            else
            {
                analyzer.Dispose();
                return Constants.EmptyAlternates;
            }
        }

        #endregion
    }
}
