/*
 * Tests for the window's static path and product checks: which install folders are refused, when
 * the product folder name is appended, and which uninstall display names count as the product.
 */
using System.IO;
using Xunit;
namespace CueInstaller.Tests {
 public class InstallLocationTests{
  static readonly string parent=Path.Combine(Path.GetTempPath(),"apps");

  [Fact] public void RefusesBlankRelativeRootAndTooLongPaths(){
   // Empty, whitespace, relative, root and over-long paths must each throw IOException.
   foreach(string path in new[]{""," ","apps",Path.GetPathRoot(parent),Path.Combine(parent,new string('a',200))})Assert.Throws<IOException>(()=>InstallerWindow.NormalizeInstallDirectory(path,"Cue"));
  }

  [Fact] public void AppendsTheProductFolderUnlessThePathEndsInItOrIsTheExistingInstall(){
   Assert.Equal(Path.Combine(parent,"Cue"),InstallerWindow.NormalizeInstallDirectory(parent,"Cue"));
   // A path that already ends in the product folder is returned unchanged, not given a second Cue.
   Assert.Equal(Path.Combine(parent,"Cue"),InstallerWindow.NormalizeInstallDirectory(Path.Combine(parent,"Cue"),"Cue"));
   // A third argument equal to the path, as for an existing install, keeps the path without
   // appending Cue.
   Assert.Equal(parent,InstallerWindow.NormalizeInstallDirectory(parent,"Cue",parent));
  }

  [Fact] public void MatchesTheProductByNameOrByNameAndVersion(){
   Assert.True(InstallerWindow.MatchesInstalledProduct("Cue",null,"Cue"));
   Assert.True(InstallerWindow.MatchesInstalledProduct("Cue 1.2.0","1.2.0","Cue"));
   Assert.False(InstallerWindow.MatchesInstalledProduct("Cue Helper","1.2.0","Cue"));
  }
 }
}
