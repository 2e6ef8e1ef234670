/*
 * Plain record pairing a name and a key with a URL, an MD5 value and a Bz field.
 */
namespace britenex.pojo
{
    class FInfo
    {
        public string Name { get; set; }
        public string Key { get; set; }
        public string Url { get; set; }
        public string Md5 { get; set; }
        public string Bz { get; set; }
    }
}
