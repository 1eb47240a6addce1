using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SBSettingApp.Tests
{
    /// <summary>
    /// The station jobs through Command as MainWindow uses it (PortOpen, the call, PortClose),
    /// against a fresh station stand-in on a pseudo-terminal for each test. The process needs
    /// stubs/ptyshim loaded with LD_PRELOAD (see README.md).
    /// </summary>
    public class CommandTests : IDisposable
    {
        private static readonly string[] Factory = { null, "10", "100", "24", "0", "0",
                                                     "800", "800", "800", "800", "400", "400", "400", "400",
                                                     "200", "200", "200", "200", "30", "30", "30", "3000",
                                                     "0", "20", "1000", "5", "300", "1",
                                                     "0,0,0,0,0,0,1,1,1,1,1,1,2,2,2,2,2,2,3,3,3,3,3,3" };
        private const string Mix = "3,3,3,3,3,3,2,2,2,2,2,2,1,1,1,1,1,1,0,0,0,0,0,0";

        private readonly Process station;
        private readonly Command cmd = new Command();
        private string[] param = new string[CONST.SB_PARAMETER_NUM];

        public CommandTests()
        {
            string link = Path.Combine(Path.GetTempPath(), "ttySB-test");
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "station.exe");
            System.IO.File.Delete(link);
            station = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + " EXEC:\"mono " + exe + "\"")
            {
                UseShellExecute = false
            });
            for (int i = 0; i < 100 && !System.IO.File.Exists(link); i++)
            {
                Thread.Sleep(50);
            }
            SerialSetting.selectedCOM = link;
        }

        public void Dispose()
        {
            station.Kill();
            station.WaitForExit();
        }

        private int Read()
        {
            cmd.PortOpen();
            int result = cmd.ParaDump(ref param);
            cmd.PortClose();
            return result;
        }

        private static string Sent(Func<int> call, out int result)
        {
            TextWriter console = Console.Out;
            StringWriter sent = new StringWriter();
            Console.SetOut(sent);
            try
            {
                result = call();
            }
            finally
            {
                Console.SetOut(console);
            }
            return sent.ToString();
        }

        [Fact]
        public void ReadGivesAll28Values()
        {
            Assert.Equal(ERR.NOERROR, Read());
            Assert.Equal(Factory.Skip(1), param.Skip(1));
        }

        [Fact]
        public void SetSendsNo1InTenthsThenSavesAndReadsBack()
        {
            int result;
            cmd.PortOpen();
            string sent = Sent(() => cmd.ParaSet(1, "7.5") + cmd.ParaSet(28, Mix) + cmd.ParaSave(), out result);
            cmd.PortClose();
            Assert.Equal(ERR.NOERROR, result);
            Assert.Contains("WriteLine = para,chag,01,75", sent);
            Assert.Contains("WriteLine = para,chag,28," + Mix, sent);
            Assert.EndsWith("para,save", sent.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                                           .Last(l => l.StartsWith("WriteLine = ")));

            Assert.Equal(ERR.NOERROR, Read());
            Assert.Equal("7.5", param[1]);
            Assert.Equal(Mix, param[28]);
        }

        [Fact]
        public void InitBringsTheFactoryValuesBack()
        {
            cmd.PortOpen();
            Assert.Equal(ERR.NOERROR, cmd.ParaSet(18, "60"));
            Assert.Equal(ERR.NOERROR, cmd.ParaInit());
            cmd.PortClose();

            Assert.Equal(ERR.NOERROR, Read());
            Assert.Equal(Factory.Skip(1), param.Skip(1));
        }

        [Fact]
        public void SystemTimeIsAccepted()
        {
            cmd.PortOpen();
            Assert.Equal(ERR.NOERROR, cmd.SystimeSet());
            cmd.PortClose();
        }

        [Fact]
        public void RefusedNumberIsSentAgainAndFails()
        {
            int result;
            cmd.PortOpen();
            string sent = Sent(() => cmd.ParaSet(29, "1"), out result);
            cmd.PortClose();
            Assert.Equal(ERR.CMDSTATUS, result);
            Assert.Equal(4, Regex.Matches(sent, "WriteLine = para,chag,29,1").Count);
        }

        [Fact]
        public void InitializedPortStillSpeaksInCrlfLines()
        {
            Serial serial = new Serial();
            serial.Initialize();
            Assert.True(serial.Open());
            Assert.True(serial.Writeln("para,save"));
            Assert.Equal("OK", serial.Readln());
            serial.Close();
        }

        [Fact]
        public void PortNeverOpenedGivesNoOpen()
        {
            Assert.Equal(ERR.NOOPEN, new Command().ParaDump(ref param));
        }
    }
}
