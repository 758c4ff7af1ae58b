using System;

namespace QualeRo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            var args = Environment.GetCommandLineArgs();
            var app = new QualeRoApplication();
            app.Run(args);
        }
    }
}
