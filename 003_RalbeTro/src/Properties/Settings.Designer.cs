namespace RalbeTro.Properties
{
	using System;

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class AspMvcViewAttribute : PathReferenceAttribute
	{
	}

	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class AspMvcActionSelectorAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = true)]
	public sealed class HtmlElementAttributesAttribute : Attribute
	{
		public HtmlElementAttributesAttribute ()
		{
		}

		public HtmlElementAttributesAttribute ([NotNull] string name)
		{
			Name = name;
		}

		[NotNull]
		public string Name { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = true)]
	public sealed class HtmlAttributeValueAttribute : Attribute
	{
		public HtmlAttributeValueAttribute ([NotNull] string name)
		{
			Name = name;
		}

		[NotNull]
		public string Name { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.Method, Inherited = true)]
	public sealed class RazorSectionAttribute : Attribute
	{
	}

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ \"PvPowerOutput\" : \"Morgenstemning\", \"Renewable\" : \"Morgenstemning\" }")]
        public string DmapColorScheme {
            get {
                return ((string)(this["DmapColorScheme"]));
            }
            set {
                this["DmapColorScheme"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{fileNames: [], isClearResultsEnabled: true, isExportResultsEnabled: false, exportFileName: \"\"}")]
        public string BatchConfig {
            get {
                return ((string)(this["BatchConfig"]));
            }
            set {
                this["BatchConfig"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TimeSeriesProfiles {
            get {
                return ((string)(this["TimeSeriesProfiles"]));
            }
            set {
                this["TimeSeriesProfiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"{""AccountName"":""Your Name"",""AccountTitle"":""Your Title"",""AccountEmail"":""Your Email"",""AccountPhone"":""Your Phone Number"",""AccountCompanyName"":""Your Company Name"",""AccountCompanyDescription"":""Use this section to introduce your company name and explain what your business does, where you operate (or the markets you serve), and how long you’ve been doing it for. About Us page is the ideal place to accommodate several objectives:\r\n•\tCommunicate the story of your business and why you started it.\r\n•\tDescribe the customers or the cause that your business serves.\r\n•\tExplain your business model or how your products are made"",""AccountCompanyTestimonials"":[""Use this space to provide statements made about your company by satisfied customers.\nQuotes and positive comments are valuable to prospective clients as they evaluate their options and decide whether your company’s services provide the best solution to fit their needs. Testimonial statements demonstrate how others have benefited from your company’s services, making them a powerful tool for establishing trust and encouraging potential clients to take action.""],""CompanyTestimonialAuthors"":[""John J. Client, CEO - Your Happy Client, Inc.""],""CompanyLogo"":""""}")]
        public string AccountProfile {
            get {
                return ((string)(this["AccountProfile"]));
            }
            set {
                this["AccountProfile"] = value;
            }
        }
    }
}
