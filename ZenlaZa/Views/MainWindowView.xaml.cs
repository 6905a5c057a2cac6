/*
 * Main window that publishes itself and a shared page list with current index through static
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenlaZa.Commands;
using ZenlaZa.Globals;
using ZenlaZa.Pages;

namespace ZenlaZa.Views
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : Window
    {
        /// <summary>
        /// curPage indexes this list, so it is valid only once pages are added.
        /// </summary>
        public static List<System.Windows.Controls.Page> PageOrder = new List<System.Windows.Controls.Page>();
        public static int curPage = 0;
        public static MainWindowView AppWindow;

        public MainWindowView()
        {
            InitializeComponent();
            // The last window constructed wins.
            AppWindow = this;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
        }
    }
}
