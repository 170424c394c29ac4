/*
 * Pairs one testimonial text with its source, both exposed as properties whose setters go through
 * the base class's Set.
 */
using BelviNia.Model;

namespace RalbeTro.Controls.Account
{
    public class ClientReportTestimonial : ModelBase
    {
        private string _text;
        private string _source;

        /// <summary>
        /// Assigns the fields directly, bypassing Set for the initial values.
        /// </summary>
        public ClientReportTestimonial(string text, string source)
        {
            _text = text;
            _source = source;
        }

        public string Text { get => _text; set => Set(ref _text, value); }
        /// <remarks>Aka signature, author</remarks>
        public string Source { get => _source; set => Set(ref _source, value); }
    }
}
