using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SBSettingApp.Tests
{
    /// <summary>通信設定, driven as MainWindow shows it.</summary>
    public class SerialSettingTests
    {
        /// <summary>Shows the dialog over the ports given, chooses one and closes it with the
        /// button; gives back the port the dialog had preselected.</summary>
        private static object Show(string[] ports, string choose, string button)
        {
            object preselected = null;
            Dialog.Drive("通信設定", form =>
            {
                ComboBox box = Dialog.Controls(form).OfType<ComboBox>().Single();
                preselected = box.SelectedItem;
                box.SelectedItem = choose;
            }, button);
            SerialSetting cmb_set = new SerialSetting();
            cmb_set.COMlist = ports;
            cmb_set.ShowSerialSetting();
            return preselected;
        }

        [Fact]
        public void PortChosenWithOkIsSelectedSavedAndPreselectedNextTime()
        {
            // A new name each run, so that a file left by an earlier run cannot pass for the save.
            string chosen = "/dev/ttySB" + System.IO.Path.GetRandomFileName();
            string[] ports = { "/dev/ttyS0", chosen, "/dev/ttyUSB0" };
            SerialSetting.selectedCOM = "/dev/ttyS0";
            Show(ports, chosen, "OK");
            Assert.Equal(chosen, SerialSetting.selectedCOM);

            Setting.Serial = new Serial_Setting();
            Setting.load();
            Assert.Equal(chosen, Setting.Serial.selectedCOM);
            Assert.Equal(9600, Setting.Serial.baudrate);

            // Cancel changes nothing; the saved port is preselected while it is offered, else the
            // current one.
            SerialSetting.selectedCOM = "/dev/ttyS0";
            Assert.Equal(chosen, Show(ports, "/dev/ttyUSB0", "Cancel"));
            Assert.Equal("/dev/ttyS0", SerialSetting.selectedCOM);
            Assert.Equal("/dev/ttyS0", Show(new[] { "/dev/ttyS0", "/dev/ttyUSB0" }, "/dev/ttyUSB0", "Cancel"));
            Assert.Equal("/dev/ttyS0", SerialSetting.selectedCOM);
        }
    }
}
