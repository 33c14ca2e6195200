/*
 * A button type with a near-black background and white text, and a plain progress bar type.
 */
using System.Drawing;
using System.Windows.Forms;
namespace CueInstaller {
 sealed class AccentButton:Button{ internal AccentButton(){ BackColor=Color.FromArgb(22,22,22);ForeColor=Color.White; } }
 sealed class InstallerProgress:ProgressBar{}
}
