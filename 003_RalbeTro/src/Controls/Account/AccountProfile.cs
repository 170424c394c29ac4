/*
 * Exposes the stored account profile as properties whose setters all go through the base class's
 * Set with their backing fields. The constructor loads an AccountConfig once and copies its values
 * in, turning the two parallel testimonial arrays into one observable collection of text and
 * author objects. Save does the reverse: it builds a new AccountConfig from the current property
 * values, splits the collection back into two arrays and writes them to settings. Edits made
 * through the properties stay in memory until Save is called.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace RalbeTro.Controls.Account
{
    public partial class AccountProfile : BelviNia.Model.ModelBase
    {
        private string _accountTitle;
        private string _accountEmail;
        private string _accountPhone;
        private string _accountCompanyName;
        private string _accountName;
        private string _accountCompanyDescription;
        /// <summary>
        /// Each item carries its own text and source, so the pairing that the stored arrays keep
        /// only by index is held together here.
        /// </summary>
        private ObservableCollection<ClientReportTestimonial> _accountCompanyTestimonials;
        private string _companyLogo;
        private string _companyLogoPath;

        public string AccountTitle
        {
            get => _accountTitle;
            set => Set(ref _accountTitle, value);
        }

        public string AccountEmail
        {
            get => _accountEmail;
            set => Set(ref _accountEmail, value);
        }

        public string AccountPhone
        {
            get => _accountPhone;
            set => Set(ref _accountPhone, value);
        }

        public string AccountCompanyName
        {
            get => _accountCompanyName;
            set => Set(ref _accountCompanyName, value);
        }

        public string AccountCompanyDescription
        {
            get => _accountCompanyDescription;
            set => Set(ref _accountCompanyDescription, value);
        }

        public ObservableCollection<ClientReportTestimonial> AccountCompanyTestimonials
        {
            get => _accountCompanyTestimonials;
            set => Set(ref _accountCompanyTestimonials, value);
        }

        public string CompanyLogo
        {
            get => _companyLogo;
            set => Set(ref _companyLogo, value);
        }

        public string CompanyLogoPath
        {
            get => _companyLogoPath;
            set => Set(ref _companyLogoPath, value);
        }

        public string AccountName
        {
            get => _accountName;
            set => Set(ref _accountName, value);
        }

        public AccountProfile()
        {
            // Every new instance re-reads the settings, so two profiles created at different times
            // are separate snapshots of what was stored.
            var accountConfig = AccountConfig.Read();

            AccountName = accountConfig.AccountName;
            AccountEmail = accountConfig.AccountEmail;
            AccountPhone = accountConfig.AccountPhone;
            AccountTitle = accountConfig.AccountTitle;
            AccountCompanyName = accountConfig.AccountCompanyName;
            AccountCompanyDescription = accountConfig.AccountCompanyDescription;
            // Zip pairs text i with author i and stops at the shorter array, so 3 texts with 2
            // authors yield 2 testimonials and the third text is dropped.
            AccountCompanyTestimonials = new ObservableCollection<ClientReportTestimonial>(
                accountConfig.AccountCompanyTestimonials
                .Zip(accountConfig.CompanyTestimonialAuthors,
                (t, s) => new ClientReportTestimonial(t, s)
                ));
            CompanyLogo = accountConfig.CompanyLogo;
        }

        public void Save()
        {
            // A fresh config is built rather than a Read result edited, so every stored field is
            // overwritten with the current property values.
            var accountConfig = new AccountConfig
            {
                AccountName = AccountName,
                AccountTitle = AccountTitle,
                AccountEmail = AccountEmail,
                AccountPhone = AccountPhone,
                AccountCompanyName = AccountCompanyName,
                AccountCompanyDescription = AccountCompanyDescription,
                AccountCompanyTestimonials = AccountCompanyTestimonials.Select(p => p.Text).ToArray(),
                CompanyTestimonialAuthors = AccountCompanyTestimonials.Select(p=>p.Source).ToArray(),
                CompanyLogo = CompanyLogo
            };

            accountConfig.Write();
        }
    }
}
