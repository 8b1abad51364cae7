using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Cartoonizer.ToolsLib
{
    /// <summary>Shows the product name and version of the running program.</summary>
    public class AboutWindow : Window
    {
        public AboutWindow()
        {
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var product = (AssemblyProductAttribute)program.GetCustomAttribute(typeof(AssemblyProductAttribute));
            string name = product != null && !string.IsNullOrEmpty(product.Product) ? product.Product : program.GetName().Name;

            Title = "About " + name;
            Width = 320;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;

            var ok = new Button { Content = "OK", Width = 75, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) => Close();
            var content = new StackPanel { Margin = new Thickness(12) };
            content.Children.Add(new TextBlock { Text = name, FontSize = 18, FontWeight = FontWeights.Bold });
            content.Children.Add(new TextBlock { Text = "Version " + program.GetName().Version, Margin = new Thickness(0, 4, 0, 12) });
            content.Children.Add(ok);
            Content = content;
        }
    }
}
