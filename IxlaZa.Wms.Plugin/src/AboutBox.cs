/*
 * Builds an about dialog in code, with no designer file. It shows the console's product name, icon
 * and description, and the running assembly's version put through a localized format string. A
 * single OK button answers both Enter and Escape.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IxlaZa.Wms.Teacher;
using Console = IxlaZa.Wms.Teacher.Console;

namespace IxlaZa.Wms.Plugin
{
    /// <summary>
    /// The about box of the classroom tab: product name, version, description and icon, and OK.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Text = Console.ProductName;
            Icon = Console.Icon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 150);

            // Icon here is the form's own icon, set from the console a few lines above, so that
            // assignment has to come before this one.
            var picture = new PictureBox { Image = Icon.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
            var product = new Label { Text = Console.ProductName, Location = new Point(56, 12), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            // The AboutVersion string is used as a format string with the version as its only
            // argument. GetExecutingAssembly gives the assembly this code is in.
            var version = new Label
            {
                Text = String.Format(Console.Singleton.GetString(StringTableKey.AboutVersion), Assembly.GetExecutingAssembly().GetName().Version),
                Location = new Point(56, 36),
                AutoSize = true,
            };
            var description = new Label { Text = Console.ProductDescription, Location = new Point(56, 60), Size = new Size(292, 40) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 115) };
            Controls.AddRange(new Control[] { picture, product, version, description, ok });
            // Enter and Escape both press the same button, and its DialogResult of OK is what the
            // form returns when it is shown as a dialog.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
