using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using ThreeTicketInOne.pojo;
using UsbDisTaxId.Utils;
using Xunit;

namespace Tests
{
    [Collection("StandIn")]
    public class UsbDisTaxIdTests
    {
        const string FwkpKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe";

        readonly StandIn standIn;

        public UsbDisTaxIdTests(StandIn standIn)
        {
            this.standIn = standIn;
            WsFunc.WebService = (sid, body) => "<SCJS sid=\"" + sid + "\"><head/><body>" + body + "</body></SCJS>";
            WsFunc.IsDebug = false;
        }

        /// <summary>The UsbAction calls DoCheck reports, waiting for the service's answer.</summary>
        List<string> Check(string diskTaxInfo)
        {
            var calls = new List<string>();
            WsFunc.UsbAction = (state, tax, fjh) =>
            {
                lock (calls)
                {
                    calls.Add(state + ":" + tax + ":" + fjh);
                    Monitor.PulseAll(calls);
                }
            };
            new UsbWatcher().DoCheck(diskTaxInfo, "in");
            lock (calls)
            {
                while (calls.Count < 2 && Monitor.Wait(calls, 10000)) { }
                return new List<string>(calls);
            }
        }

        [Fact]
        public void DoCheckReportsTheDiskAndTheServicesAnswer()
        {
            standIn.Server.ThreeTicketCustomers["91510100UD0001"] = new[] { "700", "" };

            Assert.Equal(new[] { "1:91510100UD0001:2", "2:91510100UD0001:2" }, Check("91510100UD0001.2"));
            Assert.Equal(new[] { "1:91510100UD0009:2", "1:91510100UD0009:2" }, Check("91510100UD0009.2"));
        }

        [Fact]
        public void RegistryReadsFindTheInstallsOfTheFwkpKey()
        {
            Registry.LocalMachine.DeleteSubKeyTree(FwkpKey, false);
            Assert.False(CompareRegUtil.IsExistFWKP());

            Registry.LocalMachine.CreateSubKey(FwkpKey + "\\91510100RG0001.3").Close();

            Assert.True(CompareRegUtil.IsExistFWKP());
            Assert.True(CompareRegUtil.IsExistTaxId("91510100RG0001"));
            Assert.False(CompareRegUtil.IsExistTaxId("91510100RG000"));
            Assert.True(new UsbWatcher().CheckTaxCode("91510100RG0001", "3"));
            Assert.False(new UsbWatcher().CheckTaxCode("91510100RG0001", "4"));
            Registry.LocalMachine.DeleteSubKeyTree(FwkpKey, false);
        }
    }
}
