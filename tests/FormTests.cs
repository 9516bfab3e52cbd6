using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NorreRen.Tests
{
    public class FormTests
    {
        /// <summary>Reads one of the form's own fields, as the form's code does.</summary>
        internal static T Get<T>(frmMainControl form, string name)
        {
            return (T)typeof(frmMainControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void StartsWithModeZeroAndItsDesktopPath()
        {
            using (var form = new frmMainControl())
            {
                Assert.Equal(12, Get<ComboBox>(form, "modeComboBox").Items.Count);
                Assert.Equal(0, Get<ComboBox>(form, "modeComboBox").SelectedIndex);
                string path = Get<TextBox>(form, "outputPathBox").Text;
                Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Mbox Info - ", path);
                Assert.EndsWith(".csv", path);
                Assert.Equal("CSV", Get<string>(form, "outputMode"));
            }
        }
    }
}
