/*
 * Drives the help panel. It swaps CenterContent between itself, a license view model and a proxy
 * view model, which are each created once and reused, so their state is kept between switches. It
 * also exposes version text, the engine file's creation time, the help URL and the enabled module
 * names, and it opens files or links through Process.Start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using BelviNia.Model;
using JalleTro;
using PeakShaving.Properties;
using SolsaTia;
using ContextHelp = RalbeTro.Utils.ContextHelp.HelpUtils;

namespace PeakShaving
{
    public class HelpViewModel : ViewModelBase
    {
        private readonly Action _upload;
        private ViewModelBase _centerContent;
        private readonly ProxyViewModel _proxyViewModel;
        private readonly LicenseViewModel _licenseViewModel = new LicenseViewModel();

        public HelpViewModel(Action upload)
        {
            _upload = upload;

            // The proxy view model is built from the saved proxy setting only once, at
            // construction.
            _proxyViewModel = new ProxyViewModel(Settings.Default.Proxy);


            UploadTraceCommand = new RelayCommand(Upload, "MW Upload");
            HelpCommand = new RelayCommand(Help, "MW Help");
            LicenseCommand = new RelayCommand(License, "MW License");
            LaunchCommand = new RelayCommand(o => Launch(o as string), "MW Launch");
            // The command parameter is ignored, and the fixed LicenseFile path is always launched.
            ViewLicenseCommand = new RelayCommand(o => Launch(LicenseFile), "MW View License");
            ProxyCommand = new RelayCommand(Proxy, "MW Proxy");

            // Starting with itself as content makes the help page appear first.
            CenterContent = this;
        }

        public string LicenseFile
        {
            get
            {
                var module = Path.Combine(@"C:\Program Files\BRINOTIA Energy\BRINOTIA Grid", "License.rtf");
                return module;
            }
        }

        public string Version => StaticBrinotiaBase.Version + " (" + StaticBrinotiaBase.AssemblyVersion + ")";

        /// <summary>
        /// The engine file's UTC creation time, formatted with the culture's full date and long
        /// time pattern ("F").
        /// </summary>
        public string EngineDate => File.GetCreationTimeUtc(StaticBrinotiaBase.Engine).ToString("F");

        public string HelpUrl => ContextHelp.HelpUrl;

        /// <summary>
        /// Rebuilt on every get from the enabled modules, leaving out Efficiency, Authenticated and
        /// Expert and using each enum name as the display text.
        /// </summary>
        public IEnumerable<string> Modules
        {
            get
            {
                var list = new List<string>();
                foreach (var module in StaticBrinotiaBase.ModuleManager.Enabled())
                {
                    if (module == ModuleManager.Module.Efficiency)
                        continue;
                    if(module == ModuleManager.Module.Authenticated)
                        continue;
                    if(module == ModuleManager.Module.Expert)
                        continue;
                    list.Add(module.ToString());
                }
                return list;
            }
        }


        #region Content

        public ViewModelBase CenterContent
        {
            get => _centerContent;
            set => Set(ref _centerContent, value);
        }

        #endregion

        #region Commands

        public ICommand UploadTraceCommand { get; }

        public ICommand HelpCommand { get; }

        public ICommand LicenseCommand { get; }

        public ICommand ProxyCommand { get; }

        public ICommand LaunchCommand { get; }

        public ICommand ViewLicenseCommand { get; }

        private void Upload()
        {
            _upload();
        }

        private void Help()
        {
            CenterContent = this;
        }

        private void License()
        {
            CenterContent = _licenseViewModel;
        }

        private void Proxy()
        {
            CenterContent = _proxyViewModel;
        }

        /// <summary>
        /// The sentinel "HELP" opens the compiled help file in the Help folder under the
        /// application base directory. Any other string goes straight to Process.Start.
        /// </summary>
        private void Launch(string target)
        {
            if (target == "HELP")
            {
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "BRINOTIA Grid.chm"));
            }
            else
            {
                Process.Start(target);
            }
        }
        #endregion
    }
}
