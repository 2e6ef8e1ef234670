using System.Collections.Generic;
using britenex.pojo.Dll;
using britenex.Utils.Dll;
namespace britenex.Utils
{
    class TestU
    {
        public void test()
        {
          
            // Builds a plugin description and runs it through DllUtil.ExeDll_Loal with an empty
            // second argument.
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT10000xxx1";
            _dll.Filename = "ShoppingMall";
            // Per its own comment, this type name is required.
            _dll.NameSpace = "ShoppingMall.Zst";//必须
            _dll.Method = "DoService";//作废
            _dll.IsLoacl = true;
            _dll.extlist = new List<Ext>();
            // Extra assembly listed with its own id, name and version.
            _dll.extlist.Add(new Ext("XT10000xxx2", "SQLiteHelper", "1.0.0.0"));
         
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("webservice");

            DllUtil.ExeDll_Loal(_dll,"");
        }
    }
}
