using System.IO;
using Md5Sign;
using Xunit;

namespace Tests
{
    public class Md5SignTests
    {
        [Fact]
        public void GetMd5GivesUpperHexOfFileAndErrorForMissingPath()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Sign.GetMd5(path));
            File.Delete(path);
            Assert.Equal("ERROR", Sign.GetMd5(path));
        }
    }
}
