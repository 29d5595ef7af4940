/*
 * Hands an update off to a separate updater process. StartUpdate serializes the update info, the
 * organization info and a display JSON string, each as UTF-8 then base64. It copies the updater
 * executable and the libraries it loads from the entry assembly's folder into a new GUID-named
 * folder under a sibling "Update" directory. It then starts the updater from that copy, passing
 * the four values as command-line arguments. CloseUpdate ends running updater processes by name
 * and ignores any failure.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.IO;
namespace PelvaVia.Catering.UpdateHelper
{
    public class ExcuteUpdate
    {
        public static void StartUpdate(AppUpdateInfo au, OgnInfo ogn,string showjson)
        {
            if (au == null)
                throw new Exception("无升级信息");
            // Base64 leaves only letters, digits, '+', '/' and '=', so each JSON payload stays one
            // space-free argument that quotes and spaces cannot split.
            string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(au);
            string base64str = Convert.ToBase64String(Encoding.UTF8.GetBytes(jsonStr));

            string orgstr=Newtonsoft.Json.JsonConvert.SerializeObject(ogn);
            string orgbase64str=Convert.ToBase64String(Encoding.UTF8.GetBytes(orgstr));

            string showbase64str=Convert.ToBase64String(Encoding.UTF8.GetBytes(showjson));

            // Example: an entry assembly at C:\App\Bin\Main.exe gives assemblypath C:\App\Bin, so
            // temppath becomes C:\App\Update.
            string assemblypath = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar));
            string temppath = Path.Combine(Path.Combine(assemblypath.Substring(0, assemblypath.LastIndexOf(Path.DirectorySeparatorChar))), "Update");
            if (!Directory.Exists(temppath))
            {
                Directory.CreateDirectory(temppath);
            }
           
            // A new folder each run means a copy never overwrites files held by an updater started
            // earlier; the GUID is also passed on as the second argument.
            string guidpath = Guid.NewGuid().ToString();
            
            temppath = Path.Combine(temppath, guidpath);
            if (!Directory.Exists(temppath))
            {
                Directory.CreateDirectory(temppath);
            }
            string updaterExePath=Path.Combine(temppath,"PelvaVia.Catering.Update.exe");
            string jsonDllPath = Path.Combine(temppath,"Newtonsoft.Json.dll");
            string mySqlDllPath=Path.Combine(temppath,"MySql.Data.dll");
            // Copies overwrite existing files, and any missing source file throws before the
            // updater starts.
            File.Copy(Path.Combine(assemblypath,"PelvaVia.Catering.Update.exe"),updaterExePath,true);
            File.Copy(Path.Combine(assemblypath,"Newtonsoft.Json.dll"), jsonDllPath, true);
            File.Copy(Path.Combine(assemblypath, "MySql.Data.dll"), mySqlDllPath, true);
            // What else the updater loads: this helper (AppUpdateInfo, OgnInfo), the zip library, its settings.
            foreach (string loaded in new[] { "PelvaVia.Catering.UpdateHelper.dll", "ICSharpCode.SharpZipLib.dll", "PelvaVia.Catering.Update.exe.config" })
                File.Copy(Path.Combine(assemblypath, loaded), Path.Combine(temppath, loaded), true);
            ProcessStartInfo psi=new ProcessStartInfo(updaterExePath);
            psi.UseShellExecute = false;
            psi.WorkingDirectory = updaterExePath.Substring(0, updaterExePath.LastIndexOf(Path.DirectorySeparatorChar));
            // Order is fixed: update info, folder GUID, organization info, display JSON.
            psi.Arguments = string.Format("{0} {1} {2} {3}",base64str,guidpath,orgbase64str,showbase64str);
            Process.Start(psi);
        }

        /// <summary>
        /// Any exception from killing, such as a process already exited, is swallowed.
        /// </summary>
        private static void CloseUpdate()
        {
            try
            {
                KillProcess("PelvaVia.Catering.Update.exe");
            }
            catch
            {
               
            }
        }
        /// <summary>
        /// Process names exclude the extension, so "PelvaVia.Catering.Update.exe" becomes
        /// "PelvaVia.Catering.Update".
        /// </summary>
        private static void KillProcess(string processName)
        {
            // A null or empty name skips the extension stripping and goes straight to the lookup.
            if (!string.IsNullOrEmpty(processName))
                if (processName.LastIndexOf(".") > -1)
                    processName = processName.Substring(0, processName.LastIndexOf("."));
            Process[] myproc = Process.GetProcessesByName(processName);
            if (myproc.Length == 0) return;
            foreach (Process item in myproc)
            {
                // A failed Kill throws here and stops the loop.
                item.Kill();
            }

        }
    }
}
