/*
 * Runs MainForm's message loop; the program ends when that form closes.
 */
using System.Windows.Forms;

namespace SpeedOMeter
{
    static class Program
    {
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
