/*
 * Pairs a code string with a msg string, both freely settable.
 */
using System;

namespace Operation.pojo
{
    class UMessage
    {
        public String code { get; set; }
        public String msg { get; set; }
    }
}
