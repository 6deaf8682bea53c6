using System.Windows;

namespace jReminder
{
    public partial class App : Application
    {
    }
}
