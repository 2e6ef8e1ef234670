using UsbDisTaxId.Content;

namespace UsbDisTaxId.Utils
{
    /// <summary>
    /// The one install prompt: WShowPrompt and Zst.ws are the same window. The flag is set while
    /// it is open.
    /// </summary>
    public static class Flag
    {
        public static bool wShowPromptFlag;

        public static W_ShowPrompt WShowPrompt
        {
            get { return Zst.ws; }
            set { Zst.ws = value; }
        }
    }

    public static class Zst
    {
        public static W_ShowPrompt ws;

        /// <summary>Counts the install attempts, for the console.</summary>
        public static int installCount;
    }
}
