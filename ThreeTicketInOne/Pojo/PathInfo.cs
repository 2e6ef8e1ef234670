using System.IO;

namespace ThreeTicketInOne.Pojo
{
    class PathInfo
    {
        /// <summary>
        /// Fixed from the working directory when this type is first used.
        /// </summary>
        public static string DownPath = Directory.GetCurrentDirectory() + "\\down";
    }
}
