/*
 * A TextBox that stays read-only and unfocusable until IsEditable turns true, then takes focus,
 * selects all its text and captures the mouse for in-place editing. Editing ends when IsEditable
 * goes back to false. Return, losing focus or a click outside the control keep the typed text.
 * Escape first clears m_confirm, so the change handler restores the text saved when editing began.
 * IsEditable binds two-way by default, so these internal changes also flow back to a bound source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace caltevia.Common.WPF.Controls.Dev
{
    public class EditableTextBlock : TextBox
    {
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            "IsEditable",
            typeof(bool),
            typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsEditablePropertyChanged));

        /// <summary>
        /// False only between an Escape press and the end of that edit, and reset to true each time
        /// editing starts.
        /// </summary>
        private bool m_confirm;
        private string m_initialText;

        static EditableTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditableTextBlock), new FrameworkPropertyMetadata(typeof(EditableTextBlock)));
        }

        public EditableTextBlock()
        {
            m_confirm = true;
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        private static void IsEditablePropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
            {
                (d as EditableTextBlock).IsEditablePropertyChanged((bool)e.NewValue);
            }
        }

        private void IsEditablePropertyChanged(bool isEditable)
        {
            if (isEditable)
            {
                Focusable = true;
                IsReadOnly = false;
                Focus();
                SelectAll();

                // Snapshot used to undo the edit if it is cancelled with Escape.
                m_initialText = Text;
                m_confirm = true;

                // Capturing the subtree lets the outside-click handler fire when the user clicks
                // anywhere else, which ends the edit.
                Mouse.Capture(this, CaptureMode.SubTree);
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
            }
            else
            {
                if (!m_confirm)
                {
                    Text = m_initialText;
                }

                IsEnabled = false;
                IsEnabled = true;
                Focusable = false;
                IsReadOnly = true;

                // Undoes the subscription and capture made in the editable branch, so later
                // outside clicks no longer end an edit.
                Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
                ReleaseMouseCapture();
            }
        }

        private void OnMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {
            ((EditableTextBlock)sender).IsEditable = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            switch (e.Key)
            {
                case Key.Return:
                    IsEditable = false;
                    break;
                case Key.Escape:
                    m_confirm = false;
                    IsEditable = false;
                    break;
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (IsEditable)
            {
                IsEditable = false;
            }
        }
    }
}
