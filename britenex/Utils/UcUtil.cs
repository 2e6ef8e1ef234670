using System.Windows;

namespace britenex.Utils
{
    /// <summary>
    /// Empty class with no members.
    /// </summary>
    class UcUtil
    {
    }
}
