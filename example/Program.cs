using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using caltevia.Common.Utility.Dev.Progress;

namespace caltevia.Common.WPF.Controls.Dev.Example
{
    /// <summary>
    /// One window with every control of the library: Return or Go in the command text box sets
    /// the controller busy, and the overlay's Cancel sets it not busy again.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var controller = new BusyController();
            var start = new RoutedCommand();

            var editable = new EditableTextBlock { Text = "Double click to edit" };
            editable.MouseDoubleClick += (sender, e) => editable.IsEditable = true;

            var grid = new OrientedUniformGrid { Columns = 2 };
            for (var i = 1; i <= 4; i++)
            {
                grid.Children.Add(new Button { Content = "Cell " + i });
            }

            var window = new Window
            {
                Title = "caltevia.Common.WPF.Controls.Dev",
                Width = 400,
                Height = 450,
                Content = new BusyOverlayContentControl
                {
                    BusyController = controller,
                    CanCancel = true,
                    Content = new StackPanel
                    {
                        Children =
                        {
                            new CommandTextBox { Watermark = "Type and press Return", ButtonContent = "Go", Command = start },
                            editable,
                            new CircularProgressSpinner { Value = 0.4, InfoText = "Loading", Stroke = Brushes.SteelBlue },
                            grid
                        }
                    }
                }
            };
            window.CommandBindings.Add(new CommandBinding(start, (sender, e) => controller.IsBusy = true));
            window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Stop, (sender, e) => controller.IsBusy = false));
            new Application().Run(window);
        }
    }
}
