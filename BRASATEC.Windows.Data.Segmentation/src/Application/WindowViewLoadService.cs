/*
 * Maps each view-model type to a window type. ShowWindow creates that window with its
 * parameterless constructor, makes the view model its DataContext, sets the owner, and shows it
 * modal or modeless. Register must run for the view model's exact runtime type before ShowWindow,
 * because lookup uses GetType and searches no base types.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

namespace BRASATEC.Windows.Application
{
    /// <summary>
    /// Shows the window registered for a view model, with the view model as its data context.
    /// </summary>
    public static class WindowViewLoadService
    {
        private static readonly Dictionary<Type, Type> Views = new Dictionary<Type, Type>();

        public static void Register(Type view, Type viewModel, string name)
        {
            // Registering the same view-model type again replaces the earlier window type.
            Views[viewModel] = view;
        }

        public static bool? ShowWindow(object viewModel, bool modal, Window owner)
        {
            var window = CreateWindow(viewModel);
            window.Owner = owner;
            return Show(window, modal);
        }

        public static bool? ShowWindow(object viewModel, bool modal, IntPtr owner)
        {
            var window = CreateWindow(viewModel);
            // A native owner handle goes through WindowInteropHelper, since Window.Owner accepts
            // only a WPF window.
            new WindowInteropHelper(window).Owner = owner;
            return Show(window, modal);
        }

        private static Window CreateWindow(object viewModel)
        {
            if (!Views.TryGetValue(viewModel.GetType(), out var view))
                throw new InvalidOperationException($"No window is registered for {viewModel.GetType().Name}.");
            var window = (Window)Activator.CreateInstance(view);
            window.DataContext = viewModel;
            return window;
        }

        private static bool? Show(Window window, bool modal)
        {
            // ShowDialog blocks until the window closes and returns its DialogResult, while a
            // modeless window returns null at once.
            if (modal)
                return window.ShowDialog();
            window.Show();
            return null;
        }
    }
}
