/*
 * Declares an empty PmQueuecs class in britenex.Utils with no members.
 */
using britenex.Utils;
using britenex.pojo.Pm;
using britenex.Model;
using britenex.Utils.DataBase;

namespace britenex.Utils
{
    class PmQueuecs
    {
    }
}
