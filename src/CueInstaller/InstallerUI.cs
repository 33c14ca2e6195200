/*
 * Runs a borderless installer window. A custom-painted illustration sits above a heading, primary
 * and secondary buttons, a settings panel and a progress bar. The window moves between welcome,
 * custom-settings, in-progress, failed and completed views by repositioning and relabelling those
 * same controls. The primary button checks the chosen folder, then runs the supplied operation on
 * a background thread, which reports back through Status and ConfirmCloseRunningApplication, both
 * routed onto the UI thread. The busy, installed, custom and downloading flags are shared by the
 * click handlers, the closing handler and these callbacks, and decide what each click means.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
namespace CueInstaller {
 /// <summary>
 /// Paints a fixed illustration drawn in an 800-unit-wide space and scaled to the control width.
 /// Compact shrinks and shifts the card group to fit the shorter custom-settings layout.
 /// </summary>
 sealed class InstallerArtwork:Control{ bool compact;
  /// <summary>
  /// Repaints only when the value actually changes.
  /// </summary>
  internal bool Compact{ get{ return compact; } set{ if(compact==value) return; compact=value; Invalidate(); } }
  /// <summary>
  /// ResizeRedraw matters here because every shape scales with the width, so any size change must
  /// repaint the whole surface. Double buffering with all painting in WM_PAINT avoids flicker from
  /// a separate background erase.
  /// </summary>
  internal InstallerArtwork(){ TabStop=false; AccessibleName="Cue"; SetStyle(ControlStyles.UserPaint|ControlStyles.ResizeRedraw|ControlStyles.AllPaintingInWmPaint|ControlStyles.OptimizedDoubleBuffer,true); }
  protected override void OnPaint(PaintEventArgs e){ Graphics graphics=e.Graphics; graphics.SmoothingMode=SmoothingMode.AntiAlias; graphics.Clear(Color.White);
   // Both axes use Width/800 and height is ignored, so proportions hold. For example, a
   // 1000-pixel-wide control draws at 1.25x and anything past its height is clipped.
   graphics.ScaleTransform(Width/800f,Width/800f);
   Glow(graphics,new Rectangle(-170,-35,720,300),Color.FromArgb(232,232,232));
   Glow(graphics,new Rectangle(355,-35,620,300),Color.FromArgb(246,246,246));
   // This scale compounds with the one above, and the 150 offset is in pre-scale units. At width
   // 800 in compact mode, the surface's left edge at 168+150=318 lands near 229 pixels.
   float scale=Compact?.72f:1f; graphics.ScaleTransform(scale,scale); float left=Compact?150:0;
   // The shadow is the same rectangle shifted 8 units right and down. The surface drawn next
   // covers all of it except that offset edge.
   using(SolidBrush shadow=new SolidBrush(Color.FromArgb(25,0,0,0))) RoundedFill(graphics,shadow,new RectangleF(176+left,62,448,188),22);
   using(SolidBrush surface=new SolidBrush(Color.FromArgb(239,255,255,255))) RoundedFill(graphics,surface,new RectangleF(168+left,54,448,188),22);
   using(SolidBrush card=new SolidBrush(Color.FromArgb(246,246,246))) RoundedFill(graphics,card,new RectangleF(187+left,74,92,148),13);
   using(SolidBrush dot=new SolidBrush(Color.FromArgb(22,22,22))) graphics.FillEllipse(dot,204+left,92,20,20);
    // Four short bars spaced 22 units apart form the card's list. The three longer bars that
    // follow sit to its right.
    using(SolidBrush rule=new SolidBrush(Color.FromArgb(215,215,215))){ for(int i=0;i<4;i++) RoundedFill(graphics,rule,new RectangleF(204+left,132+i*22,56,7),3);
     RoundedFill(graphics,rule,new RectangleF(310+left,88,210,10),5); RoundedFill(graphics,rule,new RectangleF(310+left,111,266,8),4); RoundedFill(graphics,rule,new RectangleF(310+left,133,235,8),4); }
    using(SolidBrush toggle=new SolidBrush(Color.FromArgb(250,250,250))) RoundedFill(graphics,toggle,new RectangleF(306+left,166,270,48),15);
    using(SolidBrush selected=new SolidBrush(Color.FromArgb(58,58,58))) graphics.FillEllipse(selected,532+left,176,28,28);
   // The transform is reset so the fade uses real pixel coordinates and always covers the bottom
   // 80 pixels, whatever the scale.
   graphics.ResetTransform();
   // An angle of 90 runs the gradient top to bottom, from transparent white to opaque white,
   // blending the illustration into the window background.
   using(LinearGradientBrush fade=new LinearGradientBrush(new Rectangle(0,Height-80,Width,80),Color.FromArgb(0,255,255,255),Color.White,90)) graphics.FillRectangle(fade,0,Height-80,Width,80); }
  /// <summary>
  /// Fills the ellipse with a radial fade from the color at the centre to the same color fully
  /// transparent at the edge.
  /// </summary>
  static void Glow(Graphics graphics,Rectangle bounds,Color color){ using(GraphicsPath path=new GraphicsPath()){ path.AddEllipse(bounds); using(PathGradientBrush brush=new PathGradientBrush(path)){ brush.CenterColor=color; brush.SurroundColors=new[]{Color.FromArgb(0,color)}; graphics.FillPath(brush,path);} } }
  /// <summary>
  /// Adds four quarter arcs of diameter 2*radius, clockwise from the top-left corner. CloseFigure
  /// joins them with straight edges. A radius above half the shorter side makes the arcs overlap.
  /// </summary>
  static void RoundedFill(Graphics graphics,Brush brush,RectangleF bounds,float radius){ using(GraphicsPath path=new GraphicsPath()){ float r=radius*2; path.AddArc(bounds.X,bounds.Y,r,r,180,90); path.AddArc(bounds.Right-r,bounds.Y,r,r,270,90); path.AddArc(bounds.Right-r,bounds.Bottom-r,r,r,0,90); path.AddArc(bounds.X,bounds.Bottom-r,r,r,90,90); path.CloseFigure(); graphics.FillPath(brush,path); } }
 }

 sealed class InstallerWindow:Form{
  [DllImport("user32.dll")] static extern bool ReleaseCapture();
  [DllImport("user32.dll")] static extern IntPtr SendMessage(IntPtr window,int message,IntPtr wparam,IntPtr lparam);
  [StructLayout(LayoutKind.Sequential)] struct FrameMargins{ internal int Left,Right,Top,Bottom; }
  [DllImport("dwmapi.dll")] static extern int DwmSetWindowAttribute(IntPtr window,int attribute,ref int value,int size);
  [DllImport("dwmapi.dll")] static extern int DwmExtendFrameIntoClientArea(IntPtr window,ref FrameMargins margins);
  /// <summary>
  /// operation is the install routine and receives this window. layoutScale turns the 800x600
  /// logical layout into pixels.
  /// </summary>
  readonly Action<InstallerWindow>operation; readonly InstallerArtwork artwork; readonly Label heading,detail,product,slogan; readonly Button primary,secondary; readonly Panel settings;
  /// <summary>
  /// busy runs from BeginInstall until success or failure. installed makes the primary button open
  /// the app and the secondary button close the window. custom selects the settings view.
  /// downloading, set by Status, makes the secondary button mean Pause.
  /// </summary>
  readonly TextBox directory; readonly CheckBox launch,desktop; readonly InstallerProgress progress; readonly PictureBox icon; readonly float layoutScale; bool busy,installed,custom,downloading;
  /// <summary>
  /// These fields are snapshots of the controls, taken in BeginInstall before the worker thread
  /// starts.
  /// </summary>
  internal string InstallDirectory; internal bool DesktopShortcut=true; bool LaunchAfterInstall=true;

  internal InstallerWindow(Action<InstallerWindow>operation){ this.operation=operation; artwork=new InstallerArtwork(); heading=new Label(); detail=new Label(); product=new Label(); slogan=new Label(); primary=new AccentButton();secondary=new Button();settings=new Panel();directory=new TextBox();launch=new CheckBox();desktop=new CheckBox();progress=new InstallerProgress();icon=new PictureBox();
   // Prefers the folder of an existing registered install. Otherwise it uses a product-named
   // folder under Programs in local application data.
   InstallDirectory=ExistingInstallDirectory()??Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"Programs",GeneratedConfiguration.ProductName);
   // The scale comes from the screen's horizontal DPI over 96. For example, 144 DPI gives 1.5 and
   // a 1200x900 client area. AutoScaleMode.None stops WinForms from scaling a second time.
   Text=GeneratedConfiguration.ProductName;AutoScaleMode=AutoScaleMode.None;Font=new Font("Microsoft YaHei UI",10);BackColor=Color.White;ForeColor=Color.FromArgb(20,20,20);FormBorderStyle=FormBorderStyle.None;DoubleBuffered=true;MaximizeBox=false;StartPosition=FormStartPosition.CenterScreen;using(Graphics screen=Graphics.FromHwnd(IntPtr.Zero))layoutScale=screen.DpiX/96f;ClientSize=BoundsAt(0,0,800,600).Size;
   // The resource image is copied into a new Bitmap so the stream and source image can be
   // disposed; that copy is disposed in FormClosed. If the resource is absent, the icon stays
   // empty but keeps its bounds.
   using(Stream stream=typeof(InstallerWindow).Assembly.GetManifestResourceStream("CueInstaller.Logo.png"))if(stream!=null)using(Image source=Image.FromStream(stream))icon.Image=new Bitmap(source);icon.SizeMode=PictureBoxSizeMode.Zoom;icon.Bounds=BoundsAt(306,45,52,52);
   product.Text="Cue";product.Font=new Font("Segoe UI",29,FontStyle.Bold);product.Bounds=BoundsAt(370,43,160,60);product.TextAlign=ContentAlignment.MiddleLeft;
   slogan.Text=InstallerStrings.Choose("你的 AI 助手，随时在线。","your AI assistant, always on.");slogan.ForeColor=Color.FromArgb(104,104,104);slogan.Bounds=BoundsAt(150,105,500,28);slogan.TextAlign=ContentAlignment.MiddleCenter;
   Button close=new Button{Text="×",FlatStyle=FlatStyle.Flat,Font=new Font("Segoe UI",18),ForeColor=Color.SlateGray,TabStop=false,AccessibleName=InstallerStrings.Choose("关闭","Close")};close.FlatAppearance.BorderSize=0;close.Bounds=BoundsAt(750,8,40,38);close.Click+=delegate{Close();};
   // Reacts only to the left button within the top 145 logical pixels, the header area just above
   // the artwork, which starts at 142.
   MouseEventHandler drag=delegate(object sender,MouseEventArgs e){ if(e.Button==MouseButtons.Left && e.Y<BoundsAt(0,0,0,145).Height){ ReleaseCapture();SendMessage(Handle,0xA1,new IntPtr(2),IntPtr.Zero);} };
   // Added to the header children as well, because a press on a child control does not raise the
   // form's MouseDown.
   this.MouseDown+=drag;icon.MouseDown+=drag;product.MouseDown+=drag;slogan.MouseDown+=drag;
   Controls.AddRange(new Control[]{icon,product,slogan,close});
   heading.TextAlign=detail.TextAlign=ContentAlignment.MiddleCenter;
   heading.Font=new Font("Microsoft YaHei UI",19,FontStyle.Bold);detail.ForeColor=Color.SlateGray;
   primary.FlatStyle=secondary.FlatStyle=FlatStyle.Flat;primary.FlatAppearance.BorderSize=secondary.FlatAppearance.BorderSize=0;primary.Font=new Font(Font,FontStyle.Bold);secondary.ForeColor=Color.SlateGray;
   // installed stays false after a failure, so this button also serves as Try again or Resume by
   // re-entering BeginInstall. AcceptButton lets Enter trigger it.
   primary.Click+=delegate{if(installed)OpenApplication();else BeginInstall();};AcceptButton=primary;
   // The order of checks matters. During a download the button is Pause and stays disabled until
   // Status re-enables it. After installation it closes the window. Otherwise, including after a
   // failure, it toggles the custom view and rebuilds the layout through Welcome.
   secondary.Click+=delegate{if(busy&&downloading){Program.PauseDownload();secondary.Enabled=false;return;}if(installed){Close();return;}custom=!custom;Welcome();};
   Label locationLabel=new Label{Text=InstallerStrings.Choose("安装位置","Install location"),AutoSize=true};locationLabel.Location=BoundsAt(0,8,0,0).Location;
   directory.Bounds=BoundsAt(90,2,380,30);directory.Text=InstallDirectory;
   Button browse=new Button{Text=InstallerStrings.Choose("更改","Browse"),FlatStyle=FlatStyle.Flat,Bounds=BoundsAt(480,1,70,32)};
   // Browsing starts from the typed text. The chosen folder is only validated later, in
   // BeginInstall.
   browse.Click+=delegate{using(FolderBrowserDialog dialog=new FolderBrowserDialog{SelectedPath=directory.Text,Description=InstallerStrings.Choose("选择 Cue 安装位置","Choose where to install Cue")})if(dialog.ShowDialog(this)==DialogResult.OK)directory.Text=dialog.SelectedPath;};
   launch.Text=InstallerStrings.Choose("安装后启动 Cue","Launch Cue after installation");desktop.Text=InstallerStrings.Choose("创建桌面图标","Create a desktop shortcut");launch.Checked=desktop.Checked=true;
   launch.Bounds=BoundsAt(0,44,550,28);desktop.Bounds=BoundsAt(0,78,550,28);settings.Controls.AddRange(new Control[]{locationLabel,directory,browse,launch,desktop});
   Controls.AddRange(new Control[]{artwork,heading,detail,primary,secondary,settings,progress});
   // Closing is cancelled while busy, so the close button does nothing during non-download work.
   // During a download it first requests a pause.
   FormClosing+=delegate(object sender,FormClosingEventArgs e){ if(busy){ if(downloading)Program.PauseDownload();e.Cancel=true; } };
   // Welcome runs last, once every control exists and has been added.
   FormClosed+=delegate{if(icon.Image!=null)icon.Image.Dispose();};Welcome();
  }

  protected override CreateParams CreateParams{ get{ CreateParams parameters=base.CreateParams;parameters.Style|=0x00C00000 | 0x00040000; parameters.ClassStyle|=0x00020000;return parameters; } }
  protected override void OnHandleCreated(EventArgs e){base.OnHandleCreated(e);ApplySystemFrame();}
  /// <summary>
  /// Sets the outer window size, not the client size, to the scaled 800x600 after the window is
  /// shown.
  /// </summary>
  protected override void OnShown(EventArgs e){base.OnShown(e);Size=BoundsAt(0,0,800,600).Size;}
  /// <summary>
  /// Runs on handle creation and again whenever WndProc sees message 0x031A. All return values are
  /// discarded, so a failing call goes unreported.
  /// </summary>
  void ApplySystemFrame(){int renderingPolicy=2;int roundCorners=2;int border=0xB9B1A8;DwmSetWindowAttribute(Handle,2,ref renderingPolicy,4);DwmSetWindowAttribute(Handle,33,ref roundCorners,4);DwmSetWindowAttribute(Handle,34,ref border,4);FrameMargins margins=new FrameMargins{Left=1,Right=1,Top=1,Bottom=1};DwmExtendFrameIntoClientArea(Handle,ref margins);}
  /// <summary>
  /// Message 0x0083 with a nonzero wParam returns zero without base handling. For 0x0084, base
  /// results from 10 through 17 are rewritten to 1, so a base result of 13 is reported as 1.
  /// </summary>
  protected override void WndProc(ref Message message) { if(message.Msg==0x0083 && message.WParam!=IntPtr.Zero){message.Result=IntPtr.Zero;return;}base.WndProc(ref message);if(message.Msg==0x0084){int component=(int)message.Result;if(component>=10 && component<=17)message.Result=new IntPtr(1);}if(message.Msg==0x031A)ApplySystemFrame();}
  /// <summary>
  /// The pen width is the rounded scale, at least 1: 1.25 gives 1 and 1.5 gives 2. Subtracting 1
  /// keeps the right and bottom edges inside the client area.
  /// </summary>
  protected override void OnPaint(PaintEventArgs e){base.OnPaint(e);using(Pen border=new Pen(Color.FromArgb(170,170,170),(float)Math.Max(1,Math.Round(layoutScale))))e.Graphics.DrawRectangle(border,0,0,ClientSize.Width-1,ClientSize.Height-1);}
  /// <summary>
  /// Each component is rounded on its own, with banker's rounding. At scale 1.25, (1,142,798,240)
  /// becomes (1,178,998,300), since 177.5 rounds to 178 and 997.5 to 998.
  /// </summary>
  Rectangle BoundsAt(int x,int y,int width,int height)=>new Rectangle((int)Math.Round(x*layoutScale),(int)Math.Round(y*layoutScale),(int)Math.Round(width*layoutScale),(int)Math.Round(height*layoutScale));
  /// <summary>
  /// The custom view shrinks the artwork to 110 and lifts the heading to 253, leaving room for the
  /// settings panel at 312. It also restores the Install now text after a failed attempt.
  /// </summary>
  void Welcome(){artwork.Compact=custom;artwork.Bounds=BoundsAt(1,142,798,custom?110:240);artwork.Invalidate();heading.Bounds=BoundsAt(100,custom?253:376,600,42);heading.Text=custom?InstallerStrings.Choose("自定义安装","Custom installation"): InstallerStrings.Choose("轻松开启智能协作","Start intelligent collaboration");settings.Bounds=BoundsAt(125,312,550,120);settings.Visible=custom;primary.Bounds=BoundsAt(240,custom?458:435,320,46);primary.Text=InstallerStrings.Choose("立即安装","Install now");secondary.Bounds=BoundsAt(300,custom?516:492,200,32);secondary.Text=custom?InstallerStrings.Choose("返回","Back"):InstallerStrings.Choose("自定义安装","Custom installation");detail.Bounds=BoundsAt(100,555,600,25);detail.Text=GeneratedConfiguration.ProductName + " · " + GeneratedConfiguration.ProductVersion;progress.Visible=false;}

  void BeginInstall(){
   // An invalid folder only shows the error in the detail label. Nothing else changes and no
   // thread starts.
   try{InstallDirectory=NormalizeInstallDirectory(directory.Text,GeneratedConfiguration.ProductName,ExistingInstallDirectory());}catch(Exception error){detail.Text=error.Message;return;}
   // The download state is reset before the thread starts, and the layout switches to the progress
   // view.
   directory.Text=InstallDirectory;LaunchAfterInstall=launch.Checked;DesktopShortcut=desktop.Checked;busy=true;Program.ResetDownload();settings.Visible=primary.Visible=secondary.Visible=false;artwork.Compact=false;artwork.Bounds=BoundsAt(1,142,798,240);heading.Bounds=BoundsAt(100,376,600,42);progress.Bounds=BoundsAt(160,438,480,10);detail.Bounds=BoundsAt(100,466,600,52);progress.Visible=true;
   // A percent of -1 gives a marquee bar. The background thread does not keep the process alive
   // after the window closes. On failure, installed stays false and the primary button reads
   // Resume if Program.DownloadPaused is set, otherwise Try again. The secondary button is
   // re-enabled because Pause disables it.
   Status(InstallerStrings.Choose("正在准备安装…","Preparing installation…"),"",-1,false);new Thread(delegate(){try{operation(this);OnUI(Complete);}catch(Exception error){OnUI(delegate{busy=false;progress.Visible=false;heading.Text=InstallerStrings.Choose("安装未完成","Installation not completed");detail.Bounds=BoundsAt(100,414,600,48);detail.Text=Program.DownloadPaused?InstallerStrings.Choose("下载已暂停，进度已保留。","The download is paused and its progress was kept."):error.Message;primary.Bounds=BoundsAt(240,470,320,46);primary.Text=Program.DownloadPaused?InstallerStrings.Choose("继续下载","Resume"):InstallerStrings.Choose("重试","Try again");primary.Visible=true;secondary.Bounds=BoundsAt(300,525,200,32);secondary.Text=InstallerStrings.Choose("自定义安装","Custom installation");secondary.Enabled=secondary.Visible=true;});}}){IsBackground=true}.Start();
  }

  static string ExistingInstallDirectory() {
   // Only the current user's uninstall entries are searched. The first matching entry with a
   // usable folder wins.
   using(RegistryKey root=Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")){ if(root==null)return null;
    foreach(string name in root.GetSubKeyNames()){ using(RegistryKey key=root.OpenSubKey(name)) {
     if(key==null||!MatchesInstalledProduct(key.GetValue("DisplayName") as string,key.GetValue("DisplayVersion") as string,GeneratedConfiguration.ProductName))continue;
     string location=key.GetValue("InstallLocation") as string;
     // Entries whose folder lacks the product executable are skipped.
     if(string.IsNullOrEmpty(location)||!File.Exists(Path.Combine(location,GeneratedConfiguration.ExecutableName)))continue;
     // Passing location as existing makes normalization return it without appending the product
     // name. A location that fails validation skips to the next entry.
     try{return NormalizeInstallDirectory(location,GeneratedConfiguration.ProductName,location);}catch(IOException){continue;}
    }}}
   return null;
  }

  /// <summary>
  /// Accepts an exact ordinal, case-sensitive match on the name, or on the name plus a space and
  /// the version. With product Cue and version 1.4, both Cue and Cue 1.4 match, while cue does not.
  /// </summary>
  internal static bool MatchesInstalledProduct(string displayName,string displayVersion,string productName){
   return string.Equals(displayName,productName,StringComparison.Ordinal)||
    (!string.IsNullOrWhiteSpace(displayVersion)&&string.Equals(displayName,productName+" "+displayVersion,StringComparison.Ordinal));
  }

  /// <summary>
  /// Rejects blank, quoted, multi-line, relative and UNC-prefixed paths, and also drive roots: C:\
  /// trims to C:, which equals its own root. The product name is appended unless the folder is the
  /// existing install or is already named after the product, so D:\Apps becomes D:\Apps\Cue while
  /// D:\Tools\cue is kept. The result must be 4 to 180 characters long.
  /// </summary>
  internal static string NormalizeInstallDirectory(string path,string productName,string existing=null){
   if(string.IsNullOrWhiteSpace(path)||path.IndexOfAny(new[]{'"','\r','\n'})>=0||!Path.IsPathRooted(path)||path.StartsWith(@"\\",StringComparison.Ordinal))throw new IOException(InstallerStrings.Choose("请选择有效的本地安装路径。","Choose a valid local installation path."));
   string normalized=Path.GetFullPath(path).TrimEnd('\\');string root=Path.GetPathRoot(normalized).TrimEnd('\\');if(string.Equals(normalized,root,StringComparison.OrdinalIgnoreCase))throw new IOException(InstallerStrings.Choose("不能安装到磁盘根目录。","Cue cannot be installed at a drive root."));
   string result=(string.Equals(normalized,existing,StringComparison.OrdinalIgnoreCase)||string.Equals(Path.GetFileName(normalized),productName,StringComparison.OrdinalIgnoreCase))?normalized:Path.Combine(normalized,productName);
   result=Path.GetFullPath(result).TrimEnd('\\');if(result.Length<4||result.Length>180)throw new IOException(InstallerStrings.Choose("安装路径过长。","The installation path is too long."));return result;
  }

  /// <summary>
  /// Can be called from any thread, since all work goes through OnUI. A negative percent shows a
  /// marquee and leaves Value alone; other values are clamped, so 130 becomes 100. Each call
  /// re-enables the Pause button, which is shown only while downloading.
  /// </summary>
  internal void Status(string title,string message,int percent,bool isDownloading){OnUI(delegate{heading.Text=title;detail.Text=message;downloading=isDownloading;secondary.Visible=isDownloading;secondary.Enabled=true;secondary.Text=InstallerStrings.Choose("暂停","Pause");secondary.Bounds=BoundsAt(300,530,200,32);progress.Style=percent<0?ProgressBarStyle.Marquee:ProgressBarStyle.Continuous;if(percent>=0)progress.Value=Math.Max(0,Math.Min(100,percent));});}

  /// <summary>
  /// When called off the UI thread, it re-invokes itself there and unboxes the answer, so the
  /// worker blocks until the user replies. Yes returns true.
  /// </summary>
  internal bool ConfirmCloseRunningApplication(){ if(InvokeRequired)return (bool)Invoke(new Func<bool>(ConfirmCloseRunningApplication)); return MessageBox.Show(this,InstallerStrings.CloseRunningApp,GeneratedConfiguration.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1)==DialogResult.Yes; }

  /// <summary>
  /// If launch was checked, OpenApplication runs at once and closes the window on success, so the
  /// completed view may only flash briefly.
  /// </summary>
  void Complete(){busy=false;installed=true;progress.Visible=false;heading.Text=InstallerStrings.Choose("安装完成","Installation complete");detail.Bounds=BoundsAt(100,419,600,32);detail.Text=InstallerStrings.Choose("Cue 已准备就绪","Cue is ready");primary.Bounds=BoundsAt(240,470,320,46);primary.Text=InstallerStrings.Choose("立即打开","Open Cue");primary.Visible=true;secondary.Bounds=BoundsAt(300,530,200,32);secondary.Text=InstallerStrings.Choose("关闭","Close");secondary.Visible=true;if(LaunchAfterInstall)OpenApplication();}
  /// <summary>
  /// Closes only after a process has started. A missing executable, a null process or any exception
  /// puts the message in the detail label instead.
  /// </summary>
  void OpenApplication(){try{string executable=Path.Combine(InstallDirectory,GeneratedConfiguration.ExecutableName);if(!File.Exists(executable))throw new IOException(InstallerStrings.InstalledAppMissing);if(Process.Start(new ProcessStartInfo(executable){UseShellExecute=true})==null)throw new IOException(InstallerStrings.StartFailed);Close();}catch(Exception error){detail.Text=error.Message;}}
  /// <summary>
  /// Does nothing once the form is disposed. Invoke is synchronous, so a calling worker thread
  /// waits for the action to finish.
  /// </summary>
  void OnUI(Action action){if(IsDisposed)return;if(InvokeRequired)Invoke(action);else action();}
 }
}
