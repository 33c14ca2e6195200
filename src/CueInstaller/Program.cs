/*
 * Entry point and install sequence of the installer. Main opens the installer window and hands it
 * Install. Install downloads the package to a versioned temp zip. It then closes running copies of
 * the app, extracts the zip into the window's folder, writes an uninstall entry under the current
 * user and, if asked, a desktop shortcut. A shared volatile pause flag stops Download mid-stream;
 * the partial zip is then kept, so the next Install resumes it with a Range request.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
namespace CueInstaller {
 static class Program{
  /// <summary>
  /// Volatile so that a write made on another thread is seen by the running download loop on its
  /// next chunk.
  /// </summary>
  static volatile bool paused;
  internal static bool DownloadPaused=>paused;
  internal static void PauseDownload(){paused=true;}
  internal static void ResetDownload(){paused=false;}

  [STAThread] static void Main(){Application.EnableVisualStyles();Application.SetCompatibleTextRenderingDefault(false);Application.Run(new InstallerWindow(Install));}

  internal static void Install(InstallerWindow window){
   // The name is the same on every run of a given version, which lets a part kept by a paused try
   // be found again.
   string package=Path.Combine(Path.GetTempPath(),GeneratedConfiguration.ProductName+"-"+GeneratedConfiguration.ProductVersion+".zip");
   // On any failure the finally below deletes the temp zip, unless the failure was a pause, in
   // which case the part stays for resuming.
   try{ Download(window,package);
   Process[] running=Process.GetProcessesByName(Path.GetFileNameWithoutExtension(GeneratedConfiguration.ExecutableName));
   if(running.Length>0){ if(!window.ConfirmCloseRunningApplication())throw new IOException(InstallerStrings.Choose("请先关闭 Cue，再继续安装。","Cue must be closed before it can be installed."));
    // Each process is asked to close its main window and is killed if it has not exited within 5
    // seconds.
    foreach(Process process in running)using(process){ process.CloseMainWindow();if(!process.WaitForExit(5000)){process.Kill();process.WaitForExit();} } }
   window.Status(InstallerStrings.Choose("正在安装…","Installing…"),"",-1,false);
   using(ZipArchive archive=ZipFile.OpenRead(package))foreach(ZipArchiveEntry entry in archive.Entries){
    // Entries with an empty Name are folders, so only their directory is created; file entries
    // overwrite what is already there.
    string target=Path.Combine(window.InstallDirectory,entry.FullName);Directory.CreateDirectory(Path.GetDirectoryName(target));if(entry.Name.Length>0)entry.ExtractToFile(target,true); }
   using(RegistryKey key=Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\"+GeneratedConfiguration.ProductName)){
    key.SetValue("DisplayName",GeneratedConfiguration.ProductName);key.SetValue("DisplayVersion",GeneratedConfiguration.ProductVersion);key.SetValue("InstallLocation",window.InstallDirectory); }
   if(window.DesktopShortcut)File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),GeneratedConfiguration.ProductName+".url"),"[InternetShortcut]\r\nURL="+new Uri(Path.Combine(window.InstallDirectory,GeneratedConfiguration.ExecutableName)).AbsoluteUri+"\r\n");
   }finally{ if(!paused)File.Delete(package); }
  }

  // Downloads the package into the temp file, asking only for the rest of a part left by a paused try.
  static void Download(InstallerWindow window,string package){
   // Bytes already on disk from a paused try; 0 means a fresh download with no Range header.
   long offset=File.Exists(package)?new FileInfo(package).Length:0;
   HttpWebRequest request=(HttpWebRequest)WebRequest.Create(GeneratedConfiguration.PackageAddress);if(offset>0)request.AddRange(offset);
   using(HttpWebResponse response=(HttpWebResponse)request.GetResponse())using(Stream source=response.GetResponseStream()){
    // A server that ignores the range answers with another status and the whole file, so the part
    // is dropped and FileMode.Create below truncates it.
    if(response.StatusCode!=HttpStatusCode.PartialContent)offset=0;
    // With 400000 bytes kept and a ContentLength of 648576, total is 1048576; after 100000 more
    // bytes done is 500000 and the percentage is 47.
    long total=offset+response.ContentLength,done=offset;byte[] buffer=new byte[81920];int read;
    using(FileStream target=new FileStream(package,offset>0?FileMode.Append:FileMode.Create,FileAccess.Write))while((read=source.Read(buffer,0,buffer.Length))>0){
     target.Write(buffer,0,read);done+=read;
     window.Status(InstallerStrings.Choose("正在下载…","Downloading…"),string.Format("{0:0.0} MB / {1:0.0} MB",done/1048576.0,total/1048576.0),total>0?(int)(done*100/total):0,true);
     // Checked after the write, so the chunk just read is already on disk; the IOException reaches
     // Install's finally, which keeps the file.
     if(paused)throw new IOException(InstallerStrings.Choose("下载已暂停。","The download is paused.")); }
   }
  }
 }
}
