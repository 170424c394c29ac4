/*
 * Holds the account and company profile as a plain object that round-trips through a single JSON
 * string in the application settings. Read deserializes that string with Newtonsoft.Json into a
 * new AccountConfig, and Write serializes the current instance back into the same setting and then
 * saves the settings. The property initializers supply placeholder text, so a freshly constructed
 * instance carries these defaults, as does any property absent from the stored JSON. Testimonial
 * texts and their authors are kept as two parallel arrays matched by index.
 */
using BelviNia.Utils;

namespace RalbeTro.Controls.Account
{
    public partial class AccountProfile : BelviNia.Model.ModelBase
    {

        public class AccountConfig
        {
            public string AccountName { get; set; } = "Your Name";
            public string AccountTitle { get; set; } = "Your Title";
            public string AccountEmail { get; set; } = "Your Email";
            public string AccountPhone { get; set; } = "Your Phone Number";

            public string AccountCompanyName { get; set; } = "Your Company Name";

            public string AccountCompanyDescription { get; set; } =
                "Use this section to introduce your company name and explain what your business does, where you operate (or the markets you serve), and how long you’ve been doing it for. About Us page is the ideal place to accommodate several objectives:\r\n" +
                "•\tCommunicate the story of your business and why you started it.\r\n" +
                "•\tDescribe the customers or the cause that your business serves.\r\n" +
                "•\tExplain your business model or how your products are made";

            /// <summary>
            /// Paired by index with CompanyTestimonialAuthors: element i here belongs with author i
            /// there, so both arrays need the same length.
            /// </summary>
            public string[] AccountCompanyTestimonials { get; set; } = new[] { "Use this space to provide statements made about your company by satisfied customers.\n" +
                                                                                "Quotes and positive comments are valuable to prospective clients as they evaluate" +
                                                                                " their options and decide whether your company’s services provide the best solution" +
                                                                                " to fit their needs. Testimonial statements demonstrate how others have benefited" +
                                                                                " from your company’s services, making them a powerful tool for establishing trust" +
                                                                                " and encouraging potential clients to take action." };

            public string[] CompanyTestimonialAuthors { get; set; } = new[] { "John J. Client, CEO - Your Happy Client, Inc." };
            public string CompanyLogo { get; set; } = null;

            public static AccountConfig Read()
            {
                // Each call builds a new instance from the stored string, so edits to one result
                // are not seen by another until Write stores them.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<AccountConfig>(Properties.Settings.Default.AccountProfile);
            }

            public void Write()
            {
                // Serializes every public property, both testimonial arrays included, into one
                // string that replaces the previous setting value whole.
                string profileString = Newtonsoft.Json.JsonConvert.SerializeObject(this);
                
                Properties.Settings.Default.AccountProfile = profileString;
                // Assigning the setting changes only the in-memory Settings value, so the save
                // call that follows is needed for the change to outlast the process.
                Properties.Settings.Default.SafeSave();
            }
        }
    }
}
