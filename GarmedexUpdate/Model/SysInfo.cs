/*
 * Declares an empty model class with no members or behavior.
 */
namespace GarmedexUpdate.Model {
  public class SysInfo {

  }
}
