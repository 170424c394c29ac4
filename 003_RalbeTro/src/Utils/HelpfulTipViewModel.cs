/*
 * Holds an observable list of helpful tips and reports whether any tip has Error level.
 */
using JalleTro;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalbeTro.Utils
{
    public class HelpfulTipViewModel : ViewModelBase
    {
        private readonly ObservableCollection<HelpfulTipItem> _helpfulTips = new ObservableCollection<HelpfulTipItem>();
        
        public HelpfulTipViewModel()
        {
            // Adding or removing tips re-raises HelpfulTipsError, but a Level change on an
            // existing tip does not.
            _helpfulTips.CollectionChanged += (sender, args) => RaisePropertyChanged("HelpfulTipsError");
        }

        public ObservableCollection<HelpfulTipItem> HelpfulTips
        {
            get { return _helpfulTips; }
        }

        public bool HelpfulTipsError
        {
            get { return _helpfulTips.Any(t => t.Level == HelpfulTipItem.Status.Error); }
        }
    }
}
