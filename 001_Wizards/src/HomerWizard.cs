namespace Wizards
{
    /// <summary>
    /// The general wizard under the name the setup wizard screens use; it is
    /// <see cref="BrinotiaWizard"/> with nothing added.
    /// </summary>
    public class HomerWizard : BrinotiaWizard
    {
        public HomerWizard(string username)
            : base(username)
        {
        }
    }
}
