// Stand-in for the WPF.DazzleUI2 control library (not served): its DazzleButton is a plain Button.
using System.Windows.Controls;

namespace WPF.DazzleUI2.Controls
{
    public class DazzleButton : Button
    {
    }
}
