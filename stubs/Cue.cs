// Stand-in for the Cue desktop app: a small window titled Cue that shows the folder it runs from.
using System;
using System.Drawing;
using System.Windows.Forms;
static class Cue{
 [STAThread] static void Main(){ Form window=new Form{Text="Cue",ClientSize=new Size(480,120)};window.Controls.Add(new Label{Text=AppDomain.CurrentDomain.BaseDirectory,Dock=DockStyle.Fill,TextAlign=ContentAlignment.MiddleCenter});Application.Run(window); }
}
