/*
 * Defines two attached brush properties that control templates can bind to for border colour on
 * focus and on mouse-over. Because the Get/Set pairs follow the WPF naming convention, XAML can
 * set them as ControlAttachProperty.FocusBorderBrush and
 * ControlAttachProperty.MouseOverBorderBrush on any element.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Utils
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class ControlAttachProperty
    {
        /// <summary>
        /// The default is null, so a template reading this property gets no brush unless a style or
        /// element sets one.
        /// </summary>
        public static readonly DependencyProperty FocusBorderBrushProperty = DependencyProperty.RegisterAttached("FocusBorderBrush", typeof(Brush), typeof(ControlAttachProperty), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Inherits lets a value set on a container flow down to descendants that don't set their
        /// own, and AffectsRender makes a change trigger a redraw. The default is Transparent, so
        /// an unset border stays invisible.
        /// </summary>
        public static readonly DependencyProperty MouseOverBorderBrushProperty = DependencyProperty.RegisterAttached("MouseOverBorderBrush", typeof(Brush), typeof(ControlAttachProperty), new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        public static Brush GetFocusBorderBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(FocusBorderBrushProperty);
        }

        /// <summary>
        /// These attributes only limit which control types the designer offers the property for. At
        /// runtime it can still be set on any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TextBox)), AttachedPropertyBrowsableForType(typeof(CheckBox)), AttachedPropertyBrowsableForType(typeof(RadioButton)), AttachedPropertyBrowsableForType(typeof(DatePicker)), AttachedPropertyBrowsableForType(typeof(ComboBox)), AttachedPropertyBrowsableForType(typeof(RichTextBox))]
        public static Brush GetMouseOverBorderBrush(DependencyObject obj)
        {
            return (Brush) obj.GetValue(MouseOverBorderBrushProperty);
        }

        public static void SetFocusBorderBrush(DependencyObject element, Brush value)
        {
            element.SetValue(FocusBorderBrushProperty, value);
        }

        public static void SetMouseOverBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseOverBorderBrushProperty, value);
        }
    }
}
