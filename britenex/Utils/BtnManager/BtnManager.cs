/*
 * Declares BtnManager, whose single public Open method has an empty body.
 */
using britenex.Model;
using britenex.Content.pub;
using britenex.Utils.BtnManager;


namespace britenex.Utils.BtnManager
{
    class BtnManager
    {
        public void Open()
        {
           
        }
    }
}
