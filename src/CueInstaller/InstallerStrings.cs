/*
 * Installer messages, each picked when read as Chinese or English text according to the current UI
 * culture.
 */
using System.Globalization;
namespace CueInstaller {
 static class InstallerStrings{
  /// <summary>
  /// Any Chinese UI culture, such as zh-CN or zh-TW, has the two-letter name zh and gets the first
  /// text.
  /// </summary>
  internal static string Choose(string chinese,string english)=>CultureInfo.CurrentUICulture.TwoLetterISOLanguageName=="zh"?chinese:english;
  internal static string CloseRunningApp=>Choose("Cue 正在运行。要关闭 Cue 并继续安装吗？","Cue is running. Close Cue and continue the installation?");
  internal static string InstalledAppMissing=>Choose("找不到已安装的 Cue，请重新安装。","The installed Cue could not be found. Please install it again.");
  internal static string StartFailed=>Choose("无法启动 Cue。","Cue could not be started.");
 }
}
