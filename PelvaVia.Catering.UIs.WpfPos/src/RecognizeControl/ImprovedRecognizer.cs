/*
 * Runs the same analysis as the default recognizer, but first concatenates the points of every
 * stroke into one new stroke, so the analyzer sees a single continuous pen path. The strokes on
 * the canvas are left untouched; only the combined copy is analyzed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using PelvaVia.Catering.WpfControls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.RecognizeControl
{
    /// <summary>
    /// 改进的字符识别器。
    /// 该识别器将StrokeCollection中的Stroke对象通过合并的方式创建成一个新的Stroke对象，
    /// 通过识别该新的Stroke对象得到识别结果。
    /// 这种识别方式识别整个字符串的识别效果较好，但是对单个字符的识别效果较差。
    /// 除非将正在识别的字符写的特别规范。
    /// </summary>
    public class ImprovedRecognizer : ICharactorRecognizer
    {
        #region ICharactorRecognizer 成员

        /// <summary>
        /// 识别器的名称。
        /// </summary>
        public string Name
        {
            get
            {
                return "改进的识别器";
            }
        }

        /// <summary>
        /// 识别InkCanvas中StrokeCollection对象。
        /// </summary>
        /// <param name="strokes">需要识别的组合</param>
        /// <returns>返回识别出的字符串列表</returns>
        public string[] Recognize(StrokeCollection strokes)
        {
            if (strokes == null || strokes.Count == 0)
            {
                return Constants.EmptyAlternates;
            }

            // Recognize has already rejected an empty collection, so the combined stroke gets at
            // least one stroke's points; a WPF Stroke cannot be built from an empty point
            // collection.
            Stroke combinedStore = GetCombinedStore(strokes);

            InkAnalyzer analyzer = new InkAnalyzer();
            // Only the single combined stroke is added, so the analyzer never sees the original
            // stroke boundaries.
            analyzer.AddStroke(combinedStore, Constants.ChsLanguageId);
            analyzer.SetStrokeType(combinedStore, StrokeType.Writing);

            if (analyzer.Analyze().Successful)
            {
                string[] alternates = analyzer.GetAlternates().OfType<AnalysisAlternate>().Select(x => x.RecognizedString).ToArray();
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

        /// <summary>
        /// 将InkCanvas中的StrokeCollection中的所有Stroke进行
        /// 合并产生一个新的Stroke对象。
        /// </summary>
        /// <param name="strokes">StrokeCollection对象。</param>
        /// <returns>返回通过将所有Stroke合并产生的Stroke对象。</returns>
        private static Stroke GetCombinedStore(StrokeCollection strokes)
        {
            // Points are appended in collection order. For example, strokes of 10 and 7 points
            // give one 17-point stroke in which the last point of the first stroke joins straight
            // onto the first point of the second.
            StylusPointCollection stylusPointCollections = new StylusPointCollection();
            foreach (var storeItem in strokes)
            {
                stylusPointCollections.Add(storeItem.StylusPoints);
            }

            return new Stroke(stylusPointCollections);
        }
    }
}
