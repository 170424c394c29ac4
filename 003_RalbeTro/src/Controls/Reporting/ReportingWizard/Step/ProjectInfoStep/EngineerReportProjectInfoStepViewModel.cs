/*
 * Project-info contents for the engineer report. It lets the user pick a company logo that becomes
 * the report's custom header image. The constructor seeds the context's header image path from the
 * account's stored logo path. The pick checks the image by decoding it and converting it back to
 * bytes, then stores the raw file as Base64 plus its path on the account. ReadyForNext is not
 * overridden, so it stays true from the base class.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using RalbeTro.Controls.Account;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Utils;
using JalleTro;
using Microsoft.Win32;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep
{
    public class EngineerReportProjectInfoStepViewModel : ProjectInfoContentViewModel
    {
        public EngineerReportProjectInfoStepViewModel(ReportContext context)
            : base(context)
        {
            SelectCustomLogoCommand = new RelayCommand(SelectCustomLogo, "Report select custom logo");
            ReportContext.CustomHeaderSourceImagePath = context.Account.CompanyLogoPath;
        }

        public System.Windows.Input.ICommand SelectCustomLogoCommand { get; }

        public bool HasCustomLogo
        {
            // A non-blank watermark hides the custom logo even when the context reports one.
            get { return NoWatermark && ReportContext.HasCustomLogo; }
        }

        public bool NoWatermark
        {
            get { return string.IsNullOrWhiteSpace(BelviNia.Model.StaticBrinotiaBase.ModuleManager.Watermark);}
        }
        
        private void SelectCustomLogo()
        {
            var dlg = new OpenFileDialog
            {
                Title = "Open image file",
                Filter = "Image Files |*.jpg;*.jpeg;*.png;",
                DefaultExt = ".png"
            };
            dlg.ShowDialog();

            // A cancelled dialog leaves FileName empty, so nothing is changed.
            if (string.IsNullOrWhiteSpace(dlg.FileName))
            {
                return;
            }

            // Check that we can actually access the file
            try
            {
                // The file is opened read-only and closed before ReadAllBytes reads it again.
                using (var selectedImgFile =
                    System.IO.File.Open(dlg.FileName, FileMode.Open, FileAccess.Read))
                {
                    // OnLoad makes decoding finish while the stream is still open.
                    var bmpDecoder = BitmapDecoder.Create(
                        selectedImgFile,
                        BitmapCreateOptions.None,
                        BitmapCacheOption.OnLoad);
                    // Only the first frame is checked.
                    var bmpBitmapSource = bmpDecoder.Frames[0];
                    var convertor = new ImageConverter();
                    var confirmation = convertor.ConvertBack(
                        bmpBitmapSource, typeof(byte[]), null, CultureInfo.InvariantCulture);
                    // A non-image or failed conversion throws InvalidOperationException, which the
                    // catch below reports.
                    if (!(confirmation is byte[]))
                    {
                        throw new InvalidOperationException();
                    }
                }
                // What is stored is the original file bytes, not the converted bytes.
                var logoAsString = Convert.ToBase64String(System.IO.File.ReadAllBytes(dlg.FileName));
                ReportContext.Account.CompanyLogo = logoAsString;
                // The path is stored only once the file has been read, so a failed pick keeps the
                // previous logo and its path.
                ReportContext.Account.CompanyLogoPath = dlg.FileName;

                ReportContext.CustomHeaderSourceImagePath =
                    ReportContext.Account.CompanyLogoPath;
                // Only HasCustomLogo is announced here, so a binding to the header path is not
                // told that it changed.
                RaisePropertyChanged("HasCustomLogo");
            }
            catch (Exception)
            {
                // Failures in opening, decoding, converting or reading all show this one message
                // and leave the account unchanged.
                MessageBox.Show("Could not access " + dlg.FileName,
                    "Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
