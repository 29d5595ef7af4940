/*
 * Declares attached dependency properties that let styles and templates give controls extra
 * appearance settings: brushes for mouse-over, pressed and disabled states, a corner radius, a
 * focus border, a watermark, a label and extra templates. Each value is stored on the element it
 * is set on through SetValue and read back with GetValue, so the class holds only the static
 * identifiers and the accessor pairs XAML can use as ControlAttachProperty.Name. Every brush
 * property except FocusBorderBrush defaults to Transparent, is inheritable and triggers a
 * re-render when changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Utils
{
    /// <summary>
    /// Owner type of all registrations below; registering the same name twice for one owner type
    /// throws, so each name here must stay unique.
    /// </summary>
    public class ControlAttachProperty
    {
        /// <summary>
        /// 鼠标经过时的背景色
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.RegisterAttached(
            "MouseOverBackground",
            typeof(Brush),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Example: with Inherits, setting MouseOverBackground on a panel makes every button inside
        /// read that brush through GetMouseOverBackground unless the button sets its own; if
        /// nothing in the tree sets it, Transparent is returned.
        /// </summary>
        public static void SetMouseOverBackground(DependencyObject obj, Brush value)
        {
            // SetValue checks the value against the registered Brush type and throws for a value
            // of any other type.
            obj.SetValue(MouseOverBackgroundProperty, value);
        }
        /// <summary>
        /// AttachedPropertyBrowsableForType only limits where designers list the property; GetValue
        /// still works on any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetMouseOverBackground(DependencyObject obj)
        {
            // The cast holds because the registered type restricts stored values to Brush or null.
            return (Brush)obj.GetValue(MouseOverBackgroundProperty);
        }


        /// <summary>
        /// 鼠标经过是的前景色
        /// </summary>
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.RegisterAttached(
            "MouseOverForeground",
            typeof(Brush),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Same pattern as the mouse-over background: inherited by descendants, Transparent when
        /// unset, and AffectsRender re-renders the element when the value changes.
        /// </summary>
        public static void SetMouseOverForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseOverForegroundProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetMouseOverForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseOverForegroundProperty);
        }




        /// <summary>
        /// 鼠标点下时颜色
        /// </summary>
        public static readonly DependencyProperty MouseDownBackgroundProperty = DependencyProperty.RegisterAttached(
           "MouseDownBackground",
           typeof(Brush),
           typeof(ControlAttachProperty),
           new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Pressed-state background; it is stored and inherited the same way as the mouse-over
        /// brushes.
        /// </summary>
        public static void SetMouseDownBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseDownBackgroundProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetPMouseDownBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseDownBackgroundProperty);
        }

        /// <summary>
        /// 鼠标点下时前景色
        /// </summary>
        public static readonly DependencyProperty MouseDownForegroundProperty = DependencyProperty.RegisterAttached(
           "MouseDownForeground",
           typeof(Brush),
           typeof(ControlAttachProperty),
           new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Pressed-state foreground, with the same Transparent default and inheritance.
        /// </summary>
        public static void SetMouseDownForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseDownForegroundProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetMouseDownForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseDownForegroundProperty);
        }



        /// <summary>
        /// disabledbackgound
        /// </summary>
        public static readonly DependencyProperty DisableBackgroundProperty = DependencyProperty.RegisterAttached(
            "DisableBackground",
            typeof(Brush),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The three Disable* brushes share the pattern: Transparent default, inherited from
        /// ancestors, re-render on change.
        /// </summary>
        public static void SetDisableBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisableBackgroundProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetDisableBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisableBackgroundProperty);
        }

        /// <summary>
        /// disabled foreground
        /// </summary>
        public static readonly DependencyProperty DisableForegroundProperty = DependencyProperty.RegisterAttached(
            "DisableForeground",
            typeof(Brush),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisableForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisableForegroundProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetDisableForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisableForegroundProperty);
        }

        /// <summary>
        /// disabled bordercolor
        /// </summary>
        public static readonly DependencyProperty DisableBorderColorProperty = DependencyProperty.RegisterAttached(
            "DisableBorderColor",
            typeof(Brush),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Disabled border brush; it is a Brush although the name says colour.
        /// </summary>
        public static void SetDisableBorderColor(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisableBorderColorProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static Brush GetDisableBorderColor(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisableBorderColorProperty);
        }

        /// <summary>
        /// 按钮圆角属性 button cornerradius property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
            "CornerRadius",
            typeof(string),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata("6", FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// CornerRadius is registered as a string, so GetCornerRadius returns text: "6" when
        /// neither the element nor an ancestor sets it.
        /// </summary>
        public static void SetCornerRadius(DependencyObject obj, string value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static string GetCornerRadius(DependencyObject obj)
        {
            return (string)obj.GetValue(CornerRadiusProperty);
        }

        /// <summary>
        /// Registered with empty metadata: no default, so GetFocusBorderBrush returns null when
        /// unset, and the value is neither inherited nor tied to rendering.
        /// </summary>
        public static readonly DependencyProperty FocusBorderBrushProperty = DependencyProperty.RegisterAttached(
          "FocusBorderBrush",
          typeof(Brush),
          typeof(ControlAttachProperty),
          new FrameworkPropertyMetadata());

        public static void SetFocusBorderBrush(DependencyObject element, Brush value)
        {
            element.SetValue(FocusBorderBrushProperty, value);
        }

        public static Brush GetFocusBorderBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusBorderBrushProperty);
        }

        /// <summary>
        /// 鼠标经过时的边框颜色
        /// </summary>
        public static readonly DependencyProperty MouseOverBorderBrushProperty = DependencyProperty.RegisterAttached(
            "MouseOverBorderBrush",
            typeof(Brush),
            typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Unlike the other brushes, MouseOverBorderBrush is listed for text boxes, check boxes,
        /// radio buttons, date pickers, combo boxes and rich text boxes rather than buttons.
        /// </summary>
        public static void SetMouseOverBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseOverBorderBrushProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        [AttachedPropertyBrowsableForType(typeof(CheckBox))]
        [AttachedPropertyBrowsableForType(typeof(RadioButton))]
        [AttachedPropertyBrowsableForType(typeof(DatePicker))]
        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        [AttachedPropertyBrowsableForType(typeof(RichTextBox))]
        public static Brush GetMouseOverBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseOverBorderBrushProperty);
        }

        /// <summary>
        /// A ControlTemplate stored per element, null by default and not inherited; the null
        /// callback means no code runs when it changes.
        /// </summary>
        public static readonly DependencyProperty AttachContentProperty =
            DependencyProperty.RegisterAttached("AttachContent", typeof(ControlTemplate),
            typeof(ControlAttachProperty), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The cast needs the stored value to be a ControlTemplate or null, which the registered
        /// type enforces on SetValue.
        /// </summary>
        public static ControlTemplate GetAttachContent(DependencyObject d)
        {
            return (ControlTemplate)(d.GetValue(AttachContentProperty));
        }
        public static void SetAttachContent(DependencyObject obj, ControlTemplate value)
        {
            obj.SetValue(AttachContentProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string, so GetWatermark returns "" rather than null for an element
        /// where it was never set.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached("Watermark", typeof(string),
            typeof(ControlAttachProperty), new FrameworkPropertyMetadata(""));

        public static string GetWatermark(DependencyObject d)
        {
            return (string)(d.GetValue(WatermarkProperty));
        }
        public static void SetWatermark(DependencyObject obj, string value)
        {
            obj.SetValue(WatermarkProperty, value);
        }

        /// <summary>
        /// Label and LabelTemplate default to null and are not inherited; their getters are listed
        /// for TextBox.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.RegisterAttached("Label", typeof(string),
            typeof(ControlAttachProperty), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static string GetLabel(DependencyObject d)
        {
            return (string)(d.GetValue(LabelProperty));
        }
        public static void SetLabel(DependencyObject obj, string value)
        {
            obj.SetValue(LabelProperty, value);
        }

        /// <summary>
        /// A second template per element, stored the same way as AttachContent.
        /// </summary>
        public static readonly DependencyProperty LabelTemplateProperty =
            DependencyProperty.RegisterAttached("LabelTemplate", typeof(ControlTemplate),
            typeof(ControlAttachProperty), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static ControlTemplate GetLabelTemplate(DependencyObject d)
        {
            return (ControlTemplate)(d.GetValue(LabelTemplateProperty));
        }
        public static void SetLabelTemplate(DependencyObject obj, ControlTemplate value)
        {
            obj.SetValue(LabelTemplateProperty, value);
        }
    }
}
