/*
 * Holds one update description: FindUpdateInfo fills most fields, and GetRequestUpdate later sets
 * reqid and url.
 */
namespace GarmedexUpdate.Pojo {
  class UpdateInfo {
    public string id { get; set; }
    public string version { get; set; }
    public string md5value { get; set; }
    public string url { get; set; }
    public string[] ef { get; set; }
    public string[] nef { get; set; }
    public string reqid { get; set; }
    public string mainExe { get; set; }
  }
}
