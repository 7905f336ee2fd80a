using System.Windows;

namespace MelleZo
{
    public partial class App : Application
    {
    }
}
