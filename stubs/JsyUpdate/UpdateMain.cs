// Stand-in for the maker's updater JsyUpdate, which can't be had (UpdateUtil.check). It knows of no
// newer version: it answers with the version it was given. GarmedexUpdate (008) updates the program.
namespace JsyUpdate
{
    public class UpdateMain
    {
        public string DoUpdate(string version, string url)
        {
            return version;
        }
    }
}
