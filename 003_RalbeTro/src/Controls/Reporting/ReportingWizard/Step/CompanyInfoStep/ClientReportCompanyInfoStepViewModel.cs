/*
 * Backs the company-info step of the report wizard. ReadyForNext requires all six account text
 * fields to be non-empty, and it is re-raised on any account property change because the
 * constructor subscribes to the account's PropertyChanged. The constructor also seeds the
 * context's header image path from the account's stored logo path. The logo command checks a
 * picked image by decoding it, then stores the raw file as Base64 on the account and points the
 * header path at it. Testimonials are appended to the account's collection with placeholder text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using RalbeTro.Controls.Account;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Utils;
using JalleTro;
using Microsoft.Win32;
using RalbeTro.Controls.Reporting.ReportingWizard.Step.ProjectInfoStep;
using System.Windows.Input;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.CompanyInfoStep
{
    public class ClientReportCompanyInfoStepViewModel : ReportWizardStepViewModel
    {
        public ClientReportCompanyInfoStepViewModel(ReportContext context)
            : base(context)
        {
            SelectCustomLogoCommand = new RelayCommand(SelectCustomLogo, "Report select custom logo");
            Context.CustomHeaderSourceImagePath = context.Account.CompanyLogoPath;
            // Without this subscription, edits to the account fields would not re-evaluate the
            // Next gate.
            Context.Account.PropertyChanged += AVM_PropertyChanged;
            AddTestimonialCommand = new RelayCommand(AddTestimonial, "AddTestimonialCommand");
        }

        private void AVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is ignored, so a change to any account property re-raises
            // ReadyForNext, not only a change to one of the six checked fields.
            RaisePropertyChanged("ReadyForNext");
        }

        public override bool ReadyForNext
        {
            get
            {
                // IsNullOrEmpty lets whitespace through. A phone of " " passes the check, while a
                // phone of "" makes ReadyForNext false.
                return new[]
                    {
                        Context.Account.AccountName, Context.Account.AccountTitle,
                        Context.Account.AccountPhone,
                        Context.Account.AccountEmail,
                        Context.Account.AccountCompanyName,
                        Context.Account.AccountCompanyDescription
                    }.All(f => !string.IsNullOrEmpty(f));
            }
        }

        public ICommand SelectCustomLogoCommand { get; }
        public ICommand AddTestimonialCommand { get; }

        /// <summary>
        /// This returns the header image path, not the Base64 logo data held on the account.
        /// </summary>
        public string CompanyLogo
        {
            get
            {
                return Context.CustomHeaderSourceImagePath;
            }
        }

        public bool HasCustomLogo
        {
            // A non-blank watermark hides the custom logo even when the context reports one.
            get { return NoWatermark && Context.HasCustomLogo; }
        }

        public bool NoWatermark
        {
            get { return string.IsNullOrWhiteSpace(BelviNia.Model.StaticBrinotiaBase.ModuleManager.Watermark); }
        }

        private void AddTestimonial()
        {
            // Each call appends a fresh entry with placeholder text and source for the user to
            // edit.
            Context.Account.AccountCompanyTestimonials.Add(new ClientReportTestimonial("Text", "Source"));
        }

        /// <summary>
        /// Same logo flow as the engineer step, but it also refreshes CompanyLogo, even when
        /// reading the file fails.
        /// </summary>
        private void SelectCustomLogo()
        {
            var dlg = new OpenFileDialog
            {
                Title = "Open image file",
                Filter = "Image Files |*.jpg;*.jpeg;*.png;",
                DefaultExt = ".png"
            };
            dlg.ShowDialog();

            // A cancelled dialog leaves FileName empty, so the method returns before touching the
            // account or raising anything.
            if (string.IsNullOrWhiteSpace(dlg.FileName))
            {
                return;
            }

            // Check that we can actually access the file
            try
            {
                // The file is opened read-only and closed when the using block ends, before
                // ReadAllBytes reads it a second time.
                using (var selectedImgFile =
                    System.IO.File.Open(dlg.FileName, FileMode.Open, FileAccess.Read))
                {
                    // OnLoad makes the decoder read the pixels while the stream is still open.
                    var bmpDecoder = BitmapDecoder.Create(
                        selectedImgFile,
                        BitmapCreateOptions.None,
                        BitmapCacheOption.OnLoad);
                    // Only the first frame is decoded and checked.
                    var bmpBitmapSource = bmpDecoder.Frames[0];
                    var convertor = new ImageConverter();
                    var confirmation = convertor.ConvertBack(
                        bmpBitmapSource, typeof(byte[]), null, CultureInfo.InvariantCulture);
                    // A failed conversion throws InvalidOperationException, which the catch below
                    // reports.
                    if (!(confirmation is byte[]))
                    {
                        throw new InvalidOperationException();
                    }
                }
                // What is stored is the file's original bytes, not the bytes produced by the
                // conversion check.
                var logoAsString = Convert.ToBase64String(File.ReadAllBytes(dlg.FileName));
                Context.Account.CompanyLogo = logoAsString;
                // The path is stored only once the file has been read, so a failed pick keeps the
                // previous logo and its path.
                Context.Account.CompanyLogoPath = dlg.FileName;

                Context.CustomHeaderSourceImagePath =
                    Context.Account.CompanyLogoPath;
                // HasCustomLogo is raised only on success, since a failure leaves the custom-logo
                // state unchanged.
                RaisePropertyChanged("HasCustomLogo");
            }
            catch (Exception)
            {
                // Any exception from opening, decoding, converting or reading the file ends up in
                // this single message.
                MessageBox.Show("Could not access " + dlg.FileName,
                    "Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            // Reached after success or a reported failure so the bound logo path is re-read.
            RaisePropertyChanged("CompanyLogo");
        }
    }
}
