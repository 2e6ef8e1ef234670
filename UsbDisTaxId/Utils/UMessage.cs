/*
 * Carries a message text and a code, both as settable strings.
 */
namespace UsbDisTaxId.Utils
{
    class UMessage
    {
        public string msg { get; set; }

        public string code { get; set; }
    }
}
