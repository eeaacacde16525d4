using System;
using System.Windows;

namespace Da
{
    public static partial class Program
    {
        [STAThread]
        public static int Main(string[] argv)
        {
            Application application = new Application();
            return application.Run(new Window());
        }
    }
}
