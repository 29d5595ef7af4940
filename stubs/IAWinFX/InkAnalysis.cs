// Stand-in for Microsoft's Ink Analysis API (IAWinFX.dll / IACore.dll of the Windows SDK: InkAnalyzer and the
// types it returns), which can't be had here. It holds the strokes it is given, but no handwriting recogniser is
// installed on this machine, so Analyze reports no success and no alternates are found.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Ink
{
    /// <summary>How the analyzer is to treat a stroke.</summary>
    public enum StrokeType
    {
        Unspecified,
        Writing,
        Drawing
    }

    /// <summary>The outcome of InkAnalyzer.Analyze.</summary>
    public class AnalysisStatus
    {
        internal AnalysisStatus(bool successful)
        {
            Successful = successful;
        }

        public bool Successful { get; private set; }
    }

    /// <summary>One recognition candidate.</summary>
    public class AnalysisAlternate
    {
        internal AnalysisAlternate(string recognizedString)
        {
            RecognizedString = recognizedString;
        }

        public string RecognizedString { get; private set; }
    }

    /// <summary>The recognition candidates of the last analysis, best first.</summary>
    public class AnalysisAlternateCollection : IEnumerable
    {
        private readonly List<AnalysisAlternate> items = new List<AnalysisAlternate>();

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class InkAnalyzer : IDisposable
    {
        private readonly Dictionary<Stroke, StrokeType> strokes = new Dictionary<Stroke, StrokeType>();

        public void AddStroke(Stroke stroke, int languageId)
        {
            strokes[stroke] = StrokeType.Unspecified;
        }

        public void AddStrokes(StrokeCollection strokes, int languageId)
        {
            foreach (var stroke in strokes)
            {
                AddStroke(stroke, languageId);
            }
        }

        public void SetStrokeType(Stroke stroke, StrokeType strokeType)
        {
            strokes[stroke] = strokeType;
        }

        public void SetStrokesType(StrokeCollection strokes, StrokeType strokeType)
        {
            foreach (var stroke in strokes)
            {
                SetStrokeType(stroke, strokeType);
            }
        }

        /// <summary>No recogniser is installed here, so the analysis never succeeds.</summary>
        public AnalysisStatus Analyze()
        {
            return new AnalysisStatus(false);
        }

        public AnalysisAlternateCollection GetAlternates()
        {
            return new AnalysisAlternateCollection();
        }

        public void Dispose()
        {
            strokes.Clear();
        }
    }
}
