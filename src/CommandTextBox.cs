/*
 * A TextBox that runs a bound ICommand when Return is pressed, passing the current Text as the
 * command parameter. No code in the class reads Watermark, ButtonContent or ButtonStyle; they only
 * store values for a style or template to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace caltevia.Common.WPF.Controls.Dev
{
    public class CommandTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark",
            typeof(object),
            typeof(CommandTextBox),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command",
            typeof(ICommand),
            typeof(CommandTextBox),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register(
            "ButtonContent",
            typeof(object),
            typeof(CommandTextBox),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.Register(
            "ButtonStyle",
            typeof(Style),
            typeof(CommandTextBox),
            new PropertyMetadata());

        static CommandTextBox()
        {
            // Makes WPF look up the default style keyed by this type instead of the plain TextBox
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandTextBox), new FrameworkPropertyMetadata(typeof(CommandTextBox)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Return triggers the command, and only when a command is set and CanExecute
            // accepts the current text. Otherwise the key is left unhandled.
            if (e.Key == Key.Return && Command != null && Command.CanExecute(Text))
            {
                Command.Execute(Text);
                e.Handled = true;
            }

            // Runs in both cases, so the TextBox's own key handling still sees Return after the
            // command has executed.
            base.OnKeyDown(e);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public object ButtonContent
        {
            get => GetValue(ButtonContentProperty);
            set => SetValue(ButtonContentProperty, value);
        }

        public Style ButtonStyle
        {
            get => (Style)GetValue(ButtonStyleProperty);
            set => SetValue(ButtonStyleProperty, value);
        }
    }
}
