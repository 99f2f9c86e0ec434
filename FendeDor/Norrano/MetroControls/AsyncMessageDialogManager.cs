using System;
using System.Windows;
using MahApps.Metro.Controls;

namespace Norrano.MetroControls
{
    /// <summary>
    /// Shows a message box owned by a window, queued on its dispatcher so the caller does not wait.
    /// </summary>
    public class AsyncMessageDialogManager
    {
        private readonly MetroWindow m_ownerWindow;

        public AsyncMessageDialogManager(MetroWindow ownerWindow)
        {
            this.m_ownerWindow = ownerWindow;
        }

        public void Show(string title, string message)
        {
            this.m_ownerWindow.Dispatcher.BeginInvoke(
                (Action)delegate ()
                {
                    MessageBox.Show(this.m_ownerWindow, message, title);
                });
        }
    }
}
