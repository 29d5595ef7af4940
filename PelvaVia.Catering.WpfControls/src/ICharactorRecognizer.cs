using System.Windows.Ink;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 定义笔迹识别接口
    /// </summary>
    public interface ICharactorRecognizer
    {
        /// <summary>
        /// 识别器的名字(不可以与其他的识别器名重复)
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 对笔画集合进行文字识别
        /// </summary>
        /// <param name="strokes">笔画集合</param>
        /// <returns>识别到的文字集合</returns>
        string[] Recognize(StrokeCollection strokes);
    }
}
