// Stand-in for the maker's JSBaseLibrary (not served): only the IDo interface that Md5Sign.Sign implements.
using System.Collections.Generic;

namespace JSBaseLibrary
{
    public interface IDo
    {
        string DoService(Dictionary<string, object> d);
        void Do();
    }
}
