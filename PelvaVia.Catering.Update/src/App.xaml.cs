/*
 * Copies the first three command-line arguments, and an optional fourth, into the application-wide
 * Properties dictionary under fixed keys before normal WPF startup runs.
 */
using System;
using System.Linq;
using System.Windows;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            //Json
            if (e.Args!=null&&e.Args.Count()>2)
            {
                this.Properties["json"] = e.Args[0]; //第一个arg参数
                this.Properties["guid"] = e.Args[1]; //第二个arg参数
                this.Properties["ogn"] = e.Args[2]; //第三个arg参数
                // When there is no fourth argument, showjson is still set, to an empty string, so
                // that key exists whenever the other three keys do.
                if (e.Args.Count() > 3)
                {
                    this.Properties["showjson"] = e.Args[3]; //第四个arg参数
                }
                else
                {
                    this.Properties["showjson"] = string.Empty;
                }
                
            }                      
            base.OnStartup(e);
        }
    }
}
