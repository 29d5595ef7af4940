/*
 * Recognizes handwriting by merging every input stroke into one stroke and analysing it with an
 * InkAnalyzer as simplified Chinese writing. It returns every recognized alternate, with no limit
 * on the count. Null or empty input and an unsuccessful analysis both return the shared empty
 * array from Constants.
 */
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 改进识别器.
    /// </summary>
    public class ImprovedRecognizer : ICharactorRecognizer
    {
        /// <summary>
        /// 名称.
        /// </summary>
        public string Name
        {
            get { return "改进的识别器"; }
        }

        /// <summary>
        /// 识别笔迹.
        /// </summary>
        /// <param name="strokes">笔迹.</param>
        /// <returns>识别结果.</returns>
        public string[] Recognize(StrokeCollection strokes)
        {
            if (strokes == null || strokes.Count == 0)
            {
                return Constants.EmptyAlternates;
            }

            // The analyzer is given one stroke holding every point of every input stroke, in
            // collection order.
            var stroke = GetCombinedStore(strokes);
            var analyzer = new InkAnalyzer();
            analyzer.AddStroke(stroke, Constants.ChsLanguageId);
            analyzer.SetStrokeType(stroke, StrokeType.Writing);
            if (analyzer.Analyze().Successful)
            {
                // All alternates are kept in the analyzer's order, so the caller gets as many
                // strings as the analysis produced.
                var result = analyzer.GetAlternates()
                                     .OfType<AnalysisAlternate>()
                                     .Select(x => x.RecognizedString)
                                     .ToArray();
                analyzer.Dispose();
                return result;
            }
            else
            {
                analyzer.Dispose();
                return Constants.EmptyAlternates;
            }
        }

        // 组合多个StylusPoint为StylusPointCollection.
        private static Stroke GetCombinedStore(StrokeCollection strokes)
        {
            // Appending each stroke's points in turn turns strokes of 4 and 6 points into a single
            // 10-point stroke.
            var points = new StylusPointCollection();
            foreach (var item in strokes)
            {
                points.Add(item.StylusPoints);
            }

            return new Stroke(points);
        }
    }
}
