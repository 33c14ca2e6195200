/*
 * Exercises the whole install against a local server. The constructor builds a zip holding the
 * executable and a filler entry and starts serving it. Each test installs into its own temp
 * folder. Dispose stops the server and removes the registry entry, shortcut, package and folder.
 * The Range header of each request is logged, so the resume test can check what the second
 * download asked for.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using Xunit;
namespace CueInstaller.Tests {
 // Runs Program's install operation against a package served at the configured address by an HttpListener that answers Range requests.
 public sealed class InstallTests:IDisposable{
  readonly string folder=Path.Combine(Path.GetTempPath(),"cue-test-"+Guid.NewGuid().ToString("N"));
  /// <summary>
  /// Must equal the temp path Install builds, so tests can see a kept part and delete it.
  /// </summary>
  readonly string package=Path.Combine(Path.GetTempPath(),GeneratedConfiguration.ProductName+"-"+GeneratedConfiguration.ProductVersion+".zip");
  readonly string shortcut=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),GeneratedConfiguration.ProductName+".url");
  /// <summary>
  /// A GUID's 16 bytes serve as the executable's content, so a byte comparison proves that exact
  /// entry was extracted.
  /// </summary>
  readonly byte[] app=Guid.NewGuid().ToByteArray(),zip;readonly List<string> ranges=new List<string>();readonly HttpListener server=new HttpListener();

  public InstallTests(){
   // A leftover package would make Install send a Range header, so it is removed before any test
   // runs.
   Directory.CreateDirectory(Path.GetDirectoryName(shortcut));File.Delete(package);
   using(MemoryStream stream=new MemoryStream()){ using(ZipArchive archive=new ZipArchive(stream,ZipArchiveMode.Create)){
     using(Stream entry=archive.CreateEntry(GeneratedConfiguration.ExecutableName).Open())entry.Write(app,0,app.Length);
     // 1 MiB of stored, seeded random bytes makes the zip larger than one 81920-byte read, so a
     // pause after the first chunk leaves a part smaller than the whole zip.
     byte[] filler=new byte[1<<20];new Random(1).NextBytes(filler);using(Stream entry=archive.CreateEntry("filler.bin",CompressionLevel.NoCompression).Open())entry.Write(filler,0,filler.Length); }
    zip=stream.ToArray(); }
   // Listens on the scheme and authority of the package address; the background thread does not
   // keep the test process alive.
   server.Prefixes.Add(new Uri(GeneratedConfiguration.PackageAddress).GetLeftPart(UriPartial.Authority)+"/");server.Start();new Thread(Serve){IsBackground=true}.Start();
  }

  void Serve(){ while(server.IsListening){ try{ HttpListenerContext context=server.GetContext();string range=context.Request.Headers["Range"];lock(ranges)ranges.Add(range);
     // Substring(6) drops "bytes=", so "bytes=81920-" gives from 81920, status 206 and the
     // remaining zip.Length-81920 bytes.
     int from=range==null?0:int.Parse(range.Substring(6).TrimEnd('-'));context.Response.StatusCode=range==null?200:206;context.Response.ContentLength64=zip.Length-from;
     // Errors are ignored so that one failed request does not end the loop; after Stop,
     // IsListening is false and the loop ends.
     context.Response.OutputStream.Write(zip,from,zip.Length-from);context.Response.Close(); }catch(Exception){} } }

  InstallerWindow Window(bool desktopShortcut)=>new InstallerWindow(Program.Install){InstallDirectory=folder,DesktopShortcut=desktopShortcut};

  [Fact] public void InstallsRegistersAndMakesTheShortcutOnlyWhenAsked(){
   Program.Install(Window(true));
   Assert.Equal(app,File.ReadAllBytes(Path.Combine(folder,GeneratedConfiguration.ExecutableName)));
   Assert.Equal(folder,new InstallerWindow(Program.Install).InstallDirectory);
   Assert.True(File.Exists(shortcut));Assert.False(File.Exists(package));
   File.Delete(shortcut);Program.Install(Window(false));Assert.False(File.Exists(shortcut));
  }

  [Fact] public void PausedDownloadKeepsItsPartAndResumesWithARange(){
   Program.PauseDownload();
   Assert.Throws<IOException>(()=>Program.Install(Window(false)));
   // The pause takes effect after the first chunk, so the kept part is neither empty nor the whole
   // zip.
   Assert.True(Program.DownloadPaused);long part=new FileInfo(package).Length;Assert.InRange(part,1,zip.Length-1);
   Program.ResetDownload();Program.Install(Window(false));
   // The resumed request must start at exactly the kept length.
   Assert.Equal("bytes="+part+"-",ranges[ranges.Count-1]);
   Assert.Equal(app,File.ReadAllBytes(Path.Combine(folder,GeneratedConfiguration.ExecutableName)));
  }

  public void Dispose(){
   // The pause flag is static, so it is cleared here to keep it out of other tests; false lets a
   // missing registry key pass without an error.
   server.Stop();Program.ResetDownload();Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\"+GeneratedConfiguration.ProductName,false);
   File.Delete(shortcut);File.Delete(package);if(Directory.Exists(folder))Directory.Delete(folder,true);
  }
 }
}
