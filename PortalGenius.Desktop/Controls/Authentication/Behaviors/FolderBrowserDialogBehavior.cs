/*
 * Attached to a Button, this behavior opens a folder picker on each click and writes the chosen
 * folder path into the FilePath dependency property, where a binding can pick it up.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using Ookii.Dialogs.Wpf;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Behaviors;

public class FolderBrowserDialogBehavior : Behavior<Button>
{
    public static readonly DependencyProperty PathProperty = DependencyProperty.Register(
        "FilePath",
        typeof(string),
        typeof(FolderBrowserDialogBehavior));

    public string FilePath
    {
        get => (string)GetValue(PathProperty);
        set => SetValue(PathProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.Click += OnClick;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.Click -= OnClick;
    }

    private void OnClick(object sender, RoutedEventArgs e)
    {
        var dialog = new VistaFolderBrowserDialog
        {
            Description = "Please select a folder with dummy data",
            UseDescriptionForTitle = true
        };

        var result = dialog.ShowDialog();

        // ShowDialog returns a nullable bool and only an explicit true keeps the selection; a
        // cancelled or closed dialog sets FilePath to null, which clears any earlier path.
        if (result.HasValue && result.Value)
            FilePath = dialog.SelectedPath;
        else
            FilePath = null;
    }
}
