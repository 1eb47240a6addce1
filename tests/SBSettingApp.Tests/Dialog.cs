using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The dialogs share Application.OpenForms and the tests share SerialSetting's statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SBSettingApp.Tests
{
    /// <summary>
    /// Drives a modal WinForms dialog: a timer, ticking inside the dialog's message loop, finds
    /// the form by its title, lets the test fill it and clicks one of its buttons.
    /// </summary>
    static class Dialog
    {
        public static void Drive(string title, Action<Form> fill, string button)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // A copy, since the collection changes when the dialog closes.
                Form form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Text == title);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                fill(form);
                Controls(form).OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        /// <summary>The file name box of a file dialog: a plain, editable ComboBox.</summary>
        public static ComboBox FileNameBox(Form form)
        {
            return Controls(form).OfType<ComboBox>()
                .First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
        }
    }
}
