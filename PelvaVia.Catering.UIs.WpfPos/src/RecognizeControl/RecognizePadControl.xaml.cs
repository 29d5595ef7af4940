/*
 * Code-behind for the pad. Its data context is a RecognizationCore, which receives the whole
 * stroke collection after each stroke. Choosing a candidate types it into the output TextBox
 * through the text composition pipeline and then clears the canvas and the candidates. The clear
 * button and a change of recognizer also clear. The close button only raises OnClosePad and leaves
 * the closing to the subscriber.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;

namespace PelvaVia.Catering.UIs.WpfPos.RecognizeControl
{
    /// <summary>
    /// 识别板的控件类。
    /// </summary>
    public partial class RecognizePadControl : UserControl
    {
        /// <summary>
        /// 私有字段。识别核心对象。
        /// </summary>
        private readonly RecognizationCore _core = new RecognizationCore();
        /// <summary>
        /// This is the composition target for chosen candidates; it is set by the constructor and
        /// again by RecognizePad.
        /// </summary>
        public TextBox _Output { get; set; }
        /// <summary>
        /// 构造函数。
        /// </summary>
        public RecognizePadControl(TextBox txtOutput)
        {
            this.InitializeComponent();
            // Setting the core as DataContext lets the XAML bindings reach it.
            this.DataContext = _core;
            _Output = txtOutput;

            

        }

        /// <summary>
        /// 当InkCanvas中的Stroke集合发生更改的时候调用字符串识别操作。
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">事件参数</param>
        private void WritingCanvasOnStrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            // The whole collection, not just e.Stroke, is passed, so each stroke re-recognizes
            // everything written so far.
            _core.Recognize(WritingCanvas.Strokes);
        }

        /// <summary>
        /// 识别器选择发生变化时触发的方法。
        /// 触发该方法表示更换了识别器，必须清除当前的
        /// InkCanvas对象，否则会将原识别器中的数据和
        /// 现有的识别器进行识别，导致识别的数据发生错误。
        /// </summary>
        /// <param name="sender">触发事件的对象。</param>
        /// <param name="e">事件参数。</param>
        private void RecognizerSelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// 清除按钮的事件。
        /// </summary>
        /// <param name="sender">触发事件的对象。</param>
        /// <param name="e">事件参数。</param>
        private void ClearButtonOnClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Clear();
        }

        public delegate void ClosePadHandler();
        public event ClosePadHandler OnClosePad;

        /// <summary>
        /// 关闭按钮的事件。
        /// </summary>
        /// <param name="sender">触发事件的对象。</param>
        /// <param name="e">事件参数</param>
        private void CloseButtonOnClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // With no subscriber, the close button does nothing.
            if (OnClosePad != null)
            {
                OnClosePad();
            }

            return;
        }

        /// <summary>
        /// 响应选择候选字符串的事件。
        /// 该方法会创建一个TextComposition对象来
        /// 表示一个文本流的实现，然后添加到输出文本框中，
        /// 将Text和ControlText属性设置为按钮的Content的
        /// 值，通过模拟键盘输入来实现将字符串添加到目标
        /// 中。
        /// </summary>
        /// <param name="sender">触发事件的对象。</param>
        /// <param name="e">事件参数。</param>
        private void SelectCharactorButtonOnClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // A button whose Content is not a string is ignored.
            string charactor = (sender as Button).Content as string;
            if (charactor != null)
            {
                // StartComposition raises text input at _Output as if typed, so the string goes in
                // at the caret through the box's normal input handling.
                System.Windows.Input.TextComposition text = new System.Windows.Input.TextComposition(System.Windows.Input.InputManager.Current, this._Output,
                    charactor);
                System.Windows.Input.TextCompositionManager.StartComposition(text);
                // Clearing after insertion starts the next character on an empty canvas with no
                // stale candidates.
                Clear();
            }
        }

        /// <summary>
        /// 清除InkCanvas内的墨划集合和识别结果集的方法。
        /// </summary>
        private void Clear()
        {
            // Clearing strokes in code does not raise StrokeCollected, so no recognition runs on
            // the empty canvas.
            this.WritingCanvas.Strokes.Clear();
            this._core.ClearAlternates();
        }
    }
}
