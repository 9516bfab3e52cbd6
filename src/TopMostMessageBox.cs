using System.Windows.Forms;
using System.Drawing;

namespace NorreRen
{
    /// <summary>
    /// Shows message boxes owned by an off-screen topmost form so they appear above other
    /// applications' windows.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string message)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK);
        }


        /// <summary>
        /// A new host form is made for each call and disposed once the box closes. The call blocks
        /// until the user answers.
        /// </summary>
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            // Create a host form that is a TopMost window which will be the
            // parent of the MessageBox.
            Form topmostFrom = new Form()
            {   Size = new Size(1, 1),
                StartPosition = FormStartPosition.Manual
            };
            // Place the host form outside the visible area so it stays
            // out of the way
            Rectangle rect = SystemInformation.VirtualScreen;
            topmostFrom.Location = new Point(rect.Bottom + 10, rect.Right + 10);
            // Show the form to ensure it has a handle assigned
            topmostFrom.Show();
            // Give the host form focus and bring it to the front
            topmostFrom.Focus();
            topmostFrom.BringToFront();
            // Set the form always on top
            topmostFrom.TopMost = true;
            // Show the message box with the topmost host form as owner
            DialogResult result = MessageBox.Show(topmostFrom, message, title, buttons);
            // Clean up
            topmostFrom.Dispose();
            return result;

        }
    }
}
