/*
 * Entry point: runs the main window on a single-threaded apartment thread with visual styles
 * enabled.
 */
using System;
using System.Windows.Forms;

namespace BelraFen
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new DocumentForm());
        }
    }
}
