/*
 * Ssbm carries a list of versions together with one MD5 and one URL, plus an SsbmInfo that names a
 * directory, a file name and that file's own MD5.
 */
using System.Collections.Generic;

namespace britenex.pojo.FWSK
{
    class Ssbm
    {
        public List<string> Versions { get; set; }
        public string Md5 { get; set; }
        public string Url { get; set; }
        public SsbmInfo SsbmInfo { get; set; }
    }

    class SsbmInfo
    {
        public string Dir { get; set; }
        public string Filename { get; set; }
        public string Md5 { get; set; }
    }
}
